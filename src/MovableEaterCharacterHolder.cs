using UnityEngine;

/// <summary>
/// When a character enters the trigger, its MovingParent is set to this object's rigidbody. On
/// exit, the reference is cleared only if it still points here.
/// </summary>
public class MovableEaterCharacterHolder : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	protected void OnTriggerEnter(Collider other)
	{
		var character = other.GetComponent<CharacterController> ();
		if (character == null) {
			return;
		}

		character.MovingParent = rigidbody;
	}
	
	protected void OnTriggerExit(Collider other)
	{
		var character = other.GetComponent<CharacterController> ();
		if (character == null) {
			return;
		}
		// The check stops an exit from this holder from detaching a character that already entered
		// another holder.
		if (character.MovingParent == rigidbody) {
			character.MovingParent = null;
		}
	}
}
