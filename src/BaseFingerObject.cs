/*
 * Base for touchable level objects that turns per-frame touch callbacks into activated and
 * deactivated events on EventsBus. ProcessTouch saves the previous Touched state, clears it, and
 * lets the subclass set it again; a rising or falling edge publishes the matching event. Update
 * deactivates the object when no touch has arrived for more than two frames.
 */
using UnityEngine;

public class BaseFingerObject : BaseTouchHandlerController
{

    private int _lastTouchAtFrameCount;
    
    public GameObject TouchHandler { get; private set; }
    public bool Touched { get; set; }
    protected bool LastTouched { get; private set; }

    public void Awake()
    {
        Debug.Log("transform = " + transform);
        TouchHandler = transform.FindChild("TouchHandler").gameObject;
        if (TouchHandler == null)
        {
            Debug.LogError("Chield with name TouchHandler not found in FingerObject!");
        }
    }

    public sealed override void ProcessTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
        _lastTouchAtFrameCount = Time.frameCount;
        LastTouched = Touched;
        // Touched is cleared before the subclass hook runs, so a subclass that does not set it
        // reports the object as released.
        Touched = false;
        ProcessFingerObjectTouch(touch, ray, hit);
        if (!LastTouched && Touched)
        {
            EventsBus.Publish(new FingerObjectActivated(this));
        }
        else if (LastTouched && !Touched)
        {
            EventsBus.Publish(new FingerObjectDeactivated(this));
        }
    }

    protected virtual void ProcessFingerObjectTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
    }
    public void Update()
    {
        // A touch that stops reaching this object, for example when the finger slides off the
        // handler, counts as released after three frames without ProcessTouch.
        if (Time.frameCount-_lastTouchAtFrameCount > 2 && Touched)
        {
            Touched = false;
            EventsBus.Publish(new FingerObjectDeactivated(this));
        }
    }
}
