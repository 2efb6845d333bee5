using UnityEngine;

public class FinishPointController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnCharacterComeToPoint(CharacterController character)
	{
		// The character object is destroyed before the level-finished event goes out.
		Destroy (character.gameObject);
		EventsBus.Publish (new LevelFinishedEvent ());
	}

	private void OnTriggerEnter(Collider other)
	{
		var character = other.GetComponent <CharacterController> ();
		if (character != null) {
			OnCharacterComeToPoint(character);
		}
	}
}
