/*
 * Builds every scene of the game in code and registers it with EngineHost under the name the game
 * loads it by. Each builder runs only when its scene is loaded, creating GameObjects named as the
 * game's code finds them, with components attached and their fields set. Make, Text, Button,
 * Animated and Box are the shared helpers every builder uses. All level scenes share one fixed
 * layout from Level. LandCharacter reports the first ground contact that physics would report for
 * a level's character.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's scene data, in code: every scene the game loads by name, built from the game's own
/// components with the object names, children and field values that the code looks up. No game rule
/// is written here.
/// </summary>
public static class GameScenes
{
    /// <summary>
    /// The index passed to EngineHost.SetLayer together with the name "TouchHandlers".
    /// </summary>
    public const int TouchHandlersLayer = 8;

    /// <summary>
    /// Registers every scene with the host, in build order, and the project's user layer.
    /// </summary>
    public static void Register()
    {
        EngineHost.SetLayer(TouchHandlersLayer, "TouchHandlers");
        EngineHost.AddScene(Scenes.MainMenuScene, MainMenu);
        // Chapters 1 and 2 are fixed here. Each chapter adds its map scene, then one scene per
        // entry that GameMapManager.GetChapterLevels returns for it.
        for (var chapter = 1; chapter <= 2; chapter++)
        {
            // The lambda below runs only when the scene loads, after the loop has ended. A C#
            // for-loop variable is one variable shared by every pass. Capturing chapter directly
            // would give each map builder the final value 3, so each pass copies it into its own
            // chapterId.
            var chapterId = chapter;
            EngineHost.AddScene(Scenes.ChapterMapScene(chapter), () => ChapterMap(chapterId));
            // Every level scene, whatever its SceneName, is built by the same Level method.
            foreach (var level in GameMapManager.GetChapterLevels(chapter))
                EngineHost.AddScene(level.SceneName, () => Level());
        }
    }

    /// <summary>
    /// The ground contact a level's character starts on, as the engine's physics would report it.
    /// </summary>
    public static void LandCharacter()
    {
        // In the menu and chapter-map scenes there is no object named "Character", so nothing is
        // reported there. In a level, the contact is with "Ground" and has an upward normal.
        var character = GameObject.Find("Character");
        if (character != null) EngineHost.Collide(character, GameObject.Find("Ground"), Vector3.up);
    }

    /// <summary>
    /// Creates an empty named object under parent, or at the root when parent is null. The position
    /// is set after the parent, so x, y and z are relative to that parent.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The text object sits at its parent's origin. The tk2dTextMesh component is returned so that
    /// callers can set its text or store it in a field.
    /// </summary>
    public static tk2dTextMesh Text(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Adds a sprite and a tk2dButton that holds target and message, then returns the button's
    /// object so callers can hang children such as an Icon on it. target may be null, as the
    /// chapter map's level buttons pass.
    /// </summary>
    public static GameObject Button(string name, Transform parent, GameObject target, string message, float x = 0, float y = 0)
    {
        var button = Make(name, parent, x, y);
        button.AddComponent<tk2dSprite>();
        var tap = button.AddComponent<tk2dButton>();
        tap.Target = target;
        tap.Message = message;
        return button;
    }

    /// <summary>
    /// The component gets a single clip with the given name and length in seconds.
    /// playAutomatically is off, so the clip waits until something plays it; ResultView is the one
    /// caller that turns it back on.
    /// </summary>
    public static Animation Animated(GameObject go, string clipName, float length)
    {
        var animation = go.AddComponent<Animation>();
        animation.clip = new AnimationClip(clipName, length);
        animation.playAutomatically = false;
        return animation;
    }

    /// <summary>
    /// The box depth is always 1. isTrigger false makes a solid body such as Ground or the
    /// character; true makes an overlap zone such as the pickups, door, saw and finish.
    /// </summary>
    public static BoxCollider Box(GameObject go, float width, float height, bool isTrigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        box.isTrigger = isTrigger;
        return box;
    }

    /// <summary>
    /// The camera is placed at z -10, in front of objects at z 0 and the background at z 10. Each
    /// scene builds one camera, and it carries that scene's AudioListener.
    /// </summary>
    private static Camera MakeCamera(string name, float orthographicSize)
    {
        var camera = Make(name, null, 0, 0, -10).AddComponent<Camera>();
        camera.orthographicSize = orthographicSize;
        camera.gameObject.AddComponent<AudioListener>();
        return camera;
    }

    /// <summary>
    /// Builds the main menu: the chapter entries, the sound, more-games and SessionM buttons, the
    /// coin and sun totals, and the platform service objects.
    /// </summary>
    private static void MainMenu()
    {
        Make("SceneController").AddComponent<SceneController>();
        MakeCamera("Main Camera", 5);

        var gui = Make("GUI");
        gui.AddComponent<MainMenuSceneGUIController>();
        var sound = Button("SoundButton", gui.transform, gui, "OnSoundClick", 8, -4);
        Make("Icon", sound.transform).AddComponent<tk2dSprite>();
        Button("MoreGames", gui.transform, gui, "OnMoreGamesClick", -8, -4);

        // Chapter 1 sits at x -3 and chapter 2 at x 3. Each carries a tk2dUIItem whose Target is
        // the GUI object and whose Message names its chapter.
        var chapter1 = Make("Chapter1", gui.transform, -3);
        chapter1.AddComponent<tk2dSprite>();
        var chapter1Item = chapter1.AddComponent<tk2dUIItem>();
        chapter1Item.Target = gui;
        chapter1Item.Message = "OnChapter1Click";

        var chapter2 = Make("Chapter2", gui.transform, 3);
        var chapter2Item = chapter2.AddComponent<tk2dUIItem>();
        chapter2Item.Target = gui;
        chapter2Item.Message = "OnChapter2Click";
        // Adds the one-second "Chapter2Unlock" clip; it does not start by itself.
        Animated(chapter2, "Chapter2Unlock", 1);
        var chapter2Button = chapter2.AddComponent<Chapter2Button>();
        // Chapter 2's sprite is added here through the Chapter2Button field, rather than beside
        // the tk2dUIItem as chapter 1's is. Its Play sprite, Lock object with LockText, and locked
        // sprite name are wired up next.
        chapter2Button.ChapterSprite = chapter2.AddComponent<tk2dSprite>();
        chapter2Button.PlaySprite = Make("Play", chapter2.transform).AddComponent<tk2dSprite>();
        chapter2Button.LockObject = Make("Lock", chapter2.transform);
        Text("LockText", chapter2Button.LockObject.transform);
        chapter2Button.LockTexture = "chapter2_locked";

        var sessionM = Make("SessionMBtn", gui.transform, 8, 4);
        Text("AchievementsCount", sessionM.transform);
        sessionM.AddComponent<SessionMBtnController>();
        var sessionMTap = sessionM.AddComponent<tk2dButton>();
        sessionMTap.Message = "OnSessionMBtnClicked";

        // Each total view keeps a reference to its own "Count" text child.
        var totalCoins = Make("TotalCoins", gui.transform, -8, 4).AddComponent<TotalCoinsViewer>();
        totalCoins.CountText = Text("Count", totalCoins.transform);
        var totalSuns = Make("TotalSuns", gui.transform, -4, 4).AddComponent<TotalSunsView>();
        totalSuns.CountText = Text("Count", totalSuns.transform);

        Make("AndroidInput").AddComponent<GameAndroidInputController>();
        Make("FBInit").AddComponent<FBInit>();
        // The Flurry keys are set on Statistic as literal strings.
        var statistic = Make("Statistic").AddComponent<Statistic>();
        statistic.AndroidFlurryKey = "ANDROID_FLURRY_KEY";
        statistic.IosFlurryKey = "IOS_FLURRY_KEY";
    }

    /// <summary>
    /// Builds one chapter's map. The orthographic size of 10 is twice the menu's 5. The same camera
    /// is handed to the touch controller and to ChapterMapSceneController, which also receives the
    /// chapter index.
    /// </summary>
    private static void ChapterMap(int chapter)
    {
        Make("SceneController").AddComponent<SceneController>();
        var camera = MakeCamera("Main Camera", 10);
        camera.gameObject.AddComponent<GUICameraTouchHandler>();
        camera.gameObject.AddComponent<GUISceneTouchController>().ViewCamera = camera;

        var sceneController = Make("ChapterMap").AddComponent<ChapterMapSceneController>();
        sceneController.ViewCamera = camera;
        sceneController.ChapterIndex = chapter;

        var gui = Make("GUI");
        gui.AddComponent<ChapterMapGUIController>();
        Button("Back", gui.transform, gui, "OnBackClick", -12, 8);

        var builder = Make("MapBuilder").AddComponent<ChapterMapBuilder>();
        builder.LockedLevelFont = new tk2dFont { data = new tk2dFontData() };
        // The sun and sun-door objects are built once and deactivated, so they stay out of view.
        // ChapterMapBuilder keeps them as its prefabs.
        builder.SunPrefab = Make("Sun");
        builder.SunPrefab.AddComponent<tk2dSprite>();
        builder.SunPrefab.SetActive(false);
        builder.SunDoorPrefab = SunDoor();
        builder.SunDoorPrefab.SetActive(false);

        // One button per level, named "Level1" to "LevelN", with Message "LoadLevel" and no
        // Target. Each button gets a number label, a lock sprite, a half-second StarsAppear holder
        // and a DoorHolder.
        var levels = GameMapManager.GetChapterLevels(chapter);
        for (var i = 1; i <= levels.Length; i++)
        {
            // For example, i = 1 gives x -38, y 3; i = 2 gives x -34, y 0; i = 3 gives x -30, y 3.
            // The buttons step 4 units right and alternate between two heights.
            var level = Button("Level" + i, builder.transform, null, "LoadLevel", -42 + 4 * i, 3 * (i % 2));
            level.AddComponent<ChapterMapLevelButtonController>();
            Text("LevelText", level.transform).text = i.ToString();
            Make("Lock", level.transform).AddComponent<tk2dSprite>();
            Animated(Make("StarsHolder", level.transform), "StarsAppear", 0.5f);
            Make("DoorHolder", level.transform);
        }
    }

    /// <summary>
    /// The cactus door: three parts that slide down onto the holder, with blinking eyes.
    /// </summary>
    public static GameObject SunDoor()
    {
        // The parts stack upward from the door's origin: Holder at y -1, Bottom at 0 carrying the
        // SunsText label, Mid at 1, and Top and Eyes at 2. The door is returned active; ChapterMap
        // deactivates it.
        var door = Make("SunDoor");
        door.AddComponent<CactusDoorController>();
        var bottom = Make("Bottom", door.transform, 0, 0);
        bottom.AddComponent<tk2dSprite>();
        bottom.AddComponent<MeshRenderer>();
        Text("SunsText", bottom.transform);
        Make("Mid", door.transform, 0, 1).AddComponent<tk2dSprite>();
        Make("Top", door.transform, 0, 2).AddComponent<tk2dSprite>();
        Make("Holder", door.transform, 0, -1).AddComponent<tk2dSprite>();
        var eyes = Make("Eyes", door.transform, 0, 2);
        Make("leftEye", eyes.transform).AddComponent<tk2dSprite>();
        Make("rightEye", eyes.transform).AddComponent<tk2dSprite>();
        eyes.AddComponent<CactusDoorEyesController>();
        return door;
    }

    /// <summary>
    /// Builds the one level layout: a character, a follow camera, the level controller with its
    /// sounds, a background, and a row of objects along x. WayPoint is at 0, Star 5, Coin 8, Key
    /// 10, KeyDoor 12, Saw 15 and FinishPoint 20. The level's GUI and HUD are built at the end.
    /// </summary>
    public static void Level()
    {
        Make("SceneController").AddComponent<SceneController>();

        // Standing on the ground: the character's 1 by 2 box centred at y 1 spans y 0 to 2. Ground
        // at y -0.5 with height 1 spans -1 to 0, so the two boxes meet at y 0.
        var character = Make("Character", null, 0, 1);
        var characterController = character.AddComponent<CharacterController>();
        characterController.MovingClip = new AudioClip("moving", 1);
        characterController.LandingClip = new AudioClip("landing", 0.5f);
        characterController.FallingClip = new AudioClip("falling", 1);
        character.AddComponent<Rigidbody>();
        Box(character, 1, 2, false);
        character.AddComponent<AudioSource>();
        character.AddComponent<tk2dSprite>().Size = new Vector3(1, 2, 1);
        var animator = character.AddComponent<tk2dSpriteAnimator>();
        // The animator's clips are named after CharacterController's clip-name constants. Only
        // StartFalling is given a duration, 0.3.
        animator.Clips = new List<tk2dSpriteAnimationClip>
        {
            new tk2dSpriteAnimationClip { name = CharacterController.IdleClipName },
            new tk2dSpriteAnimationClip { name = CharacterController.WalkingClipName },
            new tk2dSpriteAnimationClip { name = CharacterController.FallingClipName },
            new tk2dSpriteAnimationClip { name = CharacterController.StartFallingClipName, Duration = 0.3f }
        };

        // The camera follows the character and gets an orthographic size of 7 and WorldUnderTarget
        // 3. The character's touch controller receives the same camera.
        var camera = MakeCamera("Main Camera", 7);
        var follow = camera.gameObject.AddComponent<AdvancedSmoothFollow2DCamera>();
        follow.Target = character.transform;
        camera.gameObject.AddComponent<ScenesCamerasSetup>().WorldUnderTarget = 3;
        camera.gameObject.AddComponent<GameCameraController>();
        camera.gameObject.AddComponent<CameraTouchHandler>();
        camera.gameObject.AddComponent<DpiOrtoCamera>();
        character.AddComponent<CharacterTouchController>().ViewCamera = camera;

        var level = Make("LevelController");
        level.AddComponent<LevelController>();
        level.AddComponent<SceneTouchController>().ViewCamera = camera;
        level.AddComponent<AchievemntsService>();
        level.AddComponent<AudioSource>();
        var sounds = level.AddComponent<LevelSoundsCountroller>();
        sounds.SunGained = new AudioClip("sun", 0.5f);
        sounds.KeyGained = new AudioClip("key", 0.5f);
        sounds.CoinGained = new AudioClip("coin", 0.5f);
        sounds.CharacterDiedInWater = new AudioClip("water", 0.5f);
        sounds.CharacterDiedInSaw = new AudioClip("saw", 0.5f);

        // The background sits at z 10, behind the gameplay objects at z 0. Its
        // ChapterSpriteChanger holds one sprite name per chapter.
        var background = Make("Background", null, 0, 0, 10);
        background.AddComponent<tk2dSprite>();
        var backgroundChanger = background.AddComponent<ChapterSpriteChanger>();
        backgroundChanger.Chapter1SpriteName = "background_chapter1";
        backgroundChanger.Chapter2SpriteName = "background_chapter2";

        Box(Make("Ground", null, 0, -0.5f), 100, 1, false);
        Box(Make("WayPoint", null, 0, 1), 1, 2, true).gameObject.AddComponent<WayPointController>();
        Box(Make("Star", null, 5, 1), 1, 1, true).gameObject.AddComponent<StarController>();
        // The key and the KeyDoor both use DoorKeyType.Blue, so the key placed in this layout
        // matches the door.
        Box(Make("Coin", null, 8, 1), 1, 1, true).gameObject.AddComponent<CoinController>().Type = CoinController.CoinType.Cherry;
        Box(Make("Key", null, 10, 1), 1, 1, true).gameObject.AddComponent<DoorKeyController>().KeyType = DoorKeyType.Blue;
        var door = Box(Make("KeyDoor", null, 12, 1), 1, 2, true).gameObject;
        door.AddComponent<DoorController>().KeyType = DoorKeyType.Blue;
        Make("Door", door.transform).AddComponent<tk2dSprite>();
        Box(Make("Saw", null, 15, 1), 1, 1, true).gameObject.AddComponent<SawController>();
        var finish = Box(Make("FinishPoint", null, 20, 1), 1, 2, true).gameObject;
        finish.AddComponent<FinishPointController>();
        var finishPart = Make("Rays", finish.transform);
        finishPart.AddComponent<tk2dSprite>();
        // The finish point's "Rays" child gets a rotation rate of 1 per second.
        finishPart.AddComponent<FinishPointPartController>().RotationPerSecond = 1;

        LevelGui();
        Hud();
    }

    /// <summary>
    /// Builds the in-level GUI. The pause and view buttons are always present. PauseView holds
    /// sound, home, restart and resume buttons; ResumeButton sends the same "OnPauseClick" as
    /// PauseButton. ResultView holds the results and starts inactive.
    /// </summary>
    private static void LevelGui()
    {
        var gui = Make("GUI");
        gui.AddComponent<LevelGUIController>();
        Button("PauseButton", gui.transform, gui, "OnPauseClick", 12, 8);
        var view = Button("ViewButton", gui.transform, gui, "OnViewClick", 10, 8);
        Make("Icon", view.transform).AddComponent<tk2dSprite>();

        var pauseView = Make("PauseView", gui.transform);
        var sound = Button("SoundButton", pauseView.transform, gui, "OnSoundClick", 0, 2);
        Make("Icon", sound.transform).AddComponent<tk2dSprite>();
        Button("HomeButton", pauseView.transform, gui, "OnHomeClick", -2);
        Button("RestartButton", pauseView.transform, gui, "OnRestartClick", 2);
        Button("ResumeButton", pauseView.transform, gui, "OnPauseClick", 0, -2);

        var resultView = Make("ResultView", gui.transform);
        resultView.AddComponent<AudioSource>().clip = new AudioClip("result", 1);
        // The 0.5-second ResultAppear clip plays by itself, unlike every other clip built here,
        // along with the "result" sound on ResultView's AudioSource.
        Animated(resultView, "ResultAppear", 0.5f).playAutomatically = true;
        var result = resultView.AddComponent<ResultViewController>();
        result.CollectedSuns = new GameObject[3];
        // The three collected suns land at x -2, 0 and 2 at y 2. The two bonus suns below land at
        // x -1 and 1 at y 0.
        for (var i = 0; i < 3; i++) result.CollectedSuns[i] = Make("CollectedSun" + (i + 1), resultView.transform, 2 * i - 2, 2);
        result.BonusSuns = new GameObject[2];
        for (var i = 0; i < 2; i++) result.BonusSuns[i] = Make("BonusSun" + (i + 1), resultView.transform, 2 * i - 1, 0);
        result.CollectedFruits = Text("CollectedFruits", resultView.transform);
        result.FbView = Button("FbView", resultView.transform, gui, "OnFBClick");
        // The Facebook view starts hidden inside the result view.
        result.FbView.SetActive(false);
        Button("NextButton", resultView.transform, gui, "OnNextClick", 2, -3);
        Button("ResultHomeButton", resultView.transform, gui, "OnHomeClick", -2, -3);
        Button("ResultRestartButton", resultView.transform, gui, "OnRestartClick", 0, -3);
        resultView.SetActive(false);
    }

    /// <summary>
    /// Builds the HUD. Three suns play "SunGained" and the perfect-game and good-game suns play
    /// "SunLost", each 0.3 seconds long. There is also a coin count and three key slots.
    /// </summary>
    private static void Hud()
    {
        var suns = Make("SunsView").AddComponent<SunsViewGUIController>();
        suns.Sun1 = Animated(Make("Sun1", suns.transform), "SunGained", 0.3f).gameObject;
        suns.Sun2 = Animated(Make("Sun2", suns.transform), "SunGained", 0.3f).gameObject;
        suns.Sun3 = Animated(Make("Sun3", suns.transform), "SunGained", 0.3f).gameObject;
        suns.PerfectGameSun = Animated(Make("PerfectGameSun", suns.transform), "SunLost", 0.3f).gameObject;
        suns.GoodGameSun = Animated(Make("GoodGameSun", suns.transform), "SunLost", 0.3f).gameObject;

        var coins = Make("CoinsView").AddComponent<CoinsViewGUIController>();
        coins.Count = Text("Count", coins.transform);

        var keys = Make("KeysView").AddComponent<KeysViewController>();
        keys.Keys = new tk2dSprite[3];
        for (var i = 0; i < 3; i++)
        {
            keys.Keys[i] = Make("Key" + (i + 1), keys.transform).AddComponent<tk2dSprite>();
            // All three key sprites start inactive.
            keys.Keys[i].gameObject.SetActive(false);
        }
    }
}
