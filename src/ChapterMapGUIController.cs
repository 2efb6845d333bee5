/*
 * Sends the player from the chapter map back to the main menu scene.
 */
using UnityEngine;

public class ChapterMapGUIController : MonoBehaviour
{
    #region Event Handlers

    public void OnBackClick()
    {
        Application.LoadLevel(Scenes.MainMenuScene);    
    }

    #endregion Event Handlers
}
