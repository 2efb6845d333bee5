/*
 * Gives the chapter map lazily cached database values: the unlocked location records and the
 * chapter's sun total, each read once per scene instance. Awake restores the saved zoom and
 * centres the camera on the last played level's "Level" child, falling back to level 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterMapSceneController : MonoBehaviour
{
    public Camera ViewCamera;
    public int ChapterIndex;

    private List<LocationInfo> _locationInfos;

    /// <summary>
    /// -1 means not read yet; any value of 0 or more is returned from the cache.
    /// </summary>
    private int _chapterSunsCount = -1;

    #region Unity lifecycle

    public LocationInfo GetLocationInfo(int levelId)
    {
        if (_locationInfos == null)
        {
            _locationInfos = GameDbController.Instance.GetUnlockedLocationsInfos(ChapterIndex);
        }

        // Returns null when no stored record has this level id.
        return _locationInfos.Find(info => info.LevelId == levelId);
    }

    public int ChapterSunsCount()
    {
        if (_chapterSunsCount < 0)
        {
            _chapterSunsCount = GameDbController.Instance.GetChapterSunsCount(ChapterIndex);
        }

        return _chapterSunsCount;
    }

    public void SaveChapterData(int selectedLevel)
    {
        // The orthographic size is truncated to an int, so 5.7 is stored as 5.
        GameDbController.Instance.UpdateChapterGUIZoom(ChapterIndex, (int)ViewCamera.orthographicSize);
    }

    private void Awake()
    {
        var chapterInfo = GameDbController.Instance.GetChapterInfo(ChapterIndex);

        if (chapterInfo != null)
        {
            // Only a positive stored zoom is applied; 0 keeps the scene's own camera size.
            if (chapterInfo.GUIZoom > 0)
            {
                ViewCamera.orthographicSize = chapterInfo.GUIZoom;
            }
            
            
        }

        if (chapterInfo == null || chapterInfo.LastPlayedLevelId <= 0)
        {
            chapterInfo = new ChapterInfo(ChapterIndex, 1, 0);
        }


        var mapBuilder = FindObjectOfType(typeof (ChapterMapBuilder)) as ChapterMapBuilder;
        var lastPlayedLevelTransform = mapBuilder.transform.FindChild("Level" + chapterInfo.LastPlayedLevelId);

        ViewCamera.transform.position = new Vector3(lastPlayedLevelTransform.position.x, lastPlayedLevelTransform.position.y, ViewCamera.transform.position.z);
        // Tells the touch handler about the camera after it is moved and resized.
        ViewCamera.GetComponent<GUICameraTouchHandler>().OnCameraResized();
    }

    private void Update()
    {
    
    }

    #endregion Unity lifecycle
}
