/*
 * A tutorial step that finishes when the character stops within 2 units horizontally of this
 * object. It subscribes after base Awake finds the character and unsubscribes on destroy.
 */
using System;
using UnityEngine;

public class StopingTutorialController : TutorialController {

	// Use this for initialization
  private void Awake () {
    base.Awake();
	  _character.OnCharacterStoped += OnCharacterStoped;
	}

  private void OnDestroy() {
    if (this._character != null) {
      _character.OnCharacterStoped -= OnCharacterStoped;
    }
  }

	private void OnCharacterStoped () {
    if (_character != null) {
      if (Math.Abs(_character.transform.position.x - this.transform.position.x) < 2) {
        this._finished = true;
      }
    }
  }
}
