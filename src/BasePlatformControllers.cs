/*
 * Four platform behaviours for a Unity scene. The base moving platform tracks one character inside
 * its trigger, makes itself that character's moving parent and stops the character once it is far
 * enough onto the platform. The centered platform rotates back towards level while no character
 * touches it. The falling platform sinks while a character stands on it and rises back when it is
 * empty, and the materialized platform fades in and out on a timer. Subclasses of the base class
 * hook in through OnCharacterOnPlatform, OnCharacterLoosePlatform and PlatformCollider. The
 * trigger callbacks and the per-frame stop check share the _character reference and the
 * _characterStopedOnPlatform flag.
 */
using UnityEngine;

// Base class for platforms
// moving platforms must inheritance it
[RequireComponent (typeof(Rigidbody))]
public class BaseMovablePlatformController : AdvancedGameBehaviour {
  // platform need fixes character Y position in not center
  private const float CharacterStopingDeltaPositionFromCenterPlatform = 1;

  // if character is falling through the platform, his Y velocity should be reset
  private const float ImediatlyStopCharacterYVelocity = -1;

  /// <summary>
  /// Character currently inside the trigger: set on enter and cleared on exit. While it is null the
  /// per-frame stop check does nothing.
  /// </summary>
  protected CharacterController _character;
  /// <summary>
  /// Latched after Stop is called, so a character is stopped at most once per visit; each trigger
  /// enter clears it again.
  /// </summary>
  protected bool _characterStopedOnPlatform;
  /// <summary>
  /// Size of the platform collider cached in Start; only its x half-width is used by the centre
  /// test.
  /// </summary>
  protected Vector3 PlatformSize;

  /// <summary>
  /// When true, a character entering the trigger gets this rigidbody as MovingParent.
  /// </summary>
  public bool UseAsMovingParent = true;

  protected void Awake() {
    // Kinematic so collisions and gravity do not move the platform; subclasses move it themselves
    // with MovePosition.
    this.rigidbody.isKinematic = true;
  }

  protected void Start() {
    // PlatformCollider is virtual so a subclass can measure a child collider instead of its own.
    this.PlatformSize = this.PlatformCollider().bounds.size;
  }

  protected void Update() {
    this.ProcessCharacterStoping();
  }

  private void ProcessCharacterStoping() {
    // Skip when the character was already stopped on this visit or no character is present.
    if (this._characterStopedOnPlatform || this._character == null) {
      return;
    }


    if (CharacterInCenterPlatform()) {
      StopCharacter();
    }
  }

  /// <summary>
  /// Pushes the character's x outward by one full collider width towards the side it stands on,
  /// then compares that point with the platform edge on the same side. With the platform at x 0,
  /// width 4 and character width 1, a character at x 1.5 gives 2.5 against edge 2 and returns
  /// false, while one at 0.8 gives 1.8 and returns true. A character therefore counts as centred
  /// once its centre is at least one character width inside the edge.
  /// </summary>
  private bool CharacterInCenterPlatform() {
    if (this._character == null) {
      return false;
    }

    var currentCharPositionX = this._character.rigidbody.position.x;
    // A character exactly at the platform's x counts as the right side.
    var negative = currentCharPositionX < this.rigidbody.position.x;

    var characterXPos = currentCharPositionX +
                         this._character.collider.bounds.size.x * (negative ? -1 : 1);

    var platformXPos = this.rigidbody.position.x + 
                         this.PlatformSize.x * 0.5f *
                         (negative ? -1 : 1);

    return negative ? characterXPos > platformXPos :
                      characterXPos < platformXPos;
  }

  /// <summary>
  /// Stop is called once and the latch set, so Update will not call it again until the next trigger
  /// enter.
  /// </summary>
  private void StopCharacter() {
    if (this._character == null) {
      return;
    }

    Debug.Log("StopCharacter on " + this.transform.name + " _char = " + this._character);
    this._character.Stop();
    this._characterStopedOnPlatform = true;
  }

  protected void OnTriggerEnter(Collider other) {
    // Objects without a CharacterController are ignored by both trigger callbacks.
    var character = other.GetComponent <CharacterController>();
    if (character == null) {
      return;
    }

    if (this.UseAsMovingParent) {
      character.MovingParent = this.rigidbody;
    }

    this._character = character;
    // A new entry re-arms the stop check, even for the same character.
    this._characterStopedOnPlatform = false;

    // if character fly through the platform
    if (character.rigidbody.velocity.y < ImediatlyStopCharacterYVelocity && CharacterInCenterPlatform()) {
      Debug.Log("Stop character on fly");
      StopCharacter();
    }

    // Subclass hook runs after the character is recorded, so overrides can read _character.
    this.OnCharacterOnPlatform();
  }

  protected void OnTriggerExit(Collider other) {
    var character = other.GetComponent<CharacterController>();
    if (character == null) {
      return;
    }

    // The parent is cleared only if it still points here, so a character already parented to
    // another platform keeps that parent.
    if (character.MovingParent == this.rigidbody) {
      character.MovingParent = null;
    }

    // The stop latch is left as it is; OnTriggerEnter resets it.
    this._character = null;
    this.OnCharacterLoosePlatform();
  }

  virtual protected void OnCharacterOnPlatform() {

  }

  virtual protected void OnCharacterLoosePlatform() {

  }

  virtual protected Collider PlatformCollider() {
    return this.collider;
  }
}

/// <summary>
/// Rotates itself back towards level while no character touches it, and calls StopCompletely(false)
/// on any character that collides with it.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CenteredPlatformController : MonoBehaviour {
  private const float RotationError = 0.0001f;
  private const float StabilizeAnglePerSecond = 0.2f;

  private CharacterController _character;

  private void Start () {

  }

  private void Update() {
    // Does nothing while a character is in contact, or once the z component of the local rotation
    // quaternion is within 0.0001 of zero.
    if (_character != null || Mathf.Abs(this.transform.localRotation.z) < RotationError) {
      return;
    }

    // Turns against the sign of the quaternion's z component by StabilizeAnglePerSecond times
    // deltaTime, with the step capped at that component's magnitude.
    transform.RotateAroundLocal(Vector3.forward,
                                -Mathf.Sign(transform.localRotation.z) * Mathf.Min(StabilizeAnglePerSecond * Time.deltaTime, Mathf.Abs(transform.localRotation.z)));
  }

  private void OnCollisionEnter(Collision collision) {
    var character = collision.gameObject.GetComponent<CharacterController>();
    if (character == null) {
      return;
    }

    this._character = character;
    this._character.StopCompletely(false);
  }

  private void OnCollisionExit(Collision collision) {
    var character = collision.gameObject.GetComponent<CharacterController>();
    if (character == null) {
      return;
    }

    // Clearing the reference lets Update resume stabilising.
    this._character = null;
  }

}

/// <summary>
/// Sinks while a character that entered from above is on it. The sinking speed ramps up to
/// PerSecondFallSpeed over AccelerationDuration, and sinking halts while other solid colliders
/// overlap the trigger. With no character it climbs back towards its start height.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class FallPlatformController : BaseMovablePlatformController {
  public float PerSecondFallSpeed = 1;
  public float AccelerationDuration = 1.5f;

  /// <summary>
  /// Only the y value is compared later, against the current height.
  /// </summary>
  private Vector2 _startPosition;
  private float _startTime;
  /// <summary>
  /// Number of overlapping non-trigger, non-character colliders, not counting objects named
  /// BridgeController or LiftController. Any nonzero count halts falling.
  /// </summary>
  private int _collisionsCount;
  private Collider _platformCollider;

  /// <summary>
  /// This Start hides the base one, and Unity calls only this one, so base.Start must be called
  /// explicitly to cache PlatformSize.
  /// </summary>
  private void Start () {
    base.Start();
    this._startPosition = rigidbody.position;
  }


  /// <summary>
  /// The speed factor is the time since the character arrived divided by AccelerationDuration,
  /// capped at 1. With a duration of 1.5 s, 0.75 s in gives 0.5, so a fall speed of 1 moves the
  /// platform down 0.5 times fixedDeltaTime per step.
  /// </summary>
  private void ProcessFalling() {
    if (_collisionsCount > 0) {
      return;
    }

    // Logs only on every 33rd frame.
    if (Time.frameCount % 33 == 0) {
      Debug.Log("ProcessFalling");
    }

    float currentDurationTime = Time.time - _startTime;
    var increaseSpeed = currentDurationTime / this.AccelerationDuration;

    Vector3 deltaFalling = new Vector3 (0, -Mathf.Min(increaseSpeed, 1.0f) * this.PerSecondFallSpeed);

    rigidbody.MovePosition(rigidbody.position + deltaFalling * Time.fixedDeltaTime);

  }

  /// <summary>
  /// Upward speed is the rigidbody's vertical velocity plus PerSecondFallSpeed times
  /// fixedDeltaTime, capped at PerSecondFallSpeed, and it is multiplied by fixedDeltaTime again for
  /// the step. The velocity is taken as 0 while other colliders are counted. With velocity 0, speed
  /// 1 and a step of 0.02, the move is 0.0004 units.
  /// </summary>
  private void ProcessRestoring() {
    if (Time.frameCount % 33 == 0) {
      Debug.Log("ProcessRestoring");
    }

    var deltaY = this.PerSecondFallSpeed * Time.fixedDeltaTime;
    var currentY = (_collisionsCount > 0) ? 0 : rigidbody.velocity.y;


    Vector3 deltaRestoring = new Vector3 (0, Mathf.Min(currentY + deltaY, this.PerSecondFallSpeed));

    rigidbody.MovePosition(rigidbody.position + deltaRestoring * Time.fixedDeltaTime);

  }

  /// <summary>
  /// Runs in FixedUpdate because the platform is moved with MovePosition on a kinematic body.
  /// </summary>
  private void FixedUpdate() {

    // if character is here, falling down, else fix position
    if (this._character != null) {
      ProcessFalling();
    } else if (rigidbody.position.y < _startPosition.y) {
      ProcessRestoring();
    }
  }


  /// <summary>
  /// Hides the base OnTriggerEnter. A character is passed on to it only if its bottom is above the
  /// platform's y, so touching from below starts no fall.
  /// </summary>
  protected void OnTriggerEnter(Collider other) {
    var character = other.GetComponent<CharacterController>();

    // if attraction is from top, fix falling
    if (character != null) {
      if (character.CurrentBottomYPosition > this.rigidbody.position.y) {
        base.OnTriggerEnter(other);
      }
    }

    if (character == null &&
        other.collider.isTrigger == false &&
        other.transform.name != "BridgeController" &&
        other.transform.name != "LiftController"
        ) {
      Debug.Log("add collision with " + other.transform.name);
      _collisionsCount++;
    }
  }

  /// <summary>
  /// The filters must match OnTriggerEnter so that each counted enter gets a matching decrement.
  /// </summary>
  protected void OnTriggerExit(Collider other) {
    var character = other.GetComponent<CharacterController>();
    if (character != null) {
      if (character.CurrentBottomYPosition > this.rigidbody.position.y) {
        base.OnTriggerExit(other);
      }
    }

    if (character == null &&
        other.collider.isTrigger == false &&
        other.transform.name != "BridgeController" &&
        other.transform.name != "LiftController"
        ) {
      Debug.Log("remove collision with " + other.transform.name);
      _collisionsCount--;
    }
  }

  /// <summary>
  /// Restarts the acceleration clock, so falling always ramps up from zero.
  /// </summary>
  protected override void OnCharacterOnPlatform() {
    this._startTime = Time.time;
  }

  protected override void OnCharacterLoosePlatform() {
    this._startTime = Time.time;
  }

  /// <summary>
  /// Looked up lazily because base Start calls this to read the size, and cached after that.
  /// </summary>
  protected override Collider PlatformCollider() {
    if (this._platformCollider == null) {
      this._platformCollider = this.transform.FindChild("PlatformParts").collider;
    }

    return this._platformCollider;
  }
}

/// <summary>
/// Loops through the states Materialized, Dematerialization, Dematerialized and Materialization,
/// starting in Materialized, the enum's default. Its first materialized phase lasts StartPauseTime
/// longer. During the fading phases every sprite's alpha moves each frame, and the collider follows
/// the alpha. Characters touching from below are snapped flush and stopped.
/// </summary>
public class MaterializedPlatformController : AdvancedGameBehaviour {
  private enum PlatformState {
    Materialized,
    Dematerialized,
    Materialization,
    Dematerialization
  }

  /// <summary>
  /// The collider is enabled only while alpha is above 0.3.
  /// </summary>
  private const float UnableAlpha = 0.3f;

  private readonly tk2dBaseSprite[] _sprites = new tk2dBaseSprite[3];

  public float MaterializationTime = 1;
  public float MaterializedTime = 5;
  public float DematerializedTime = 5;
  public float StartPauseTime = 0;

  /// <summary>
  /// Half of this height is used as the platform's half-thickness.
  /// </summary>
  private Vector3 _midBounds;

  private PlatformState _currentState;
  private float _stateStartTime;

  private CharacterController _character;


  private void Start() {
    this._sprites[0] = this.transform.FindChild("Left").GetComponent<tk2dSprite>();
    this._sprites[1] = this.transform.FindChild("Mid").GetComponent<tk2dTiledSprite>();
    this._sprites[2] = this.transform.FindChild("Right").GetComponent<tk2dSprite>();

    this._midBounds = this._sprites[1].renderer.bounds.size;

    // Pushes the first state change back by StartPauseTime.
    this._stateStartTime = Time.time + StartPauseTime;
  }

  private void SetState(PlatformState state)
  {
    this._currentState = state;
    this._stateStartTime = Time.time;
  }

  /// <summary>
  /// Each frame moves every sprite's alpha by deltaTime / MaterializationTime, clamped to 0..1. The
  /// collider follows the last sprite's (Right) alpha. With a time of 1 at 60 fps, a fade from 1
  /// drops below 0.3 after about 42 frames.
  /// </summary>
  private void ProcessViewShowing(bool isShowing) {

    float alpha = -1;
    foreach (var sprite in this._sprites) {
      alpha = Mathf.Max(0, Mathf.Min(1, sprite.color.a + (isShowing ? 1 : -1) * Time.deltaTime / MaterializationTime));
      sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
    }

    // Returning early when nothing changed means the character is released only at the moment the
    // collider turns off.
    if (collider.enabled == alpha > UnableAlpha) {
      return;
    }

    this.collider.enabled = alpha > UnableAlpha;
    // Tells the character to drop its contact with this object and forgets it.
    if (!this.collider.enabled && this._character != null) {
      this._character.RemoveContact(this.gameObject);
      this._character = null;
    }
  }

  /// <summary>
  /// Fade rate and fade phase length both use MaterializationTime, so each fade can sweep the full
  /// alpha range.
  /// </summary>
  private void ProcessPlatform() {
    switch (this._currentState) {
      case PlatformState.Materialized:
        if (Time.time - this._stateStartTime >= this.MaterializedTime) {
          SetState(PlatformState.Dematerialization);
        }
        break;
      case PlatformState.Dematerialized:
        if (Time.time - this._stateStartTime >= this.DematerializedTime) {
          SetState(PlatformState.Materialization);
        }
        break;
      case PlatformState.Dematerialization:
        ProcessViewShowing(false);
        if (Time.time - this._stateStartTime >= this.MaterializationTime) {
          SetState(PlatformState.Dematerialized);
        }
        break;
      case PlatformState.Materialization:
        ProcessViewShowing(true);
        if (Time.time - this._stateStartTime >= this.MaterializationTime) {
          SetState(PlatformState.Materialized);
        }
        break;
    }
  }

  private void Update () {

    ProcessPlatform();
  }

  /// <summary>
  /// Puts the character's centre so that its collider just touches the mid sprite's top or bottom
  /// face, on the side its centre is on. With the platform at y 0, mid height 0.5 and character
  /// height 1, this gives y 0.75 or -0.75.
  /// </summary>
  private void FixCharacterPosition(CharacterController character) {
      var y = this.transform.position.y +
                             (this._midBounds.y / 2 + character.collider.bounds.size.y / 2) *
                             (character.rigidbody.position.y < this.transform.position.y ? -1 : 1);

      character.rigidbody.position = new Vector3(character.rigidbody.position.x, y, character.rigidbody.position.z);
  }

  private void OnCollisionEnter(Collision collision) {
    var character = collision.gameObject.GetComponent<CharacterController>();

    if (character != null) {
      this._character = character;

      // if character is below the platform
      if (character.rigidbody.position.y < this.transform.position.y + this._midBounds.y / 2) {
        this.FixCharacterPosition(character);
        character.Stop();
      }
    }
  }

  private void OnCollisionExit(Collision collision) {
    var character = collision.gameObject.GetComponent<CharacterController>();
    if (character != null) {
      this._character = null;
    }
  }
}
