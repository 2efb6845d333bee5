/*
 * On trigger contact with a character, counts a player fail and respawns the character at the
 * current waypoint with the Saw reason.
 */
using UnityEngine;

public class SawController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

    void OnTriggerEnter(Collider other)
    {
        var character = other.GetComponent<CharacterController>();
		if (character == null) {
			return;
		}
		AppModel.LevelModel.PlayerFails++;
        AppModel.CurrentWayPoint.SummonCharacter(character, SpawnReason.Saw);
    }
}
