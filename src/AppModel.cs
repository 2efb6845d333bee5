using UnityEngine;

/// <summary>
/// Global state shared across scenes, holding the current chapter and level, plus play state.
/// </summary>
public static class AppModel
{
    public static int ChapterId = 1;
    public static int LevelId = 1;

    public static LevelModel LevelModel;
    public static LevelState LevelState;

    public static CameraModes CameraMode;
    public static bool IsPaused;

    private static WayPointController _currentWayPoint;
    public static WayPointController CurrentWayPoint
    {
        // Looked up lazily by the object name "WayPoint". The cached reference can go stale after
        // a scene load unless it is reset.
        get { return _currentWayPoint ?? (_currentWayPoint = GameObject.Find("WayPoint").GetComponent<WayPointController>()); }
        set { _currentWayPoint = value; }
    }
}
