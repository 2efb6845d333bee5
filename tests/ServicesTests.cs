/*
 * Checks the outside services through their test doubles: counters sent to SessionM from a level,
 * Flurry sessions and error reports, Chartboost caching and requests, and the Facebook start.
 * ResetSingleton clears a private static field by reflection, so the service under test
 * initializes again.
 */
using System.Reflection;
using Chartboost;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
    private static void ResetSingleton<T>(string field, object value)
    {
        typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    [Fact]
    public void Every_five_seconds_the_level_counters_are_reported_as_increases()
    {
        var character = PlayLevel(1, 1).gameObject;
        var actions = SessionM.GetInstance().Actions;
        // Starting the level reports game_started once.
        Assert.Equal(1, actions["game_started"]);
        EngineHost.Trigger(character, Find("Star"));
        EngineHost.Trigger(character, Find("Coin"));
        // Counters go out at the 5 second tick: nothing has been sent at 4.5 s, and one sun plus
        // one cherry from the coin have been sent at 5.1 s.
        Run(4.5f);
        Assert.False(actions.ContainsKey("sun_collected"));
        Run(0.6f);
        Assert.Equal(1, actions["sun_collected"]);
        Assert.Equal(1, actions["cherry_collected"]);

        EngineHost.Trigger(character, Find("Saw"));
        EngineHost.Trigger(character, Find("Saw"));
        // Two deaths are reported as 2, and the unchanged sun count adds nothing.
        Run(5);
        Assert.Equal(2, actions["character_died"]);
        Assert.Equal(1, actions["sun_collected"]);

        // Reports are increases over the last value seen. Dropping the count to 1 adds nothing,
        // and raising it to 2 adds 1, for a total of 3.
        AppModel.LevelState.CharacterDied = 1;
        Run(5);
        Assert.Equal(2, actions["character_died"]);
        AppModel.LevelState.CharacterDied = 2;
        Run(5);
        Assert.Equal(3, actions["character_died"]);

        EngineHost.Trigger(character, Find("Saw"));
        Run(1);
        // Leaving the level sends the death taken one second after the last tick, bringing the
        // total to 4.
        Application.LoadLevel(Scenes.MainMenuScene);
        Assert.Equal(4, actions["character_died"]);
    }

    [Fact]
    public void One_analytics_session_is_ended_and_restarted_on_pause_and_ten_errors_are_reported_after_a_menu_revisit()
    {
        ResetSingleton<Statistic>("_isInited", false);
        Application.LoadLevel(Scenes.MainMenuScene);
        Run(0.1f);
        var flurry = FlurryAgent.Instance;
        Assert.True(flurry.SessionActive);
        Assert.Equal("ANDROID_FLURRY_KEY", flurry.ApiKey);

        // Pausing ends the session and resuming starts another, so the menu revisit leaves the
        // started count at 2.
        EngineHost.SetApplicationPaused(true);
        Assert.False(flurry.SessionActive);
        EngineHost.SetApplicationPaused(false);
        Assert.True(flurry.SessionActive);

        Application.LoadLevel(Scenes.MainMenuScene);
        Run(0.1f);
        Assert.Equal(2, flurry.SessionsStarted);
        Assert.True(flurry.SessionActive);

        // Of twelve logged errors only ten are sent, and the warning is not sent; the tenth is
        // named Error_10.
        for (var i = 0; i < 12; i++) Debug.LogError("failure " + i);
        Debug.LogWarning("not an error");
        Assert.Equal(10, flurry.Errors.Count);
        Assert.Equal("Error_10", flurry.Errors[9]);
    }

    [Fact]
    public void Interstitial_and_more_games_caching_follow_the_ad_service_and_the_social_plugin_starts()
    {
        ResetSingleton<ChartBoostController>("instance", null);
        var ads = ChartBoostController.Instance;
        Assert.True(CBBinding.Initialized);
        Assert.True(ads.IsCachedMoreApps());
        // Showing more apps uses up the cache until the cache event restores it.
        ads.CacheAndShowMoreApps();
        Assert.False(ads.IsCachedMoreApps());
        CBManager.RaiseCacheMoreApps();
        Assert.True(ads.IsCachedMoreApps());

        Assert.False(ads.isCachedInterstitial("Level"));
        // An uncached interstitial is cached and shown in one call. Once the cache event arrives,
        // a second call adds only the show, for five requests in all.
        ads.CacheAndShowInterstitial("Level");
        Assert.Equal(new[] { "cacheMoreApps", "showMoreApps", "cacheInterstitial Level", "showInterstitial Level" }, CBBinding.Requests);
        CBManager.RaiseCacheInterstitial("Level");
        Assert.True(ads.isCachedInterstitial("Level"));
        ads.CacheAndShowInterstitial("Level");
        Assert.Equal("showInterstitial Level", CBBinding.Requests[CBBinding.Requests.Count - 1]);
        Assert.Equal(5, CBBinding.Requests.Count);

        Application.LoadLevel(Scenes.MainMenuScene);
        Run(0.1f);
        Assert.True(FacebookAndroid.Initialized);
    }
}
