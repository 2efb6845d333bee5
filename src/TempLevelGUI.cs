/*
 * Draws a Menu button that loads the main menu scene. The button disappears once EventsBus
 * delivers a LevelFinishedEvent.
 */
using UnityEngine;

public class TempLevelGUI : MonoBehaviour
{
    private bool _levelIsFinished;


    private void Start()
    {
        EventsBus.AddEventListener(typeof(LevelFinishedEvent),
                                   (@event) => { _levelIsFinished = true; });
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
        GUIUtils.SetHeigthGUIMatrix();

        // After the level finishes, GUI.Button is not called at all, so the button is neither
        // drawn nor clickable.
        if (!_levelIsFinished && GUI.Button(new Rect(300, 20, 75, 50), "Menu"))
        {
            Application.LoadLevel("TempMainMenuScene");
        }
    }
}
