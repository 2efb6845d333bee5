/*
 * Moves a kinematic platform back and forth between its start and start plus DestinationDelta.
 * Each axis uses SmoothDamp with a minimum speed. At the end of each leg the platform reverses,
 * resets and pauses. With ActiveOnlyWithCharacter it idles at its start until a character arrives,
 * and MoveBackToStart forces a return.
 */
using System;
using UnityEngine;

public class MovablePlatformController : BaseMovablePlatformController {

  /// <summary>
  /// Distance within which an axis counts as arrived.
  /// </summary>
  private const float StopingDelta = 0.1f;

  public Vector2 DestinationDelta;
  public float MovingTime = 1f;
  public float MaxSpeed = Mathf.Infinity;
  public float MinimumSpeed = 0.5f;
  public float PauseTime = 0;
  public bool ActiveOnlyWithCharacter = false;

  private Vector2 _startPosition;
  private Vector2 _targetPosition;
  /// <summary>
  /// False while heading to _targetPosition, true while heading back to the start.
  /// </summary>
  private bool _inversedDirection;
  private float _pauseTimeout = 0;

  // SmoothDamp
  private float _velocityX = 0.0F;
  private float _velocityY = 0.0F;
  /// <summary>
  /// Working copies of MovingTime and MaxSpeed. MoveBackToStart overrides them until the next
  /// reversal restores them in ReinitPlatform.
  /// </summary>
  private float _movingTime;
  private float _maxSpeed;

  private void Start () {
    base.Start();
    _startPosition = rigidbody.position;
    _targetPosition = this._startPosition + this.DestinationDelta;

    ReinitPlatform();
  }

  /// <summary>
  /// Zeroing the SmoothDamp velocities makes each leg start from rest.
  /// </summary>
  private void ReinitPlatform() {
    this._velocityX = 0.0f;
    this._velocityY = 0.0f;

    this._movingTime = this.MovingTime;
    this._maxSpeed = this.MaxSpeed;
  }

  private void FixedUpdate() {

    if (this._pauseTimeout > 0) {
      _pauseTimeout -= Time.fixedDeltaTime;
      return;
    }

    // With no character, it stays put only when within 0.1 of the start on both axes. Otherwise it
    // keeps moving, so it finishes any return.
    if (this.ActiveOnlyWithCharacter && this._character == null) {
      if (Mathf.Abs(rigidbody.position.x - this._startPosition.x) <= StopingDelta) {
        if (Mathf.Abs(rigidbody.position.y - this._startPosition.y) <= StopingDelta) {
          return;
        }
      }
    }
    var targetPosition = this._inversedDirection ? this._startPosition: this._targetPosition;
    var needPositionX = Mathf.SmoothDamp(rigidbody.position.x, targetPosition.x, ref _velocityX, this._movingTime, this._maxSpeed, Time.fixedDeltaTime);
    var needPositionY = Mathf.SmoothDamp(rigidbody.position.y, targetPosition.y, ref _velocityY, this._movingTime, this._maxSpeed, Time.fixedDeltaTime);


    var delta = new Vector3(needPositionX, needPositionY, 0) - rigidbody.position;

    if (Math.Abs(this.DestinationDelta.x) > StopingDelta) {
      // For an axis that really moves, the step is the larger of the SmoothDamp step and the
      // smaller of MinimumSpeed times fixedDeltaTime and the distance left. With MinimumSpeed 0.5,
      // a step of 0.02, a SmoothDamp move of 0.002 and 0.3 left, it moves 0.01.
      delta.x = Mathf.Sign(delta.x) * Mathf.Max(Mathf.Min(this.MinimumSpeed * Time.fixedDeltaTime, Mathf.Abs(targetPosition.x - (rigidbody.position.x + delta.x))), Mathf.Abs(delta.x));
    }

    if (Math.Abs(this.DestinationDelta.y) > StopingDelta) {
      delta.y = Mathf.Sign(delta.y) * Mathf.Max(Mathf.Min(this.MinimumSpeed * Time.fixedDeltaTime, Mathf.Abs(targetPosition.y - (rigidbody.position.y + delta.y))), Mathf.Abs(delta.y));
    }

    this.rigidbody.MovePosition(rigidbody.position + delta);

    // Arrival is judged on the axis with the larger DestinationDelta.
    var needDirectionChange = Mathf.Abs(this.DestinationDelta.x) > Mathf.Abs(this.DestinationDelta.y) ?
                                targetPosition.x - rigidbody.position.x : targetPosition.y - rigidbody.position.y;
    if (Mathf.Abs(needDirectionChange) <= StopingDelta) {
      this._inversedDirection = !this._inversedDirection;
      this._pauseTimeout = PauseTime;

      this.ReinitPlatform();
    }
  }

  /// <summary>
  /// Heads for the start, reverses the current velocities, and uses a smooth time of 1 s with no
  /// speed cap.
  /// </summary>
  public void MoveBackToStart() {
    this._inversedDirection = true;

    this._velocityX = -this._velocityX;
    this._velocityY = -this._velocityY;

    _movingTime = 1;
    _maxSpeed = Mathf.Infinity;
  }

  /// <summary>
  /// A character arriving while the platform idles at its start waits out PauseTime before the
  /// platform moves.
  /// </summary>
  protected override void OnCharacterOnPlatform() {
    if (this.ActiveOnlyWithCharacter) {
      if (Mathf.Abs(this.rigidbody.position.x - this._startPosition.x) <= StopingDelta) {
        if (Mathf.Abs(this.rigidbody.position.y - this._startPosition.y) <= StopingDelta) {
          this._pauseTimeout = this.PauseTime;
        }
      }
    }
  }
}
