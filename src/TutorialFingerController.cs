/*
 * Rebuilds the finger sprite whenever its alpha drifts more than 0.01 from the last rebuilt value,
 * so alpha changes reach the rendered sprite.
 */
using System;
using UnityEngine;

public class TutorialFingerController : MonoBehaviour {

	private tk2dSprite _sprite;
  private float _alpha;

  // Use this for initialization
  private void Awake () {
    this._sprite = this.GetComponent<tk2dSprite>();
    this._alpha = this._sprite.color.a;
  }

  private void Update() {
    if (Math.Abs(this._alpha - this._sprite.color.a)>0.01f) {
      this._alpha = this._sprite.color.a;
      this._sprite.Build();
    }
  }
}
