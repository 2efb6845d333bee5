/*
 * Lets a finger drag a raft sideways in one allowed direction, carrying any character on it, and
 * returns the raft to its start once the touch ends. The collider is solid only while touched, so
 * character collisions register only then; a character that lands is stopped once it nears the
 * raft's centre.
 */
using UnityEngine;

public class FingerRaftController : BaseFingerObject
{
    public enum RaftDirection
    {
        Left,
        Right
    }

    public RaftDirection Direction = RaftDirection.Right;
    public Camera ViewCamera;
    public float MaxDistance;

    private Vector3 _startPosition;

    private CharacterController _character;
    private bool _characterMustBeStopped;

    private Vector3 _startTouchPoint;
    private Vector3 _lastPostion;

    private void Start()
    {
        _startPosition = transform.localPosition;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<CharacterController>() != null)
        {
            _character = collision.gameObject.GetComponent<CharacterController>();
            _characterMustBeStopped = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.GetComponent<CharacterController>() != null)
        {
            _character = null;
        }
    }

    protected override void ProcessFingerObjectTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
        Touched = touch.Phase != TouchPhase.Ended && touch.Phase != TouchPhase.Canceled;

        if (!Touched)
        {
            return;
        }

        if (!LastTouched)
        {
            // On a touch's first frame, a fresh touch starts from the hit point, while a touch
            // that slid onto the raft starts from TouchHandler's position.
            _startTouchPoint = touch.Phase == TouchPhase.Began ? ray.GetPoint(hit.distance) : TouchHandler.transform.position;
            _lastPostion = _startPosition;
        }

        if (touch.Phase == TouchPhase.Moved)
        {
            var touchPoint = ray.GetPoint(hit.distance);

            var delta = new Vector3(touchPoint.x - _startTouchPoint.x, 0, 0);
        
            if ((Direction == RaftDirection.Right && delta.x < 0) || (Direction == RaftDirection.Left && delta.x > 0))
            {
                return;
            }

            // Moves at or beyond MaxDistance are ignored, so the raft keeps its last accepted
            // offset. For example, with MaxDistance 3, a touch 3.5 to the right of the start
            // leaves the raft where it was.
            if (Mathf.Abs(delta.x) >= MaxDistance)
            {
                return;
            }

            transform.localPosition = _startPosition + delta;

            var movedDelta = transform.localPosition - _lastPostion;

            if (_character != null)
            {
                _character.StopCompletely(false);
                
                // The character is made kinematic while it is shifted, so physics does not act
                // against the shift that matches the raft's own movement.
                _character.rigidbody.isKinematic = true;

                _character.transform.Translate(movedDelta);

                _character.rigidbody.isKinematic = false;
            }
        
            _lastPostion = transform.localPosition;
        }
    }

    private void Update()
    {
        base.Update();

        if (_character != null)
        {
            if (_characterMustBeStopped)
            {
                // Stops the landed character once it is within 0.5 units of the raft's centre on
                // x, and only once per landing.
                if (Mathf.Abs(_character.transform.position.x - transform.position.x) < 0.5f)
                {

                    _character.StopCompletely(false);
                    _characterMustBeStopped = false;
                }
            }
        }

        collider.isTrigger = !Touched;
        
        if (!Touched)
        {
            transform.localPosition = _startPosition;
        }
    }
}
