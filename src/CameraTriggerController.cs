/*
 * Trigger volume that shifts the follow camera's vertical target offset while a
 * CharacterController is inside it. When the character leaves, it restores the offset captured at
 * level load, unless Permanent is set. Each change can also temporarily change the camera's
 * smoothing time.
 */
using UnityEngine;

public class CameraTriggerController : AdvancedGameBehaviour
{
    public float WorldYOffset;
    public bool UnderTarget = true;
    public bool Permanent;
    public float CameraMovingTime = 0.5f;
    public float SmothCameraMovingChangeTime = 1.0f;

    AdvancedSmoothFollow2DCamera _camera;
    Vector3 _defaultCameraOffset;
    float _defaultCameraMovingTime;
    bool _isInited;
    bool _triggerActivatedBeforeInitialisation;

    void Awake()
    {
        _camera = FindObjectOfType(typeof(AdvancedSmoothFollow2DCamera)) as AdvancedSmoothFollow2DCamera;
        _defaultCameraMovingTime = _camera.SmoothTime;
    }

    /// <summary>
    /// The default offset is read only after level load; a trigger entered earlier is remembered
    /// and applied here.
    /// </summary>
    public override void OnLevelLoaded()
    {
        _defaultCameraOffset = _camera.TargetOffset;
        _isInited = true;
        if (_triggerActivatedBeforeInitialisation)
            SetNewCameraOffset();
    }

    void Update()
    {
    }

    void SetTimedCameraMovingTime()
    {
        if (CameraMovingTime <= 0.0f)
            return;

        // Switches smoothing to CameraMovingTime and back to the default SmoothTime; a zero or
        // negative CameraMovingTime leaves smoothing unchanged.
        _camera.ChangeSmoothTime(CameraMovingTime, _defaultCameraMovingTime, SmothCameraMovingChangeTime, CameraMovingTime);
    }

    void SetNewCameraOffset()
    {
        SetTimedCameraMovingTime();
        _camera.SetFollowCameraTargetOffset(WorldYOffset, UnderTarget);
    }

    protected void OnTriggerEnter(Collider other)
    {
        CharacterController character = other.GetComponent<CharacterController>();
        if (character == null)
            return;

        // Applying the offset now would make OnLevelLoaded capture the shifted offset as the
        // default, so the entry is deferred.
        if (!_isInited)
        {
            _triggerActivatedBeforeInitialisation = true;
            return;
        }

        SetNewCameraOffset();
    }

    protected void OnTriggerExit(Collider other)
    {
        CharacterController character = other.GetComponent<CharacterController>();
        if (character == null)
            return;

        if (Permanent)
            return;

        SetTimedCameraMovingTime();
        // Restores the offset captured in OnLevelLoaded.
        _camera.TargetOffset = _defaultCameraOffset;
    }
}
