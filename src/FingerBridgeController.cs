/*
 * A bridge that is solid only while a finger holds it: while the bridge is touched, its collider
 * is not a trigger and its active view is shown. BaseFingerObject supplies the touch state, and
 * FixedUpdate applies it to the collider only when it has changed.
 */
using UnityEngine;

public class FingerBridgeController : BaseFingerObject
{
    public GameObject ActiveView;
    
    void Awake()
    {
        base.Awake();
        UpdateActiveViewMode();
    }

    private void UpdateActiveViewMode()
    {
        ActiveView.SetActive(Touched);
    }

    protected override void ProcessFingerObjectTouch(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
    {
        if (touch.Phase == TouchPhase.Began)
            AppModel.LevelState.BridgeActivated++;
        Touched = touch.Phase != TouchPhase.Canceled && touch.Phase != TouchPhase.Ended;
    }

    void FixedUpdate()
    {
        // Touched and isTrigger are kept as opposites; when they already are, there is nothing to
        // update.
        if (!Touched == collider.isTrigger)
            return;
        UpdateActiveViewMode();
        collider.isTrigger = !Touched;
    }
}
