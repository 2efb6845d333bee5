using UnityEngine;

/// <summary>
/// Marks a respawn point. A character entering the trigger makes this the level's current waypoint,
/// which the saw and portal use for respawning. SummonCharacter detaches the character from any
/// moving parent and stops it. It then places the character at this point's x and y, keeping the
/// character's own z, and publishes a CharacterRestoredEvent.
/// </summary>
public class WayPointController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	public void SummonCharacter(CharacterController character, SpawnReason spawnReason)
	{
		// Detaching first prevents a moving holder from still referencing the character after it
		// is relocated.
		character.MovingParent = null;
		character.StopCompletely (true);
		character.rigidbody.position = new Vector3 (transform.position.x, transform.position.y, character.transform.position.z);
		EventsBus.Publish (new CharacterRestoredEvent(spawnReason));
	}

	protected void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.GetComponent<CharacterController> () != null) {
			AppModel.CurrentWayPoint = this;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
