/*
 * A tutorial step that finishes as soon as the character starts moving. It subscribes after base
 * Awake finds the character and unsubscribes on destroy.
 */
using UnityEngine;

public class BaseTutorialController : TutorialController {

	// Use this for initialization
  private void Awake () {
    base.Awake();

    _character.OnCharacterStartMoving += OnOnCharacterStartMoving;
	}

  private void OnDestroy() {
    if (this._character != null) {
      _character.OnCharacterStartMoving -= OnOnCharacterStartMoving;
    }
  }

  private void OnOnCharacterStartMoving() {
    this._finished = true;
  }
}
