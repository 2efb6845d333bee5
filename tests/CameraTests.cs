/*
 * Play-mode tests for the follow camera built on AdvancedSmoothFollow2DCamera. Each test loads a
 * level or a hand-built scene, advances frames with Run, and reads back the component's offset,
 * smoothing time and position. Trigger zones made by Zone shift the offset when the character
 * enters and leaves them. A touch during the intro animation returns control to smoothing, and a
 * parallax layer is then checked against a camera moved by hand.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    [Fact]
    public void The_camera_follows_the_character_smoothly_with_its_offset()
    {
        var character = PlayLevel(1, 1);
        var follow = Camera.main.GetComponent<AdvancedSmoothFollow2DCamera>();
        Assert.Equal(6.6f, follow.TargetOffset.y, 3);
        Assert.Equal(1, follow.SmoothTime, 1);
        Run(1.1f);
        Assert.Equal(0.25f, follow.SmoothTime, 3);
        Run(2);
        // 7.6 is the 6.6 offset above a character standing at height 1, the same height the
        // sideways move below keeps.
        Assert.Equal(7.6f, follow.transform.position.y, 1);

        character.transform.position = new Vector3(10, 1, 0);
        Run(0.1f);
        // After only 0.1 s the camera must lie between its start and the target, so it eases
        // rather than jumps.
        Assert.InRange(follow.transform.position.x, 1, 9);
        Run(2);
        Assert.Equal(10, follow.transform.position.x, 1);
    }

    [Fact]
    public void Smooth_time_holds_then_ramps_to_its_target()
    {
        PlayLevel(1, 1);
        var follow = Camera.main.GetComponent<AdvancedSmoothFollow2DCamera>();
        // The assertions fit a 0.5 s hold at 2 followed by a one second ramp to 1. At 1.0 s the
        // ramp is half done, about 1.5, and by 2.0 s it has reached exactly 1.
        follow.ChangeSmoothTime(2, 1, 1, 0.5f);
        Run(0.4f);
        Assert.Equal(2, follow.SmoothTime);
        Run(0.6f);
        Assert.InRange(follow.SmoothTime, 1.4f, 1.6f);
        Run(1);
        Assert.Equal(1, follow.SmoothTime);
    }

    private static CameraTriggerController Zone(bool permanent)
    {
        var zone = GameScenes.Box(GameScenes.Make(permanent ? "PermanentZone" : "Zone"), 4, 4, true).gameObject.AddComponent<CameraTriggerController>();
        zone.WorldYOffset = 2;
        zone.UnderTarget = false;
        zone.Permanent = permanent;
        return zone;
    }

    [Fact]
    public void Trigger_zones_shift_the_offset_and_restore_it_unless_permanent()
    {
        Scene(() =>
        {
            GameScenes.Level();
            Zone(false);
            Zone(true);
        });
        var character = Find("Character");
        var follow = Camera.main.GetComponent<AdvancedSmoothFollow2DCamera>();
        EngineHost.Trigger(character, Find("Zone"));
        Run(0.1f);
        Assert.Equal(-7.6f, follow.TargetOffset.y, 3);
        EngineHost.Trigger(character, Find("Zone"), false);
        Assert.Equal(6.6f, follow.TargetOffset.y, 3);

        // The offset is reset by hand first, so a -7.6 after the exit below can only come from the
        // permanent zone keeping its shift.
        follow.TargetOffset = new Vector2(0, 1);
        EngineHost.Trigger(character, Find("PermanentZone"));
        EngineHost.Trigger(character, Find("PermanentZone"), false);
        Assert.Equal(-7.6f, follow.TargetOffset.y, 3);
    }

    [Fact]
    public void A_touch_skips_the_intro_and_holders_and_parallax_follow_the_camera()
    {
        Scene(() =>
        {
            GameScenes.Level();
            GameScenes.Animated(Find("Main Camera"), "Intro", 3).playAutomatically = true;
            GameScenes.Make("CameraHolder").AddComponent<CameraHolderAnimationSetup>();
            GameScenes.Make("Hills", null, 5, 0).AddComponent<OrthoParalaxObject>().ParalaxCameraFactor = 0.5f;
        });
        var camera = Camera.main;
        var follow = camera.GetComponent<AdvancedSmoothFollow2DCamera>();
        Run(0.5f);
        Assert.True(camera.animation.isPlaying);
        Assert.Equal(0.25f, follow.SmoothTime);
        Assert.Equal(new Vector3(0, 6.6f), Find("CameraHolder").transform.position);

        Touch(TouchPhase.Began, new Vector2(10, 10));
        Assert.False(camera.animation.isPlaying);
        Assert.Equal(1, follow.SmoothTime, 1);
        Touch(TouchPhase.Ended, new Vector2(10, 10));

        // With no target the follow component leaves the camera alone, so the 4 unit nudge is the
        // only camera motion, and a factor of 0.5 turns it into 2 units of hill motion.
        follow.Target = null;
        Run(0.1f);
        var hillsX = Find("Hills").transform.position.x;
        camera.transform.position += new Vector3(4, 0);
        Run(0.1f);
        Assert.Equal(hillsX + 2, Find("Hills").transform.position.x, 3);
    }
}
