/*
 * Drives the player character's physics movement, animation and sound. Collision callbacks keep a
 * list of supporting contacts that decides whether the character is grounded: gaining the first
 * contact triggers the landing animation and sound, and losing the last switches to falling.
 * GoForward and GoBackward set a horizontal direction only while grounded, and FixedUpdate pushes
 * the rigidbody toward that speed plus the velocity of any platform assigned to MovingParent. Side
 * collisions, touch commands and switching the camera to View mode stop the character, and moves,
 * stops and flights increment counters in AppModel.LevelState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterController : AdvancedGameBehaviour {

    public const string IdleClipName = "Idle";
	public const string WalkingClipName = "Walking";
    public const string FallingClipName = "Falling";
    public const string StartFallingClipName = "StartFalling";
    public const float MinimumYDestinationToLandingSound = 1.0f;
    
	public float MovementSpeed = 3.0f;
	public float MovementSnappyness = 20.0f;
    public AudioClip MovingClip;
    public AudioClip LandingClip;
    public AudioClip FallingClip;

	/// <summary>
	/// Objects touching the character from any direction other than straight above; a non-empty
	/// list means the character is grounded.
	/// </summary>
	private List<GameObject> _contacts = new List<GameObject>();
	private bool _currentOrientationIsRight = true;
	private int _currentMovingDirection;
    private Vector2 _realSize;
    private tk2dSpriteAnimator _animator;
    private AudioSource _audioSource;
    /// <summary>
    /// Height at which the last fall began; the landing sound plays only when the drop from here is
    /// at least MinimumYDestinationToLandingSound.
    /// </summary>
    private float _flyStartY;
    private Rigidbody _movingParent;
 	
 	public event Action OnCharacterStartMoving;
 	public event Action OnCharacterStoped;

	void Awake() {
        _animator = GetComponent<tk2dSpriteAnimator>();
	    _audioSource = audio;
	    _flyStartY = rigidbody.position.y;
	    Debug.Log("Character bounds " + collider.bounds.size);
	}

    void Start()
    {
        // Measured in Start, and then used as the character's width, height and bottom edge.
        _realSize = collider.bounds.size;
        EventsBus.AddEventListener(typeof (CameraModeChangedEvent), @event =>
        {
            var e = @event as CameraModeChangedEvent;
            if (e.CameraMode == CameraModes.View)
                StopCompletely();
        });
    }

    public float CurrentBottomYPosition
    {
        get { return rigidbody.position.y - _realSize.y/2; }
    }

    public float Width { get { return _realSize.x; } }
    public float Height { get { return _realSize.y; } }
	void OnCollisionEnter(Collision collision)
	{
        // First supporting contact after being airborne counts as a landing.
        if (_contacts.Count == 0 && collision.contacts[0].normal.y > -0.99)
	    {
	        OnLanded();
            // Only fairly upward normals (y above 0.5, within about 60 degrees of vertical) can
            // play the landing sound, so landings against walls are silent.
            if (collision.contacts[0].normal.y > 0.5f)
            {
                if (_flyStartY - rigidbody.position.y >= MinimumYDestinationToLandingSound)
                {
                    _audioSource.PlayOneShot(LandingClip);
                }
            }
	    }
        if (collision.contacts[0].normal.y > -0.99)
            _contacts.Add(collision.gameObject);
	    // Contact points above 5% of the height over the bottom edge count as side hits. For
	    // example, with height 1 at y 3 the threshold is 2.55, while the bottom edge is at 2.5.
	    var maxStopBotPoint = rigidbody.position.y - _realSize.y*0.45f;
        // A near-horizontal normal (|x| >= 0.9) at that height means a wall; on a moving platform
        // the character stops completely but keeps the platform's velocity.
        if (MovingParent != null && collision.contacts.Any(contact => Mathf.Abs(contact.normal.x) >= 0.9f && contact.point.y >= maxStopBotPoint))
        {
            StopCompletely();
        }
	}

    void OnCollisionStay(Collision collision)
    {
        var maxStopBotPoint = rigidbody.position.y - _realSize.y*0.45f;
        // While the character presses against a wall, any active walk is cancelled; Stop leaves
        // the rigidbody velocity unchanged, unlike StopCompletely.
        if (collision.contacts.Any(contact => Mathf.Abs(contact.normal.x) >= 0.9f && contact.point.y >= maxStopBotPoint))
        {
            if (_currentMovingDirection != 0)
                Stop();
        }
    }

    void OnCollisionExit(Collision collision)
	{
		_contacts.Remove(collision.gameObject);
        if (_contacts.Count == 0)
	    {
	        OnStartFlying();
	    }
	}

    public void RemoveContact(GameObject obj)
    {
        // Lets other code detach a support that disappeared without an exit callback; WakeUp makes
        // a sleeping body respond to physics again.
        _contacts.RemoveAll(contact => contact == obj);
        rigidbody.WakeUp();
        if (_contacts.Count == 0)
        {
            OnStartFlying();
        }
    }

	//Flips the sprite around according to the orientation
	void SetOrientations(bool isRight){
        if (_currentOrientationIsRight == isRight) return;
        _currentOrientationIsRight = isRight;
        // Mirrors the character through a negative X scale, which also mirrors its children and
        // colliders.
        transform.localScale = new Vector3(isRight ? 1.0f : -1.0f, 1, 1);
	}


    private void OnLanded()
    {
        // Clears the StartFalling completion handler so that it cannot switch back to the falling
        // clip after the landing.
        _animator.AnimationCompleted = null;
        _animator.Play(IsMoving ? WalkingClipName : IdleClipName);
        // Landing while idle sets a null clip, so the Play call produces no sound.
        _audioSource.clip = IsMoving ? MovingClip : null;
        _audioSource.loop = true;
        _audioSource.Play();
    }

    private void OnStartFlying()
    {
        _flyStartY = rigidbody.position.y;
        _animator.Play(StartFallingClipName);
        // StartFalling plays once, then its completion handler switches to the looping Falling
        // clip and removes itself.
        _animator.AnimationCompleted = (animator, clip) =>
        {
            _animator.Play(FallingClipName);
            _animator.AnimationCompleted = null;
        };
        _audioSource.clip = FallingClip;
        _audioSource.loop = true;
        _audioSource.Play();
        AppModel.LevelState.CharacterFly++;
    }

	public bool IsGrounded {
		get {
			return _contacts.Count > 0;
		}
	}

    public bool IsMoving
    {
        get { return _currentMovingDirection != 0; }
    }

    private void StartMoving()
    {
        _animator.Play(WalkingClipName);
        _audioSource.clip = MovingClip;
        _audioSource.loop = true;
        _audioSource.Play();
        AppModel.LevelState.CharacterMoved++;
        if (OnCharacterStartMoving != null)
        {
            OnCharacterStartMoving();
        }
    }

	public void GoForward() {
		// Movement commands are refused in the air, so a swipe during a jump does nothing.
		if (!IsGrounded)
        {
            Debug.Log("Cant't move, not grounded");
            return;
		}
	    StartMoving();
        SetOrientations(true);
        _currentMovingDirection = 1;
    }
 
    public void GoBackward(){
		if (!IsGrounded)
        {
            Debug.Log("Cant't move, not grounded");
            return;
		}
        StartMoving();
        SetOrientations(false);
        _currentMovingDirection = -1;
    }
 
    public void Stop(){
        Debug.Log("Stop " + Time.time + " velocity " + rigidbody.velocity + " _currentMovingDirection " + _currentMovingDirection);
        _animator.Play(IsGrounded ? IdleClipName : FallingClipName);
        _currentMovingDirection = 0;
       // The stop counter and the audio stop apply only on the ground, so the falling sound keeps
       // playing in the air.
       if (IsGrounded)
        {
            AppModel.LevelState.CharacterStoped++;
        }
        if (IsGrounded)
            _audioSource.Stop();
        if (OnCharacterStoped != null)
        {
            OnCharacterStoped();
        }
    }

    public void StopCompletely(bool ignoreParent = false)
    {
        Debug.Log("Stop Completely");
        _flyStartY = rigidbody.position.y;
        Stop();
        // With ignoreParent the platform's velocity is dropped too; otherwise the character keeps
        // moving with the platform.
        rigidbody.velocity = _movingParent == null || ignoreParent ? Vector3.zero : _movingParent.velocity;
    }

    void FixedUpdate()
    {
        if (!IsGrounded) return;
        // With no platform and no walk, velocity is left entirely to physics, so the character can
        // slide or be flung.
        if (_movingParent == null && _currentMovingDirection == 0) return;
        var parentVelocity = _movingParent == null ? Vector3.zero : _movingParent.velocity;
        var targetVelocity = parentVelocity + Vector3.right * _currentMovingDirection * MovementSpeed;
        var velocityDelta = targetVelocity - rigidbody.velocity;
        // Snappiness is a rate per second: with 20, each 0.02 s physics step closes 40% of the gap.
        rigidbody.AddForce(velocityDelta * MovementSnappyness * Time.fixedDeltaTime, ForceMode.VelocityChange);
    }

    public Rigidbody MovingParent
    {
        get { return _movingParent; }
        set
        {
            // Assigning a platform adds its current velocity once, so the character matches it at
            // once; setting it to null subtracts nothing.
            _movingParent = value;
            if (_movingParent != null)
            {
                rigidbody.velocity += _movingParent.velocity;
            }
        }
    }
}
