/*
 * Handles the Android back key, which Unity reports as Escape. It quits from the main menu,
 * returns to the main menu from any scene whose name contains "Map", and otherwise loads the
 * current chapter's map. DontDestroyOnLoad keeps this object alive across scene loads.
 */
using System;
using UnityEngine;


public class GameAndroidInputController : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    void ProcessBackKeyInput()
    {
        if (Application.loadedLevelName == Scenes.MainMenuScene)
        {
            Application.Quit();
            return;
        }

        if (Application.loadedLevelName.Contains("Map"))
        {
            Application.LoadLevel(Scenes.MainMenuScene);
            return;
        }

        Application.LoadLevel(Scenes.ChapterMapScene(AppModel.ChapterId));
    }

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            ProcessBackKeyInput();

    }
}
