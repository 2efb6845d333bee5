/*
 * Plays level 1-1 to its finish point and checks the results: saved suns and money, the unlocked
 * next level, the logged analytics and reward actions, and the result view. It also covers the
 * share button, which posts once, saves a bonus sun and records today as the last ask date. A
 * stored ask date from the same day hides the button, and a failed post leaves the saved sun count
 * as it was.
 */
using System;
using UnityEngine;
using Xunit;

public class FinishTests : GameTest
{
    /// <summary>
    /// Reaching the finish point is not enough on its own; the one-second run lets the level end
    /// and the result view appear before any assert.
    /// </summary>
    private static void Finish(CharacterController character)
    {
        EngineHost.Trigger(character.gameObject, Find("FinishPoint"));
        Run(1);
    }

    [Fact]
    public void The_finish_saves_unlocks_logs_and_offers_a_share_that_saves_a_bonus_sun()
    {
        var character = PlayLevel(1, 1);
        EngineHost.Trigger(character.gameObject, Find("Star"));
        EngineHost.Trigger(character.gameObject, Find("Coin"));
        AppModel.LevelModel.PlayerFails = 2;
        // A star and a coin are collected, and the fail count is set to 2 before finishing.
        Finish(character);

        Assert.Null(Find("Character"));
        // With one star and two fails, two suns are saved for level 1-1, and the one coin adds 1
        // to the saved money.
        Assert.Equal(2, Db.GetLocationInfo(1, 1).SunsCount);
        Assert.Equal(1, Db.GetMoney());
        Assert.True(GameMapManager.LevelIsAvailable(1, 2));
        var finished = FlurryAgent.Instance.Events.Find(e => e.Key == "Chapter1LevelFinished").Value;
        Assert.Equal("2", finished["starsCount"]);
        Assert.Equal("2", finished["failsCount"]);
        Assert.Equal(1, SessionM.GetInstance().Actions["level_finished"]);
        Assert.Equal(1, SessionM.GetInstance().Actions["level_suns_2"]);

        Assert.Null(Find("PauseButton"));
        Assert.True(Find("CollectedSun1").activeSelf);
        Assert.False(Find("ResultView").transform.Find("CollectedSun2").gameObject.activeSelf);
        Assert.True(Find("BonusSun1").activeSelf);
        Assert.False(Find("ResultView").transform.Find("BonusSun2").gameObject.activeSelf);
        Assert.Equal("1 x", Find("CollectedFruits").GetComponent<tk2dTextMesh>().text);
        // The share button sits exactly where the second bonus sun would be shown.
        Assert.Equal(Find("ResultView").transform.Find("BonusSun2").localPosition, Find("FbView").transform.localPosition);

        Tap("FbView");
        Assert.Equal("I finished 1 level in Foxy Quest. Join and get mPOINTS! Play with me in cool game!", Facebook.instance.Posts[0]);
        // A successful post saves a third sun, shows the second bonus sun and removes the share
        // button.
        Assert.Equal(3, Db.GetLocationInfo(1, 1).SunsCount);
        Assert.True(Find("BonusSun2").activeSelf);
        Assert.Null(Find("FbView"));
        Assert.Contains(FlurryAgent.Instance.Events, e => e.Key == "SunAsked" && e.Value["chapter"] == "1");
        // The stored last ask date is today's date; the second test relies on this to hide the
        // button on the same day.
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString(IntegrationSettings.LastAskDateKey)).Date);
        EngineHost.Language = SystemLanguage.Russian;
        // With the language set to Russian, the post text omits the sentence about points.
        Assert.Equal("I finished 23 level in Foxy Quest. Play with me in cool game!", IntegrationSettings.PostMessage(23));
    }

    [Fact]
    public void The_share_is_offered_once_a_day_and_a_failed_post_gives_nothing()
    {
        // An ask date of today stops the share button from appearing at the finish.
        PlayerPrefs.SetString(IntegrationSettings.LastAskDateKey, DateTime.Now.ToString());
        var character = PlayLevel(1, 1);
        AppModel.LevelModel.PlayerFails = 2;
        Finish(character);
        Assert.Null(Find("FbView"));

        // A date from yesterday allows the offer again after the restart.
        PlayerPrefs.SetString(IntegrationSettings.LastAskDateKey, DateTime.Now.AddDays(-1).ToString());
        character = Restart();
        AppModel.LevelModel.PlayerFails = 2;
        Finish(character);
        Assert.NotNull(Find("FbView"));
        Facebook.instance.NextResponse = "OAuthException: error";
        Tap("FbView");
        // A post answered with an OAuth error adds no bonus sun; the count stays at the single sun
        // earned.
        Assert.Equal(1, Db.GetLocationInfo(1, 1).SunsCount);
        // The restart logged exactly one level-restarted event for chapter 1.
        Assert.Single(FlurryAgent.Instance.Events.FindAll(e => e.Key == "Chapter1LevelRestarted"));
    }
}
