/*
 * Plays level 1-1 and gives the character trigger contacts with a star, a coin, a hand-made lemon
 * and a key. It then checks the level controller's sound, the counts in AppModel and the HUD
 * views.
 */
using UnityEngine;
using Xunit;

public class CollectingTests : GameTest
{
    [Fact]
    public void Stars_coins_and_keys_are_counted_and_shown_with_sounds()
    {
        var character = PlayLevel(1, 1).gameObject;
        var sound = Find("LevelController").GetComponent<AudioSource>();

        EngineHost.Trigger(character, Find("Star"));
        Assert.Equal("sun", sound.clip.name);
        EngineHost.Trigger(character, Find("Coin"));
        Assert.Equal("coin", sound.clip.name);
        // The lemon counts toward CollectedCoins along with the coin named Coin, which is expected
        // to count as the cherry. That makes the total 2 while each type counts 1.
        var lemon = GameScenes.Box(GameScenes.Make("Lemon"), 1, 1, true).gameObject;
        lemon.AddComponent<CoinController>().Type = CoinController.CoinType.Lemon;
        EngineHost.Trigger(character, lemon);
        EngineHost.Trigger(character, Find("Key"));
        Assert.Equal("key", sound.clip.name);
        Assert.True(sound.isPlaying);
        Run(0.1f);

        Assert.Equal(1, AppModel.LevelModel.CollectedStarsCount);
        Assert.Equal(2, AppModel.LevelModel.CollectedCoins);
        Assert.Equal(1, AppModel.LevelState.CherryCollected);
        Assert.Equal(1, AppModel.LevelState.LemonCollected);
        Assert.Equal(new[] { DoorKeyType.Blue }, AppModel.LevelModel.CollectedKeys);
        Assert.Null(Find("Star"));
        Assert.Null(Find("Coin"));

        Assert.True(Find("Sun1").activeSelf);
        Assert.True(Find("Sun1").animation.isPlaying);
        Assert.False(Find("SunsView").transform.Find("Sun2").gameObject.activeSelf);
        Assert.Equal("2", Find("CoinsView").GetComponentInChildren<tk2dTextMesh>().text);
        Assert.Equal("blue_door_key", Find("Key1").GetComponent<tk2dSprite>().SpriteName);
        Assert.False(Find("KeysView").transform.Find("Key2").gameObject.activeSelf);
    }
}
