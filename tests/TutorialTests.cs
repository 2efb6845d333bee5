/*
 * Builds tutorial scenes by hand, checks when the level tutorials go away, and checks how the GUI
 * tutorial holds and then releases the game.
 */
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>
    /// Places the tutorial at x with a Hint animation set to play automatically, then adds the
    /// controller.
    /// </summary>
    private static void Tutorial<T>(string name, float x) where T : TutorialController
    {
        var tutorial = GameScenes.Make(name, null, x);
        GameScenes.Animated(tutorial, "Hint", 1).playAutomatically = true;
        tutorial.AddComponent<T>();
    }

    [Fact]
    public void A_move_tutorial_ends_at_the_first_move_and_a_stop_tutorial_at_a_stop_near_it()
    {
        Scene(() =>
        {
            GameScenes.Level();
            Tutorial<BaseTutorialController>("MoveTutorial", 0);
            Tutorial<StopingTutorialController>("StopTutorial", 6);
        });
        FirstFrame();
        // With no input, the move tutorial is still there after 1.5 s.
        Run(1.5f);
        Assert.NotNull(Find("MoveTutorial"));

        // The first swipe removes the move tutorial but not the stop tutorial.
        Swipe(30);
        Run(0.1f);
        Assert.Null(Find("MoveTutorial"));
        Assert.NotNull(Find("StopTutorial"));

        var character = Find("Character");
        // The first tap-to-stop leaves the stop tutorial in place.
        Touch(TouchPhase.Began, new Vector2(10, 10));
        Touch(TouchPhase.Ended, new Vector2(10, 10));
        Run(1.5f);
        Assert.NotNull(Find("StopTutorial"));

        // Moved to x 5, one unit from the stop tutorial at 6, a swipe followed by a tap ends it.
        character.transform.position = new Vector3(5, 1, 0);
        Swipe(30);
        Touch(TouchPhase.Began, new Vector2(10, 10));
        Touch(TouchPhase.Ended, new Vector2(10, 10));
        Run(1.5f);
        Assert.Null(Find("StopTutorial"));
    }

    [Fact]
    public void The_gui_tutorial_pauses_the_game_until_it_is_closed()
    {
        Scene(() =>
        {
            GameScenes.Level();
            GameScenes.Make("SessionMBtn");
            var gui = GameScenes.Make("TutorialGUI");
            GameScenes.Animated(gui, "TutorialAppear", 0.5f);
            var tutor = GameScenes.Make("Tutor", gui.transform);
            GameScenes.Button("CloseTutorialButton", tutor.transform, gui, "CloseTutorial");
            var character = GameScenes.Make("Character", tutor.transform);
            character.AddComponent<tk2dSpriteAnimator>();
            tutor.AddComponent<TutorialCharacterController>();
            GameScenes.Make("Finger", tutor.transform).AddComponent<tk2dSprite>().gameObject.AddComponent<TutorialFingerController>();
            gui.AddComponent<TutorialGUIController>();
        });
        Run(0.1f);
        // The GUI tutorial pauses the game and hides the pause button on start.
        Assert.True(AppModel.IsPaused);
        Assert.Null(Find("PauseButton"));
        Assert.True(Find("Tutor").activeSelf);
        Assert.True(Find("TutorialGUI").animation.isPlaying);
        var character = Find("Tutor").GetComponent<TutorialCharacterController>();
        // Moving plays the Walking clip, and Flip mirrors the child character to scale x -1.
        character.Moving();
        character.Flip();
        Assert.Equal("Walking", Find("Tutor").GetComponentInChildren<tk2dSpriteAnimator>().ClipName);
        Assert.Equal(-1, Find("Tutor").transform.Find("Character").localScale.x);
        var finger = Find("Finger").GetComponent<tk2dSprite>();
        // An alpha change to 0.995 causes no sprite rebuild in a frame, while a change to 0.5
        // causes exactly one.
        finger.color = new Color(1, 1, 1, 0.995f);
        EngineHost.Frame(Dt);
        Assert.Equal(0, finger.Builds);
        finger.color = new Color(1, 1, 1, 0.5f);
        EngineHost.Frame(Dt);
        Assert.Equal(1, finger.Builds);

        Run(1);
        // Closing unpauses the game and brings back the pause and SessionM buttons; 0.6 s later,
        // the GUI object is gone.
        Tap("CloseTutorialButton");
        Assert.False(AppModel.IsPaused);
        Assert.NotNull(Find("PauseButton"));
        Assert.NotNull(Find("SessionMBtn"));
        Run(0.6f);
        Assert.Null(Find("TutorialGUI"));
    }
}
