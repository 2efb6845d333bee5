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
        // Looked up lazily by the object name "WayPoint". LevelController.Awake resets it on each
        // level load, so the lookup finds the new level's way point.
        get { return _currentWayPoint ?? (_currentWayPoint = GameObject.Find("WayPoint").GetComponent<WayPointController>()); }
        set { _currentWayPoint = value; }
    }
}
