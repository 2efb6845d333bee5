using UnityEngine;

public class AdvancedSmoothFollow2DCamera : SmoothFollow2DCamera
{
    /// <summary>
    /// Current writer of <code>TargetOffset.y</code> property
    /// <para>Max offset +- half of visible game world vertical size</para>
    /// </summary>
    public void SetFollowCameraTargetOffset(float worldOffset, bool isUnderTarget)
    {
        Vector3 bottomLeft = camera.ScreenToWorldPoint(new Vector3(0, 0));
        Vector3 topRight = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        // With isUnderTarget, the camera sits half a screen height minus worldOffset above the
        // target, leaving the target worldOffset above the bottom edge; e.g. height 10 and offset
        // 2 give 3.
        float offsetY = (isUnderTarget ? 1 : -1) * (topRight.y - bottomLeft.y) / 2 + worldOffset * (isUnderTarget ? -1 : 1);
        TargetOffset = new Vector2(TargetOffset.x, offsetY);
    }

    private bool _isSmoothCameraSpeedChanging = false;
    private float _fromSmoothTime;
    private float _toSmoothTime;
    private float _changingTime;
    private float _cameraMovignTimeout = -1;

    /// <summary>
    /// Is calls when <see cref="SmoothTime"/> is changing for camera follow
    /// </summary>
    public void ChangeSmoothTime(float from, float to, float changingTime, float changingTimeout = -1)
    {
        SmoothTime = from;
        Debug.Log("Change camera moving time from " + SmoothTime + " to " + to + " for " + changingTime);

        _fromSmoothTime = from;
        _toSmoothTime = to;
        _changingTime = changingTime;
        // With a positive changingTimeout, SmoothTime first holds at from for that long and then
        // ramps. Otherwise the ramp starts at once.
        _cameraMovignTimeout = changingTimeout > 0 ? changingTimeout : changingTime;
        _isSmoothCameraSpeedChanging = changingTimeout <= 0;
    }

    /// <summary>
    /// This hides the base Update, so base.Update must be called explicitly.
    /// </summary>
    protected new void Update()
    {
        base.Update();
        ProcessCameraSpeedChanging();
    }

    /// <summary>
    /// Makes some time moving camera from one <see cref="SmoothTime"/> toSmoothTime to another
    /// and makes some time to take <see cref="SmoothTime"/> back to last value 
    /// <seealso cref="ChangeSmoothTime"/>
    /// </summary>
    private void ProcessCameraSpeedChanging()
    {
        if (_cameraMovignTimeout <= 0)
        {
            return;
        }

        _cameraMovignTimeout -= Time.deltaTime;
        if (_isSmoothCameraSpeedChanging)
        {
            // Linear ramp as the remaining time falls; e.g. from 1 to 0.2 with half the time left
            // gives 0.6.
            SmoothTime = _toSmoothTime + (_fromSmoothTime - _toSmoothTime)*_cameraMovignTimeout/_changingTime;
        }

        if (_cameraMovignTimeout > 0)
        {
            return;
        }
        // Toggling either ends the hold by starting the ramp, or ends the ramp by snapping to the
        // target value.
        _isSmoothCameraSpeedChanging = !_isSmoothCameraSpeedChanging;
        if (_isSmoothCameraSpeedChanging)
        {
            _cameraMovignTimeout = _changingTime;
        }
        else
        {
            SmoothTime = _toSmoothTime;
        }
    }
}
