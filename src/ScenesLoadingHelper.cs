/*
 * Chooses and loads level scenes. It records the chosen chapter and level in AppModel's static
 * fields, which survive scene loads, and stores the last played level for centring the chapter
 * map.
 */
using UnityEngine;

public static class ScenesLoadingHelper
{
    public static void LoadLevel(int chapterId, int levelId)
    {
        var level = GameMapManager.GetLevelInfo(chapterId, levelId);

        // An unknown level leaves the current scene and all state unchanged.
        if (level == null)
        {
            return;
        }

        AppModel.ChapterId = chapterId;
        AppModel.LevelId = levelId;

        GameDbController.Instance.UpdateChapterLastPlayedLevel(chapterId, levelId);

        Application.LoadLevel(level.SceneName);
    }

    public static void LoadNextLevel()
    {
        var nextLevelId = AppModel.LevelId + 1;
        
        // Past the chapter's last level it returns to the main menu; a next level that exists but
        // is not available returns to the chapter map instead.
        if (!GameMapManager.LevelExists(AppModel.ChapterId, nextLevelId))
        {
            Application.LoadLevel(Scenes.MainMenuScene);
            return;
        }

        if (GameMapManager.LevelIsAvailable(AppModel.ChapterId, nextLevelId))
        {
            LoadLevel(AppModel.ChapterId, nextLevelId);
        }
        else
        {
            Application.LoadLevel(Scenes.ChapterMapScene(AppModel.ChapterId));
        }
    }
}
