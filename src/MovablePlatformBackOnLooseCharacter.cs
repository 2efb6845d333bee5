/*
 * Sends the sibling MovablePlatformController back to its start when a CharacterRestoredEvent
 * arrives or a character leaves the trigger. Each case can be switched off with its flag.
 */
using UnityEngine;

[RequireComponent(typeof(MovablePlatformController))]
public class MovablePlatformBackOnLooseCharacter : MonoBehaviour {
  private MovablePlatformController _movablePlatformController;

  public bool BackOnRespawn = true;
  public bool BackOnLooseConnection = true;


  private void Awake() {
    this._movablePlatformController = this.GetComponent<MovablePlatformController>();
  }

  // Use this for initialization
  private void Start () {
    // Registered in Start, after Awake has fetched the controller the handler uses.
    EventsBus.AddEventListener(typeof(CharacterRestoredEvent), (IEvent e) => {
        this.OnCharacterLoosed();
      });
  }

  protected void OnCharacterLoosed() {
    if (!this.BackOnRespawn) {
      return;
    }

    this._movablePlatformController.MoveBackToStart();
  }

  protected void OnTriggerExit(Collider other) {
    if (!this.BackOnLooseConnection) {
      return;
    }

    // Any character leaving the trigger triggers the return.
    var character = other.GetComponent<CharacterController>();
    if (character == null) {
      return;
    }

    this._movablePlatformController.MoveBackToStart();
  }

	
	// Update is called once per frame
  private void Update() {
    
  }
}
