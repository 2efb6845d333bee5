/*
 * Turns camera following on and off. Following is disabled while the camera is in View mode,
 * through the CameraModeChangedEvent listener, and during play whenever any touch is present, so
 * the view does not shift under a finger.
 */
using UnityEngine;

[RequireComponent(typeof(Camera), typeof(AdvancedSmoothFollow2DCamera))]
public class GameCameraController : MonoBehaviour
{
    private AdvancedSmoothFollow2DCamera _follow2D;
    private int _touchesCount;

    void Awake()
    {
        _follow2D = GetComponent<AdvancedSmoothFollow2DCamera>();
    }

    void Start()
    {
        EventsBus.AddEventListener(typeof(CameraModeChangedEvent), @event =>
        {
            var e = @event as CameraModeChangedEvent;
            Lock(e.CameraMode == CameraModes.View);
        });
    }

    public void Lock(bool value)
    {
        _follow2D.enabled = !value;
    }

    public bool IsLocked()
    {
        return !_follow2D.enabled;
    }

    void Update()
    {
        // In View mode or while paused, Update returns early, leaving the lock as the event set it
        // instead of overriding it every frame.
        if (AppModel.CameraMode == CameraModes.View || AppModel.IsPaused) return;
        _touchesCount = InputUtils.Touches().Length;
        Lock(_touchesCount>0);
    }
}
