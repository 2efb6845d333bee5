using UnityEngine;

/// <summary>
/// It has no behaviour: Start and Update are both empty.
/// </summary>
public class SunsGunController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
