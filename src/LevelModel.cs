/*
 * Tracks one level's progress and derives its bonus stars from the number of player fails.
 */
using System.Collections.Generic;

public class LevelModel
{
    public List<DoorKeyType> CollectedKeys = new List<DoorKeyType>();
    public int CollectedStarsCount;
    public int PlayerFails;
    public int CollectedCoins;
    public bool PostStarGained;

    public bool PerfectStarEarned
    {
        get { return PlayerFails < 2; }
    }

    public bool GoodStarEarned
    {
        get { return PlayerFails < 4; }
    }

    public int TotalEarnedStars
    {
        // For example, 3 collected stars, 1 fail and a post give 3 + 1 + 1 + 1 = 6, while 3 fails
        // give 3 + 0 + 1 = 4.
        get { return CollectedStarsCount + (PerfectStarEarned ? 1 : 0) + (GoodStarEarned ? 1 : 0) + (PostStarGained ? 1 : 0); }
    }
}
