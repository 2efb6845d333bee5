/*
 * Tests for the chapter map scene. Progress is written to Db before LoadMap loads the map and runs
 * a tenth of a second. The map is then judged by its camera, level buttons, locks and the cactus
 * doors that need collected suns. Taps and touches go through the test host, so scene changes, the
 * saved zoom and the camera limits can be read back straight afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterMapTests : GameTest
{
    private static Camera LoadMap(int chapter = 1)
    {
        Application.LoadLevel(Scenes.ChapterMapScene(chapter));
        Run(0.1f);
        return Camera.main;
    }

    [Fact]
    public void The_map_centres_on_the_last_level_and_shows_stars_locks_and_sun_doors()
    {
        // Levels 1 and 5 give 3 + 27 = 30 stars, exactly the 30 that level 8's door shows as
        // needed, while level 12 asks for 45, so one door opens and the other stays shut.
        Db.UpdateLocationInfo(new LocationInfo(1, 1, 3, true));
        Db.UpdateLocationInfo(new LocationInfo(1, 5, 27, false));
        Db.UpdateLocationInfo(new LocationInfo(1, 8, 0, false));
        Db.UpdateChapterLastPlayedLevel(1, 5);
        Db.UpdateChapterGUIZoom(1, 12);
        var camera = LoadMap();

        Assert.Equal(12, camera.orthographicSize);
        var level5 = Find("Level5").transform.position;
        Assert.Equal(new Vector2(level5.x, level5.y), (Vector2)camera.transform.position);

        var stars = Find("Level1").transform.Find("StarsHolder");
        Assert.Equal(3, stars.childCount);
        Assert.True(stars.animation.isPlaying);

        Assert.False(Find("Level3").GetComponent<tk2dButton>().enabled);
        Assert.True(Find("Level3").transform.Find("Lock").gameObject.activeSelf);
        Assert.False(Find("Level5").transform.Find("Lock").gameObject.activeSelf);
        Tap("Level3");
        Assert.Equal("Chapter1Map", Application.loadedLevelName);

        var openedDoor = Find("Level8").GetComponentInChildren<CactusDoorController>();
        Assert.Equal("30/30", openedDoor.transform.Find("Bottom").GetComponentInChildren<tk2dTextMesh>().text);
        Run(5);
        Assert.False(openedDoor.transform.Find("Bottom").GetComponent<MeshRenderer>().enabled);
        Assert.True(Db.GetLocationInfo(1, 8).UnlockShowed);
        Assert.Contains(FlurryAgent.Instance.Events, e => e.Key == "Chapter1LevelUnlocked" && e.Value["level"] == "8");

        var closedDoor = Find("Level12").GetComponentInChildren<CactusDoorController>();
        Assert.Equal("30/45", closedDoor.transform.Find("Bottom").GetComponentInChildren<tk2dTextMesh>().text);
        Assert.True(closedDoor.transform.Find("Bottom").GetComponent<MeshRenderer>().enabled);

        // Once the opening has been recorded as shown, reloading does not repeat it: level 8 no
        // longer has a door.
        LoadMap();
        Assert.Null(Find("Level8").GetComponentInChildren<CactusDoorController>());
    }

    [Fact]
    public void Opening_a_level_saves_the_zoom_and_Back_returns_to_the_menu()
    {
        var camera = LoadMap();
        camera.orthographicSize = 9;
        Tap("Level1");
        Assert.Equal("chapter1_level1_0", Application.loadedLevelName);
        Assert.Equal(9, Db.GetChapterInfo(1).GUIZoom);

        LoadMap();
        Tap("Back");
        Assert.Equal(Scenes.MainMenuScene, Application.loadedLevelName);
    }

    [Fact]
    public void Dragging_and_pinching_keep_the_view_inside_the_map()
    {
        var camera = LoadMap();
        var start = new Vector2(500, 400);
        Touch(TouchPhase.Began, start);
        Touch(TouchPhase.Moved, start + new Vector2(-100, 0));
        // The expectation assumes a 1024 by 768 screen and a left map edge at -50. At size 10 the
        // half width is 10 × 1024 / 768 ≈ 13.33, and each pixel is 20 / 768 world units, so a 100
        // pixel drag adds ≈ 2.60, giving about -34.06.
        Assert.Equal(-50 + 10f * 1024 / 768 + 100 * 20f / 768, camera.transform.position.x, 3);

        // A huge drag is clamped so that the view's right and top edges stop at 50.
        Touch(TouchPhase.Moved, start + new Vector2(-100000, -100000));
        Assert.Equal(50 - 10f * 1024 / 768, camera.transform.position.x, 3);
        Assert.Equal(50 - 10, camera.transform.position.y, 3);
        Touch(TouchPhase.Ended, start);

        // Position minus delta gives both previous positions as 500, so the fingers spread from 0
        // to 800 pixels apart and the size is expected to stop at 8.
        EngineHost.SetTouches(EngineHost.Touch(0, TouchPhase.Moved, new Vector2(100, 400), new Vector2(-400, 0)),
                              EngineHost.Touch(1, TouchPhase.Moved, new Vector2(900, 400), new Vector2(400, 0)));
        EngineHost.Frame(Dt);
        Assert.Equal(8, camera.orthographicSize);
        // Here the previous positions are 100 and 900, so the fingers close from 800 to 10 pixels
        // apart and the size is expected to stop at 15.
        EngineHost.SetTouches(EngineHost.Touch(0, TouchPhase.Moved, new Vector2(500, 400), new Vector2(400, 0)),
                              EngineHost.Touch(1, TouchPhase.Moved, new Vector2(510, 400), new Vector2(-390, 0)));
        EngineHost.Frame(Dt);
        Assert.Equal(15, camera.orthographicSize);
    }
}
