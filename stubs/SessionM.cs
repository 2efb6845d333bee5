// Stand-in for the SessionM rewards SDK, a service that is not rebuilt: it counts the actions it was
// asked to log; the unclaimed count is what a host sets.
using System;
using System.Collections.Generic;

public class SessionM
{
    private static SessionM _instance;

    public readonly Dictionary<string, int> Actions = new Dictionary<string, int>();
    public int UnclaimedAchievementCount;

    public static SessionM GetInstance() { return _instance ?? (_instance = new SessionM()); }

    public void LogAction(string action) { LogAction(action, 1); }

    public void LogAction(string action, int count)
    {
        int logged;
        Actions.TryGetValue(action, out logged);
        Actions[action] = logged + count;
    }

    public int GetUnclaimedAchievementCount() { return UnclaimedAchievementCount; }

    internal static void Reset() { _instance = null; }
}

public static class SessionMManager
{
    public static Action AchievementsCountChanged;
    public static int ActivitiesPresented;

    public static void SetOnAchievementsCountChangedCallback(Action callback) { AchievementsCountChanged = callback; }
    public static void PresentActivity() { ActivitiesPresented++; }

    internal static void Reset()
    {
        AchievementsCountChanged = null;
        ActivitiesPresented = 0;
    }
}
