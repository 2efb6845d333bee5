/*
 * Runs the main menu's buttons. On wake it copies the stored sound setting into the global audio
 * pause flag, so sound matches the saved choice before any level starts. The sound button flips
 * both the global flag and the stored setting, as the level GUI does. The chapter buttons load
 * chapter map scenes 1 and 2 directly.
 */
using UnityEngine;

public class MainMenuSceneGUIController : MonoBehaviour
{
    private tk2dSprite _soundButton, _soundButtonIcon;
 
    private void Awake()
    {
        // This is the one place where the global flag is set from the stored flag; the sound
        // handlers afterwards flip the two separately.
        AudioListener.pause = !GameDbController.Instance.GetPlayerInfo().SoundIsEnabled;

        _soundButton = UnityUtils.FindChildByName(transform, "SoundButton").GetComponent<tk2dSprite>();
        _soundButtonIcon = UnityUtils.FindChildByName(_soundButton.transform, "Icon").GetComponent<tk2dSprite>();
        _soundButtonIcon.SetSprite(AudioListener.pause ? "p_sound_disabled" : "p_sound_enabled");
        _soundButton.SetSprite(AudioListener.pause ? "button_red" : "button_green");
    }

    #region Event handlers

    public void OnChapter1Click()
    {
        Application.LoadLevel(Scenes.ChapterMapScene(1));       
    }

    public void OnChapter2Click()
    {
        Application.LoadLevel(Scenes.ChapterMapScene(2));
    }

    public void OnMoreGamesClick()
    {
        // Asks the ad controller singleton to cache and show its more-apps screen.
        ChartBoostController.Instance.CacheAndShowMoreApps();
    }

    public void OnSoundClick()
    {
        AudioListener.pause = !AudioListener.pause;

        _soundButtonIcon.SetSprite(AudioListener.pause ? "p_sound_disabled" : "p_sound_enabled");
        _soundButton.SetSprite(AudioListener.pause ? "button_red" : "button_green");

        var info = GameDbController.Instance.GetPlayerInfo();
        info.SoundIsEnabled = !info.SoundIsEnabled;
        GameDbController.Instance.UpdatePlayerInfo(info);
    }

    #endregion Event handlers

   

   
}
