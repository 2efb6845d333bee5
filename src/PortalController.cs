using UnityEngine;

public class PortalController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.GetComponent<CharacterController>() != null) {
			// This counts as a failure, and the character goes back to the current way point.
			AppModel.LevelModel.PlayerFails++;
			AppModel.CurrentWayPoint.SummonCharacter(other.gameObject.GetComponent<CharacterController>(), SpawnReason.Water);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
