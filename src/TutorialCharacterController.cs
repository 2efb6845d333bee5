/*
 * Drives the tutorial character figure. It finds the sprite animator on the child named Character
 * and plays the idle or walking clip named by the CharacterController constants.
 */
using UnityEngine;

public class TutorialCharacterController : MonoBehaviour {

  private tk2dSpriteAnimator _animator;

	// Use this for initialization
  private void Awake () {
    this._animator = UnityUtils.FindChildByName(this.transform, "Character").GetComponent<tk2dSpriteAnimator>();
	}

  public void Idle () {
    this._animator.Play(CharacterController.IdleClipName);
  }

  public void Moving () {
    this._animator.Play(CharacterController.WalkingClipName);
  }

  public void Flip() {
    // Negating the x scale mirrors the figure; calling Flip twice restores it.
    this._animator.transform.localScale = new Vector3(-this._animator.transform.localScale.x,
                                                       this._animator.transform.localScale.y,
                                                       this._animator.transform.localScale.z);
  }
}
