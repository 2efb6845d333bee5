/*
 * Sets up the chapter map from its child objects named "Level" plus a number. For each one it
 * reads the level's metadata and saved record through the scene controller, sets up the button and
 * its suns, and marks the level locked or open. Levels that need suns get a door showing progress;
 * the door opens and saves a record once the chapter's sun total is reached.
 */
using UnityEngine;

public class ChapterMapBuilder : AdvancedGameBehaviour
{
    public GameObject SunDoorPrefab;
    public GameObject SunPrefab;
    public tk2dFont LockedLevelFont;
    
    private ChapterMapSceneController _chapterMapSceneController;

    private void Awake()
    {
        Debug.Log(Application.persistentDataPath);
        _chapterMapSceneController = FindObjectOfType(typeof (ChapterMapSceneController)) as ChapterMapSceneController;

        SetupLevels();
    }

    private void SetupLevels()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name.StartsWith("Level"))
            {
                // The text after the five-letter prefix is the level number, so "Level12" gives
                // 12; a non-numeric suffix makes int.Parse throw.
                var level = int.Parse(child.name.Substring(5));
                SetupLevel(child, level);
            }
        }
    }

    private void SetupLevel(Transform levelTransform, int index)
    {
        var meta = GameMapManager.GetLevelInfo(_chapterMapSceneController.ChapterIndex, index);
        var dbInfo = _chapterMapSceneController.GetLocationInfo(index);

        var levelButton = levelTransform.GetComponent<ChapterMapLevelButtonController>();
        levelButton.Initialize(_chapterMapSceneController.ChapterIndex, index);
        levelButton.ShowStars(dbInfo != null ? dbInfo.SunsCount : 0, SunPrefab);

        // The level is locked unless the metadata opens it, or a saved record exists and the
        // chapter's suns reach StarsToUnlock. For example, a level needing 10 suns with 7
        // collected stays locked even when it has a record.
        var levelLocked = !meta.Opened && (dbInfo == null || _chapterMapSceneController.ChapterSunsCount() < meta.StarsToUnlock);
        
        if (levelLocked)
        {
            var levelText = levelTransform.FindChild("LevelText");
            levelText.localScale *= 0.65f;
            levelText.localPosition += new Vector3(0.0f, -0.25f);
            levelText.GetComponent<tk2dTextMesh>().font = LockedLevelFont.data;

            levelTransform.GetComponent<tk2dButton>().enabled = false;
        }
        else
        {
            levelTransform.FindChild("Lock").gameObject.SetActive(false);
        }

        if (!meta.Opened && meta.StarsToUnlock > 0)
        {
            // The door is left out only when the record shows the unlock and the suns are enough,
            // so it is added whenever the unlock is unmet or not yet shown.
            if(dbInfo == null || !dbInfo.UnlockShowed || _chapterMapSceneController.ChapterSunsCount() < meta.StarsToUnlock)
                AddDoorToLevel(levelTransform, meta, dbInfo);
        }
    }

    private void AddDoorToLevel(Transform levelTransform, LevelInfo meta, LocationInfo dbInfo)
    {
        var doorHolder = UnityUtils.FindChildByName(levelTransform, "DoorHolder");
        var door = Instantiate(SunDoorPrefab) as GameObject;
        var doorTransform = door.transform;
        doorTransform.parent = doorHolder;
        doorTransform.localPosition = new Vector3(0, 0, 1);

        var doorController = doorTransform.GetComponent<CactusDoorController>();
        var sunsTextController = doorController.transform.FindChild("Bottom").FindChild("SunsText").GetComponent<tk2dTextMesh>();
        sunsTextController.text = _chapterMapSceneController.ChapterSunsCount() + "/" + meta.StarsToUnlock;
        sunsTextController.Commit();

        // The door opens only when a saved record exists and the suns suffice; a new record with a
        // true final flag is then saved and the unlock is logged.
        if (dbInfo != null && _chapterMapSceneController.ChapterSunsCount() >= meta.StarsToUnlock)
        {
            doorController.Open();
            GameDbController.Instance.UpdateLocationInfo(
                new LocationInfo(_chapterMapSceneController.ChapterIndex, meta.Level, dbInfo != null ? dbInfo.SunsCount: 0, true));

            Statistic.LogLevelUnlocked(meta.Chapter, meta.Level);
        }
    }

    private void Update()
    {
       
    }
}
