/// <summary>
/// Saved progress row for one chapter level: suns earned and whether its unlock was shown.
/// </summary>
public class LocationInfo
{
    public int ChapterId;
    public int LevelId;
    public int SunsCount;
    public bool UnlockShowed;

    public LocationInfo(int chapterId, int levelId, int sunsCount, bool unlockShowed)
    {
        ChapterId = chapterId;
        LevelId = levelId;
        SunsCount = sunsCount;
        UnlockShowed = unlockShowed;
    }
}
