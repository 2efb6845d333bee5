/*
 * Base tutorial step. It finds the character, caches the default animation state, and destroys
 * itself once finished.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

  protected bool _finished = false;
  protected AnimationState _animationState;

  protected CharacterController _character;

  protected void Awake () {
    this._character = FindObjectOfType<CharacterController>();
    this._animationState = animation[animation.clip.name];
  }

  private void Update() {
    // Waits until the looped animation is within 0.05 s of a cycle start. With length 2 and time
    // 4.03, 403 % 200 = 3, which is below 5, so the step is destroyed.
    if (this._finished && (int)(this._animationState.time * 100) % (int)(this._animationState.length * 100) < 5) {
      Destroy(this.gameObject);
    }
  }
}
