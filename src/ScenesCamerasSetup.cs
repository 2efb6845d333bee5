/*
 * Sets up the follow camera when a scene opens. Following stays off while an intro animation on
 * this object plays. It turns on, with a temporary smoothing time, once the level is loaded, when
 * there is no animation, or when a touch skips the animation.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AdvancedSmoothFollow2DCamera))]
public class ScenesCamerasSetup : AdvancedGameBehaviour
{
    public float SmoothTimeOnStart = 1.0f;
    public float SmoothTimeChangingTime = 1.0f;
    public float WorldUnderTarget;
    public float BaseOrthoFactor = 10.0f;

    AdvancedSmoothFollow2DCamera _follow2D;
    float _defaultSmoothTime;
    float _baseParalaxCameraFOV;

    void Awake()
    {
        _follow2D = GetComponent<AdvancedSmoothFollow2DCamera>();
        _defaultSmoothTime = _follow2D.SmoothTime;
    }

    void Start()
    {
        SetFollowCameraTargetOffset();
        _follow2D.enabled = false;

        // Without an animation, following starts at once.
        if (animation == null)
            EnableCameraFollowing();
    }

    void EnableCameraFollowing()
    {
        _follow2D.enabled = true;
        // Passes SmoothTimeOnStart and the default smoothing read in Awake, along with
        // SmoothTimeChangingTime.
        _follow2D.ChangeSmoothTime(SmoothTimeOnStart, _defaultSmoothTime, SmoothTimeChangingTime);
    }

    public override void OnLevelLoaded()
    {
        EnableCameraFollowing();
    }

    public override bool LevelLoadedCondition()
    {
        // The level counts as loaded only once an animation exists and has stopped.
        return animation != null && !animation.isPlaying;
    }

    bool AnimationIsPlaying()
    {
        return animation != null && animation.isPlaying;
    }

    void SetFollowCameraTargetOffset()
    {
        // Offsets near zero are skipped, leaving the camera's own offset.
        if (Math.Abs(WorldUnderTarget) < 0.01f)
            return;

        _follow2D.SetFollowCameraTargetOffset(WorldUnderTarget, true);
    }

    void Update()
    {
        if (AnimationIsPlaying())
        {
            //skip animation on touch
            InputUtils.ForeachTouch(touch =>
            {
                // Any touch stops the animation and starts following.
                animation.Stop();
                EnableCameraFollowing();
            });
        }
    }
}
