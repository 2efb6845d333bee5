using UnityEngine;

/// <summary>
/// When a character enters the trigger, it is passed to ExitTeleport's SummonCharacter with the
/// Teleport reason. That call moves the character to the exit's position.
/// </summary>
public class TeleportEnterController : MonoBehaviour {
	public TeleportExitController ExitTeleport;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnCharacterComeToPoint(CharacterController character)
	{
		ExitTeleport.SummonCharacter (character, SpawnReason.Teleport);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		var character = other.GetComponent <CharacterController> ();
		if (character != null) {
			OnCharacterComeToPoint(character);
		}
	}
}
