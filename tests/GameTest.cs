using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine host, its own persistentDataPath, an empty event bus and a
/// closed save; the game's scenes are the example's.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float Dt = 1 / 60f;
    private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        EngineHost.PersistentDataPath = _dataPath;
        EventsBus.Clear();
        AppModel.ChapterId = 1;
        AppModel.LevelId = 1;
        AppModel.CurrentWayPoint = null;
        AppModel.IsPaused = false;
        GameScenes.Register();
    }

    public virtual void Dispose()
    {
        GameDbController.Instance.Close();
        EngineHost.Reset();
        EventsBus.Clear();
        Directory.Delete(_dataPath, true);
    }

    protected static GameDbController Db { get { return GameDbController.Instance; } }

    protected static void Run(float seconds) { EngineHost.Run(seconds, Dt); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static void Tap(string name) { Find(name).GetComponent<tk2dTapTarget>().Tap(); }

    /// <summary>
    /// Loads a level through the game's own loader, runs its first frame and lands the character.
    /// </summary>
    protected static CharacterController PlayLevel(int chapter, int level)
    {
        ScenesLoadingHelper.LoadLevel(chapter, level);
        return FirstFrame();
    }

    /// <summary>
    /// A loaded level's first frame, then its character's landing.
    /// </summary>
    protected static CharacterController FirstFrame()
    {
        EngineHost.Frame(Dt);
        GameScenes.LandCharacter();
        return UnityEngine.Object.FindObjectOfType<CharacterController>();
    }

    /// <summary>
    /// The level GUI's restart, then the new character's landing.
    /// </summary>
    protected static CharacterController Restart()
    {
        Find("GUI").SendMessage("OnRestartClick");
        return FirstFrame();
    }

    /// <summary>
    /// A scene of its own, built by the test and loaded.
    /// </summary>
    protected static void Scene(Action build)
    {
        EngineHost.AddScene("TestScene", build);
        Application.LoadLevel("TestScene");
    }

    protected static void Touch(TouchPhase phase, Vector2 position, Vector2 delta = new Vector2(), int finger = 0)
    {
        EngineHost.SetTouches(EngineHost.Touch(finger, phase, position, delta));
        EngineHost.Frame(Dt);
    }

    /// <summary>
    /// A horizontal swipe from the screen's centre, in pixels.
    /// </summary>
    protected static void Swipe(float dx)
    {
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Touch(TouchPhase.Began, start);
        Touch(TouchPhase.Moved, start + new Vector2(dx, 0), new Vector2(dx, 0));
        Touch(TouchPhase.Ended, start + new Vector2(dx, 0));
    }
}
