using UnityEngine;

/// <summary>
/// This is a way point too, so touching it also sets the respawn point.
/// </summary>
public class TeleportExitController : WayPointController {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
