/*
 * Exercises level availability, unlocking, and which scene loads for a level and for next level,
 * reading the results from the save and the loaded scene name.
 */
using UnityEngine;
using Xunit;

public class LevelMapTests : GameTest
{
    [Fact]
    public void Finishing_unlocks_the_next_levels_and_loading_records_the_last_played()
    {
        Assert.True(GameMapManager.LevelIsAvailable(1, 1));
        Assert.False(GameMapManager.LevelIsAvailable(1, 2));

        GameMapManager.UnlockNextLevelsOnFinish(1, 1);
        Assert.True(GameMapManager.LevelIsAvailable(1, 2));

        ScenesLoadingHelper.LoadLevel(1, 2);
        // Level 2 of chapter 1 is played in the chapter1_level1 scene, while the model and the
        // chapter record both take the level id 2.
        Assert.Equal("chapter1_level1", Application.loadedLevelName);
        Assert.Equal(2, AppModel.LevelId);
        Assert.Equal(2, Db.GetChapterInfo(1).LastPlayedLevelId);
    }

    [Fact]
    public void A_gated_level_needs_its_unlock_and_the_chapter_suns()
    {
        // Level 8 has a location record, yet 29 suns in the chapter are not enough. One more sun
        // on level 2 makes 30 and opens it, while level 9, which has no record, stays closed.
        Db.UpdateLocationInfo(new LocationInfo(1, 8, 0, false));
        Db.UpdateLocationInfo(new LocationInfo(1, 1, 29, true));
        Assert.False(GameMapManager.LevelIsAvailable(1, 8));

        Db.UpdateLocationInfo(new LocationInfo(1, 2, 1, false));
        Assert.True(GameMapManager.LevelIsAvailable(1, 8));
        Assert.False(GameMapManager.LevelIsAvailable(1, 9));
    }

    [Fact]
    public void Next_level_goes_to_the_level_the_map_or_the_menu()
    {
        AppModel.ChapterId = 2;
        AppModel.LevelId = 1;
        // Level 2 of chapter 2 has no record yet, so next goes to the map. Once it has one, the
        // level scene loads with the chapter 2 background.
        ScenesLoadingHelper.LoadNextLevel();
        Assert.Equal("Chapter2Map", Application.loadedLevelName);

        Db.UpdateLocationInfo(new LocationInfo(2, 2, 0, false));
        AppModel.LevelId = 1;
        ScenesLoadingHelper.LoadNextLevel();
        Assert.Equal("chapter2_level2", Application.loadedLevelName);
        Assert.Equal("background_chapter2", GameObject.Find("Background").GetComponent<tk2dSprite>().SpriteName);

        // After level 20, next returns to the main menu; chapter 1 ends at level 22.
        AppModel.LevelId = 20;
        ScenesLoadingHelper.LoadNextLevel();
        Assert.Equal(Scenes.MainMenuScene, Application.loadedLevelName);
        Assert.True(GameMapManager.LevelExists(1, 22));
        Assert.False(GameMapManager.LevelExists(1, 23));
    }
}
