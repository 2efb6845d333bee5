/*
 * Holds a map level button's chapter and level, which Initialize must set before LoadLevel uses
 * them. It draws the earned suns around the button and, when pressed, saves the map zoom before
 * loading the level.
 */
using UnityEngine;

public class ChapterMapLevelButtonController : AdvancedGameBehaviour
{
    private const float StarsDeltaPosition = 2.5f;

    private int _level;
    private int _chapter;

    private void Awake()
    {
      
    }

    public void Initialize(int chapter, int level)
    {
        _level = level;
        _chapter = chapter;
    }

    public void ShowStars(int count, GameObject starPrefab)
    {
        if (count <= 0)
        {
            return;
        }

        var holder = transform.FindChild("StarsHolder");

        for (var i = 0; i < count; i++)
        {
            var star = Instantiate(starPrefab) as GameObject;
            var starTransrom = star.transform;
            starTransrom.parent = holder;
            // Spaces the suns evenly on a circle of radius 2.5, starting at the top and going
            // clockwise: for count 4 the positions are (0, 2.5), (2.5, 0), (0, -2.5) and (-2.5,
            // 0).
            starTransrom.localPosition = new Vector3(StarsDeltaPosition * Mathf.Sin(2 * Mathf.PI * i / count), StarsDeltaPosition * Mathf.Cos(2 * Mathf.PI * i / count),
                -2);
        }

        holder.animation.Play();
    }

    private void Update()
    {
        
    }

    #region Event Handlers

    public void LoadLevel()
    {
        var chapterController = FindObjectOfType(typeof (ChapterMapSceneController)) as ChapterMapSceneController;
        // Saves the current zoom first, so that returning to the map restores it.
        chapterController.SaveChapterData(_level);

        ScenesLoadingHelper.LoadLevel(_chapter, _level);
    }

    #endregion Event Handlers
}
