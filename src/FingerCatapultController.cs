/*
 * Flings the character upward when the player drags up across the touch handler while the
 * character is inside this object's trigger. The drag start point and time are recorded on the
 * first touched frame. Releasing, or dragging above 40% of the handler height over its centre,
 * sets the character's vertical velocity from drag distance over time, capped at MaxVelocity.
 */
using UnityEngine;

public class FingerCatapultController : BaseFingerObject
{
    public Camera ViewCamera;
    public float MaxVelocity = 20.0f;
    public float GoodFlingTime = 0.5f;

    private CharacterController _character;
    private Vector3 _startTouchPoint;
    private float _startTouchTime;
    private Vector3 _colliderRealSize;

    void Start()
    {
        _colliderRealSize = TouchHandler.collider.ColliderRealSize();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<CharacterController>() != null)
        {
            _character = other.gameObject.GetComponent<CharacterController>();
            Debug.Log("set character");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<CharacterController>() != null)
        {
            _character = null;
            Debug.Log("unset character");
        }
    }

    protected override void ProcessFingerObjectTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
        if (!_character)
            return;
        // Only touches whose ray hits the handler's own collider within 100 units count; the hit
        // passed in is replaced by that result.
        if (!TouchHandler.collider || !TouchHandler.collider.Raycast(ray, out hit, 100f))
            return;
        Touched = touch.Phase != TouchPhase.Canceled && touch.Phase != TouchPhase.Ended;
        if (Touched && !LastTouched)
        {
            _startTouchPoint = ray.GetPoint(hit.distance);
            _startTouchTime = Time.time;
        }

        var touchPoint = ray.GetPoint(hit.distance);
        if (((touch.Phase == TouchPhase.Moved) && touchPoint.y >= TouchHandler.transform.position.y + _colliderRealSize.y*0.4f) || touch.Phase == TouchPhase.Canceled ||
            touch.Phase == TouchPhase.Ended)
        {
            // The speed is MaxVelocity*GoodFlingTime*dy/(0.8*height*max(GoodFlingTime, elapsed)),
            // so dragging 0.8 of the handler height in GoodFlingTime or less gives MaxVelocity.
            // With defaults, height 2 and dy 1.6 over 1 s give 20*0.5*1.6/1.6 = 10. Downward drags
            // give negative speeds and are ignored.
            var yVelocity = Mathf.Min(MaxVelocity, MaxVelocity*GoodFlingTime*(touchPoint.y - _startTouchPoint.y)/(0.8f*_colliderRealSize.y*Mathf.Max(GoodFlingTime,Time.time - _startTouchTime)));
            if (yVelocity < 0)
                return;
            Debug.Log("Add velocity " + yVelocity);
            // Horizontal velocity is set to zero, so the fling goes straight up.
            _character.rigidbody.velocity = new Vector3(0f, yVelocity);
        }
    }

    void Update()
    {
        // BaseFingerObject.Update is public and not virtual, so this method hides it and has to
        // call it to keep the idle-release check.
        base.Update();
    }
}
