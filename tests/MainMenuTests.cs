/*
 * Loads the main menu against a prepared save and checks its counters, the sound toggle, the ad
 * and SessionM buttons, and the chapter buttons, including the chapter 2 lock.
 */
using Chartboost;
using UnityEngine;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Loads the menu scene and runs 0.1 seconds of frames, so its startup code has run before
    /// anything is looked up.
    /// </summary>
    private static void LoadMenu()
    {
        Application.LoadLevel(Scenes.MainMenuScene);
        Run(0.1f);
    }

    [Fact]
    public void The_menu_shows_totals_toggles_sound_and_opens_chapter_1()
    {
        Db.UpdateMoney(42);
        Db.UpdateLocationInfo(new LocationInfo(1, 2, 3, false));
        Db.UpdateLocationInfo(new LocationInfo(2, 1, 2, false));
        SessionM.GetInstance().UnclaimedAchievementCount = 4;
        LoadMenu();

        Assert.Equal("42", Find("TotalCoins").GetComponentInChildren<tk2dTextMesh>().text);
        // Suns are summed across chapters: 3 + 2 = 5.
        Assert.Equal("5", Find("TotalSuns").GetComponentInChildren<tk2dTextMesh>().text);
        Assert.Equal("4", Find("AchievementsCount").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("button_green", Find("SoundButton").GetComponent<tk2dSprite>().SpriteName);

        Tap("SoundButton");
        Assert.True(AudioListener.pause);
        Assert.False(Db.GetPlayerInfo().SoundIsEnabled);
        Assert.Equal("p_sound_disabled", Find("Icon").GetComponent<tk2dSprite>().SpriteName);

        Tap("MoreGames");
        Assert.Contains("showMoreApps", CBBinding.Requests);
        Tap("SessionMBtn");
        Assert.Equal(1, SessionMManager.ActivitiesPresented);

        Tap("Chapter1");
        Assert.Equal("Chapter1Map", Application.loadedLevelName);
        // Sound stays paused across the scene change.
        Assert.True(AudioListener.pause);
    }

    [Fact]
    public void Chapter_2_is_locked_under_500_coins_and_its_unlock_shows_once()
    {
        LoadMenu();
        // With 0 coins, chapter 2 shows the 500 lock, and tapping it keeps the menu loaded.
        Assert.Equal("500", Find("LockText").GetComponent<tk2dTextMesh>().text);
        Assert.Equal("chapter2_locked", Find("Chapter2").GetComponent<tk2dSprite>().SpriteName);
        Tap("Chapter2");
        Assert.Equal(Scenes.MainMenuScene, Application.loadedLevelName);

        // At 500 coins, the first load plays the unlock animation with the lock shown. The next
        // load drops the lock and the animation does not play again, and the button then opens the
        // chapter 2 map.
        Db.UpdateMoney(500);
        LoadMenu();
        Assert.True(Find("Chapter2").GetComponent<Animation>().isPlaying);
        Assert.True(Find("Lock").activeSelf);

        LoadMenu();
        Assert.Null(Find("Lock"));
        Assert.False(Find("Chapter2").GetComponent<Animation>().isPlaying);
        Tap("Chapter2");
        Assert.Equal("Chapter2Map", Application.loadedLevelName);
    }
}
