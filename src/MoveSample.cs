using UnityEngine;

/// <summary>
/// Demo component: loops the object back and forth forever, so it never comes to rest.
/// </summary>
public class MoveSample : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		//start this gameObject moving 2 units along the X axis with a delay of 0.1 seconds
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}

}
