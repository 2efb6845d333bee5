/*
 * Runs the game headless in place of the engine loop. Main registers the scenes, loads the main
 * menu, runs one second of frames, and prints the state. Each input line is turned by Act into
 * taps, synthetic touches, trigger contacts, a back key or waiting, and is followed by frames and
 * a printout. Every frame goes through Frame, which also lands the first "Character" found after
 * each scene change.
 */
using System;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It loads MainMenuScene and then reads the player's actions
/// from standard input, one a line; after each it runs frames and prints the scene and the save.
/// </summary>
public static class Program
{
    /// <summary>
    /// At 60 frames per simulated second.
    /// </summary>
    private const float FrameTime = 1 / 60f;
    /// <summary>
    /// The Character last reported as landed, so each new one is landed exactly once.
    /// </summary>
    private static GameObject _landedCharacter;

    public static void Main()
    {
        GameScenes.Register();
        Application.LoadLevel(Scenes.MainMenuScene);
        Run(1);
        PrintState();

        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits into at most two parts: "tap Level1" gives ["tap", "Level1"], and "wait 2.5"
            // gives ["wait", "2.5"].
            var words = line.Trim().Split(' ', 2);
            // Blank lines are skipped without printing the state.
            if (words[0].Length == 0) continue;
            // Unknown actions print a message and skip the state printout.
            if (!Act(words[0], words.Length > 1 ? words[1] : ""))
            {
                Console.WriteLine("unknown action: " + line);
                continue;
            }
            PrintState();
        }
        if (EngineHost.QuitRequested) Console.WriteLine("the game quit");
    }

    /// <summary>
    /// Returns false only for an unrecognised action. Each known action runs one second of frames
    /// afterwards; "wait" runs for its argument instead.
    /// </summary>
    private static bool Act(string action, string argument)
    {
        switch (action)
        {
            case "tap":
                var target = GameObject.Find(argument);
                var tap = target == null ? null : target.GetComponent<tk2dTapTarget>();
                if (tap == null) Console.WriteLine("nothing to tap named " + argument);
                else tap.Tap();
                Run(1);
                return true;
            case "swipe":
                // Any argument other than "left" swipes right.
                var direction = argument == "left" ? -1 : 1;
                var start = new Vector2(Screen.width / 2f, Screen.height / 3f);
                Touches(EngineHost.Touch(0, TouchPhase.Began, start));
                // Five moves of 40 pixels each, every one reporting a 40-pixel delta, reach the
                // 200-pixel end point. Each touch gets a frame of its own.
                for (var step = 1; step <= 5; step++)
                    Touches(EngineHost.Touch(0, TouchPhase.Moved, start + new Vector2(direction * 40 * step, 0), new Vector2(direction * 40, 0)));
                Touches(EngineHost.Touch(0, TouchPhase.Ended, start + new Vector2(direction * 200, 0)));
                Run(1);
                return true;
            case "touch":
                var point = new Vector2(Screen.width / 2f, Screen.height / 3f);
                Touches(EngineHost.Touch(0, TouchPhase.Began, point));
                Touches(EngineHost.Touch(0, TouchPhase.Ended, point));
                Run(1);
                return true;
            case "reach":
                var character = GameObject.Find("Character");
                var reached = GameObject.Find(argument);
                if (character == null || reached == null) Console.WriteLine("nothing to reach named " + argument);
                else EngineHost.Trigger(character, reached);
                Run(1);
                return true;
            case "back":
                EngineHost.PressKeys(KeyCode.Escape);
                Run(1);
                return true;
            case "wait":
                // Invariant culture makes "0.5" parse the same on every locale.
                Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                return true;
        }
        return false;
    }

    private static void Touches(Touch touch)
    {
        EngineHost.SetTouches(touch);
        Frame();
    }

    private static void Run(float seconds)
    {
        // Frames keep running while elapsed stays below seconds less 1e-4. The margin stops float
        // rounding in the summed 1/60 steps from adding an extra frame, so one second gives 60
        // frames. The loop ends early once a quit is requested.
        for (var elapsed = 0f; elapsed < seconds - 1e-4f && !EngineHost.QuitRequested; elapsed += FrameTime) Frame();
    }

    /// <summary>
    /// A frame; a level's new character then lands on its ground, as physics would report.
    /// </summary>
    private static void Frame()
    {
        EngineHost.Frame(FrameTime);
        var character = GameObject.Find("Character");
        // A new scene brings a new Character object, which fails this reference check once and
        // gets landed. Scenes without a character store null.
        if (character == _landedCharacter) return;
        _landedCharacter = character;
        GameScenes.LandCharacter();
    }

    private static void PrintState()
    {
        var db = GameDbController.Instance;
        Console.WriteLine("[{0}] money {1}, suns: chapter 1 {2}, chapter 2 {3}",
                          Application.loadedLevelName, db.GetMoney(), db.GetChapterSunsCount(1), db.GetChapterSunsCount(2));
    }
}
