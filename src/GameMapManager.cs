/*
 * Static lookups over the level tables in GameMapMeta, combined with saved progress. They find a
 * level's entry, open the levels that follow it, and decide whether a level can be played.
 */
using System.Xml.Serialization;
using UnityEngine;

public static class GameMapManager
{
    public static LevelInfo GetLevelInfo(int chapter, int level)
    {
        // Levels are numbered from 1, so level 1 is index 0.
        return GetChapterLevels(chapter)[level - 1];
    }

    public static LevelInfo[] GetChapterLevels(int chapter)
    {
        switch (chapter)
        {
            case 1:
                return GameMapMeta.Chapter1Levels;
            case 2:
                return GameMapMeta.Chapter2Levels;
        }

        // Only chapters 1 and 2 have tables; any other chapter gives null.
        return null;
    }

    public static void UnlockNextLevelsOnFinish(int chapter, int level)
    {
        LevelInfo info = GetLevelInfo(chapter, level);
        foreach (int i in info.OpenLevels)
            GameDbController.Instance.UpdateLocationInfo(new LocationInfo(chapter, i, 0, false));
    }

    public static bool LevelIsAvailable(int chapter, int level)
    {
        // A level is playable when it has a saved Locations row and, if it needs stars, the
        // chapter's total suns reach that number. Example: chapter 1 level 8 needs 30, so 29 suns
        // in the chapter keep it closed.
        LevelInfo info = GetLevelInfo(chapter, level);
        if (info == null)
            return false;

        LocationInfo locationInfo = GameDbController.Instance.GetLocationInfo(chapter, level);
        if (locationInfo == null)
            return false;

        if (info.StarsToUnlock <= 0)
            return true;

        int sunsCount = GameDbController.Instance.GetChapterSunsCount(chapter);
        return sunsCount >= info.StarsToUnlock;
    }

    public static bool LevelExists(int chapter, int level)
    {
        // True for levels 1 up to the table length.
        return GetChapterLevels(chapter).Length >= level;
    }
}
