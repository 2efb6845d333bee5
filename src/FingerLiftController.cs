/*
 * A platform that a finger drags upward, carrying the character with it. Touch handling records
 * where on the handler the drag began, scales the drag by a factor of up to 1.25 based on that
 * point, limits the rise to MaxDeltaHeight, and stores the target in _currentPosition. FixedUpdate
 * moves the platform there, makes the collider solid only while touched, carries a standing
 * character when rising, and delays descent with a timeout. Dragging well above the top limit
 * while the character is on the lift sends the lift back to its start.
 */
using UnityEngine;

public class FingerLiftController : BaseFingerObject
{
    public const float LiftFallingTimeout = 1.2f;
    public const float LiftFallingTimeoutTouched = 0.1f;
    private const float ColliderAcelerationMaxFactor = 1.25f; 
    private const float MinimumBottomYOffsetPercent = 0.1f;

    public float MaxDeltaHeight = 5;
    public GameObject ActiveView;
    public GameObject LimitView;
    
    private Vector3 _startPosition;
    private CharacterController _characterOnLift;
    private Vector3 _touchHandlerStrartPosition;
    private Vector3 _touchHandlerSize;
    private Transform _touchHandlerTransform;
    private Vector3 _startTouchPoint;
    private Vector3 _currentPosition;
    private float _colliderAcelerationFactor = 1.0f;
    /// <summary>
    /// A negative value means no descent countdown is running.
    /// </summary>
    private float _liftFallingTimeout = -1.0f;
    /// <summary>
    /// Touched as seen by the previous FixedUpdate, used to detect a press or release between
    /// physics steps.
    /// </summary>
    private bool _lastUpdateTouched;

    void Awake()
    {
        base.Awake();
        _touchHandlerTransform = TouchHandler.transform;
        collider.isTrigger = true;
        // Captured in world space in Awake, so the handler's resting centre and size stay fixed
        // even after the handler is stretched.
        _touchHandlerStrartPosition = TouchHandler.collider.bounds.center;
        _touchHandlerSize= TouchHandler.collider.bounds.size;
        _startPosition = rigidbody.position;
        _currentPosition = _startPosition;
        UpdateActiveViewMode();
        SetLimitViewPosition();
    }

    private void SetLimitViewPosition()
    {
        // Places the limit marker MaxDeltaHeight above the lift's start plus half the lift height,
        // offset by the marker's authored local Y.
        LimitView.transform.localPosition = new Vector3(
            0f, transform.localPosition.y + MaxDeltaHeight + collider.bounds.size.y / 2 + LimitView.transform.localPosition.y,
            LimitView.transform.localPosition.z);
    }

    private void UpdateActiveViewMode()
    {
        var isActive = !collider.isTrigger;
        ActiveView.SetActive(isActive);
        LimitView.SetActive(isActive);
    }

    void OnCollisionEnter(Collision collision)
    {
        var character = collision.gameObject.GetComponent<CharacterController>();
        if (character != null)
        {
            _characterOnLift = character;
            // A character landing on a solid, touched lift stops walking; the move-up counter
            // increases on any contact with the character, whether the collider is a trigger or
            // not.
            if (!collider.isTrigger)
            {
                _characterOnLift.Stop();
            }
            AppModel.LevelState.CharacterMovedUp++;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.GetComponent<CharacterController>() != null)
        {
            _characterOnLift = null;
        }
    }

    protected override void ProcessFingerObjectTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
        Touched = touch.Phase != TouchPhase.Canceled && touch.Phase != TouchPhase.Ended;
        if (!Touched) return;
        if (touch.Phase == TouchPhase.Began)
        {
            AppModel.LevelState.LiftActivated++;
            // While held, the handler is stretched to 2.5 times its height so the finger has more
            // room to drag before leaving it.
            _touchHandlerTransform.localScale = new Vector3(1, 2.5f, 1);
            _touchHandlerTransform.GetComponent<BoxCollider>().center = Vector3.zero;
        }

        if (!LastTouched)
        {
            _startTouchPoint = ray.GetPoint(hit.distance);
            // Fraction of the handler height where the touch started, from 0 at the bottom to 1 at
            // the top. For example, size 2, centre 0 and a touch at 0.5 give (0.5+1)/2 = 0.75 and
            // a factor of 1.1875.
            float relativeTouchPoint = (_startTouchPoint.y - _touchHandlerStrartPosition.y + _touchHandlerSize.y/2)/_touchHandlerSize.y;
            _colliderAcelerationFactor = 1 + (ColliderAcelerationMaxFactor-1)*relativeTouchPoint;
            // Touches in the bottom 10% have their start raised by 10% of the height, so the first
            // part of that drag does not lift the platform.
            if (relativeTouchPoint < MinimumBottomYOffsetPercent)
            {
                _startTouchPoint = new Vector3(_startTouchPoint.x, _startTouchPoint.y + MinimumBottomYOffsetPercent*_touchHandlerSize.y, _startTouchPoint.z);
            }
        }
        if (touch.Phase == TouchPhase.Moved)
        {
            Vector3 touchPoint = ray.GetPoint(hit.distance);
            Vector3 deltaPos = new Vector3(0, _colliderAcelerationFactor * (touchPoint.y - _startTouchPoint.y), 0);
            // The handler follows the finger vertically even when the lift does not move.
            _touchHandlerTransform.position = new Vector3(_touchHandlerStrartPosition.x, touchPoint.y, _touchHandlerStrartPosition.z);
            // Drags below the start point leave the lift target unchanged.
            if (deltaPos.y < 0) return;
            _currentPosition = _startPosition +
                (deltaPos.y >= MaxDeltaHeight ? new Vector3(0, MaxDeltaHeight, 0) : deltaPos);
            ProcessLiftRestoringOnMovingTop(touchPoint);
        }
    }

    private void ProcessLiftRestoringOnMovingTop(Vector3 touchPoint)
    {
        // The lift resets only when a character is on it and the finger is more than three
        // character heights above the top limit; clearing Touched stops the current hold from
        // driving the lift.
        if (_characterOnLift == null || touchPoint.y <= _startPosition.y + MaxDeltaHeight + _characterOnLift.Height*3) return;
        _currentPosition = _startPosition;
        ResetTouchHandler();
        Touched = false;
        transform.position = _currentPosition;
    }

    private void ResetTouchHandler()
    {
        _touchHandlerTransform.localPosition = new Vector3(0, 0f, _touchHandlerTransform.localPosition.z);
        _touchHandlerTransform.localScale = Vector3.one;
        _touchHandlerTransform.GetComponent<BoxCollider>().center = new Vector3(0f, -0.75f);
    }

    void FixedUpdate()
    {
        var isTouchedChanged = Touched != _lastUpdateTouched;
        _lastUpdateTouched = Touched;
        if (!Touched)
        {
            if (isTouchedChanged)
            {
                // On release the target returns to the start, but the descent itself waits for the
                // timeout below.
                _currentPosition = _startPosition;
            }
            if (_touchHandlerTransform.localScale.y > 1)
            {
                ResetTouchHandler();
            }
        }
        // Nothing to do when the lift is already at its target and the touch state has not
        // changed.
        if (_currentPosition == rigidbody.position && !isTouchedChanged) return;
        if (_currentPosition.y < transform.position.y)
        {
            // Descent is blocked while the character on the lift is walking.
            if (_characterOnLift != null && (_characterOnLift.IsMoving))
            {
                return;
            }
            if (_liftFallingTimeout < 0.0f || isTouchedChanged)
                _liftFallingTimeout = Touched ? LiftFallingTimeoutTouched : LiftFallingTimeout;

            _liftFallingTimeout -= Time.deltaTime;
            if (_liftFallingTimeout >= 0)
                return;
        }
        
        // The collider switches only here, after any descent delay: solid when touched, a trigger
        // when released.
        if (Touched == collider.isTrigger)
        {
            collider.isTrigger = !Touched;
            UpdateActiveViewMode();
        }
        var touchHandlerPosition = _touchHandlerTransform.position;
        if (_characterOnLift != null)
        {
            if (_currentPosition.y > transform.position.y)
            {
                // The character is moved with the lift only when it rises; this code does not move
                // the character when the lift descends.
                _characterOnLift.transform.Translate(_currentPosition - rigidbody.position);
            }
        }
        transform.position = _currentPosition;
        // Moving the lift also moves its child handler, so the saved world position is restored to
        // keep the handler under the finger.
        if (Touched)
            _touchHandlerTransform.position = touchHandlerPosition;
    }
}
