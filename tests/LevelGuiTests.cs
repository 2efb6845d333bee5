/*
 * Drives the level HUD through taps on named buttons, swipes and raw touches, then checks time
 * scale, pause state, the sound setting, scene names and the main camera. The first test walks
 * through pause, sound, resume, home and next in one session. The second enters view mode, pans
 * and pinches, then returns to game mode. In both, each step starts from the state the step before
 * it left.
 */
using UnityEngine;
using Xunit;

public class LevelGuiTests : GameTest
{
    [Fact]
    public void Pause_stops_time_sound_is_saved_and_home_and_next_leave_the_level()
    {
        var character = PlayLevel(1, 1);
        Tap("PauseButton");
        Assert.True(AppModel.IsPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("PauseView").activeSelf);
        Assert.Null(Find("ViewButton"));
        // With the time scale at 0, a swipe followed by half a second of frames must leave
        // Time.time unchanged and the character standing still.
        var time = Time.time;
        Swipe(30);
        Run(0.5f);
        Assert.Equal(time, Time.time);
        Assert.False(character.IsMoving);

        // A sound toggle made while paused must read back from GetPlayerInfo as disabled and turn
        // the button sprite red.
        Tap("SoundButton");
        Assert.True(AudioListener.pause);
        Assert.False(Db.GetPlayerInfo().SoundIsEnabled);
        Assert.Equal("button_red", Find("SoundButton").GetComponent<tk2dSprite>().SpriteName);
        Tap("ResumeButton");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("GUI").transform.Find("PauseView").gameObject.activeSelf);

        Tap("PauseButton");
        Tap("HomeButton");
        Assert.Equal("Chapter1Map", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AppModel.IsPaused);

        PlayLevel(1, 1);
        // Next is sent as a message straight to the GUI object; from level 1 of chapter 1 it lands
        // on the chapter map in this save.
        Find("GUI").SendMessage("OnNextClick");
        Assert.Equal("Chapter1Map", Application.loadedLevelName);
    }

    [Fact]
    public void View_mode_stops_the_character_hides_the_hud_and_pans_and_pinches_within_the_level()
    {
        var character = PlayLevel(1, 1);
        var camera = Camera.main;
        Swipe(30);
        Run(0.5f);
        Tap("ViewButton");
        Assert.Equal(CameraModes.View, AppModel.CameraMode);
        Assert.False(character.IsMoving);
        Assert.Equal(Vector3.zero, character.rigidbody.velocity);
        Assert.Null(Find("SunsView"));
        Assert.Null(Find("CoinsView"));
        Assert.Null(Find("PauseButton"));
        Assert.Equal("p_ok", Find("ViewButton").transform.Find("Icon").GetComponent<tk2dSprite>().SpriteName);
        // Entering view mode sets the orthographic size to 11.1 and turns off the follow camera,
        // so panning is not pulled back to the character.
        Assert.Equal(11.1f, camera.orthographicSize, 3);
        Assert.False(camera.GetComponent<AdvancedSmoothFollow2DCamera>().enabled);

        var start = new Vector2(500, 400);
        Touch(TouchPhase.Began, start);
        // A drag of 100000 pixels goes far past the level. The camera must stop where its x is 50
        // minus the half-width 11.1 × 1024 / 768 = 14.8, which gives x = 35.2.
        Touch(TouchPhase.Moved, start - new Vector2(100000, 0));
        Touch(TouchPhase.Ended, start);
        Assert.Equal(50 - 11.1f * 1024 / 768, camera.transform.position.x, 3);

        // Two fingers moving toward each other zoom out; the size must stop at 15 and still be 15
        // a second later.
        EngineHost.SetTouches(EngineHost.Touch(0, TouchPhase.Moved, new Vector2(500, 400), new Vector2(400, 0)),
                              EngineHost.Touch(1, TouchPhase.Moved, new Vector2(510, 400), new Vector2(-390, 0)));
        EngineHost.Frame(Dt);
        Assert.Equal(15, camera.orthographicSize);
        Run(1);
        Assert.Equal(15, camera.orthographicSize);

        Tap("ViewButton");
        Run(0.1f);
        Assert.Equal(CameraModes.Game, AppModel.CameraMode);
        // Back in game mode, the size returns to 9.6 within 0.1 seconds and the HUD items can be
        // found again.
        Assert.Equal(9.6f, camera.orthographicSize, 3);
        Assert.True(camera.GetComponent<AdvancedSmoothFollow2DCamera>().enabled);
        Assert.NotNull(Find("SunsView"));
        Assert.NotNull(Find("PauseButton"));
    }
}
