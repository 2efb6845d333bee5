/*
 * Drives the in-level GUI: pause, sound, restart, camera view, next level and share buttons, plus
 * the result view shown when the level ends. Buttons and views are found by child name in Awake,
 * so those children must exist. Sound state is the global AudioListener.pause together with a
 * stored flag that the main menu also uses.
 */
using System;
using UnityEngine;

public class LevelGUIController : MonoBehaviour
{
    private GameObject _pauseButton;
    private tk2dSprite _viewButton, _viewButtonIcon;
    private GameObject _pauseView, _resultView;
    private tk2dSprite _soundButton, _soundButtonIcon;
 
    private void Awake()
    {
        _pauseButton = UnityUtils.FindChildByName(transform, "PauseButton").gameObject;
        _viewButton = UnityUtils.FindChildByName(transform, "ViewButton").GetComponent<tk2dSprite>();        
        _viewButtonIcon = UnityUtils.FindChildByName(_viewButton.transform, "Icon").GetComponent<tk2dSprite>();
        
        _soundButton = UnityUtils.FindChildByName(transform, "SoundButton").GetComponent<tk2dSprite>();
        _soundButtonIcon = UnityUtils.FindChildByName(_soundButton.transform, "Icon").GetComponent<tk2dSprite>();

        _pauseView = UnityUtils.FindChildByName(transform, "PauseView").gameObject;
        _resultView = UnityUtils.FindChildByName(transform, "ResultView").gameObject;
        // Only the pause view is hidden here; the result view keeps whatever state the scene gives
        // it until the level finishes.
        _pauseView.SetActive(false);
    }

    private void Start()
    {
        EventsBus.AddEventListener(typeof (LevelFinishedEvent), @event => ShowResultView());
    }

    private void ShowResultView()
    {
        _resultView.SetActive(true);
        _pauseButton.SetActive(false);
        _viewButton.gameObject.SetActive(false);
    }

    #region Event handlers

    public void OnPauseClick()
    {
        AppModel.IsPaused = !AppModel.IsPaused;

        // A time scale of 0 freezes time-based movement while paused, and the sound sprites are
        // refreshed to match the current global audio state.
        Time.timeScale = AppModel.IsPaused ? 0 : 1;

        _pauseButton.SetActive(!AppModel.IsPaused);
        _viewButton.gameObject.SetActive(!AppModel.IsPaused);
        _pauseView.SetActive(AppModel.IsPaused);

        _soundButtonIcon.SetSprite(AudioListener.pause ? "p_sound_disabled" : "p_sound_enabled");
        _soundButton.SetSprite(AudioListener.pause ? "button_red" : "button_green");
    }

    public void OnHomeClick()
    {
        Application.LoadLevel(Scenes.ChapterMapScene(AppModel.ChapterId));
    }

    public void OnSoundClick()
    {
        // The global flag and the stored SoundIsEnabled are each flipped, not copied from one
        // another, so they stay in step only because the main menu sets the first from the second.
        AudioListener.pause = !AudioListener.pause;

        _soundButtonIcon.SetSprite(AudioListener.pause ? "p_sound_disabled" : "p_sound_enabled");
        _soundButton.SetSprite(AudioListener.pause ? "button_red" : "button_green");

        var info = GameDbController.Instance.GetPlayerInfo();
        info.SoundIsEnabled = !info.SoundIsEnabled;
        GameDbController.Instance.UpdatePlayerInfo(info);
    }

    public void OnRestartClick()
    {
        Application.LoadLevel(Application.loadedLevel);
        // AppModel's ids are static, so after the reload call they still name this level for the
        // statistic.
        Statistic.LogLevelRestarted(AppModel.ChapterId, AppModel.LevelId);
    }

    public void OnViewClick()
    {
        // Both lines use the mode before the switch: leaving Game mode shows the ok icon and hides
        // pause. This handler only publishes the new mode and does not set AppModel.CameraMode.
        _viewButtonIcon.SetSprite(AppModel.CameraMode == CameraModes.Game ? "p_ok" : "p_view");
        _pauseButton.SetActive(AppModel.CameraMode != CameraModes.Game);

        EventsBus.Publish(new CameraModeChangedEvent(AppModel.CameraMode == CameraModes.Game ? CameraModes.View : CameraModes.Game));
    }

    public void OnNextClick()
    {
        ScenesLoadingHelper.LoadNextLevel();
    }

    public void OnFBClick()
    {
        UnityUtils.FindChildByName(transform, "FbView").gameObject.SetActive(false);

        // Folds chapter and level into one number: chapter 2, level 3 gives 3 + 22 = 25.
        Facebook.instance.postMessageWithLink(
            IntegrationSettings.PostMessage(AppModel.LevelId + (AppModel.ChapterId - 1) * 22), 
            "https://app-link.example/download", IntegrationSettings.JoinMessage,
            delegate(string s, object o)
            {
                // A reply containing "Exception" or "error" awards nothing; a null or empty reply
                // counts as success.
                if (!string.IsNullOrEmpty(s))
                {
                    if (s.Contains("Exception") || s.Contains("error"))
                    {
                        return;
                    }
                }

                // Saves today's date as text, which ResultViewController parses back to allow one
                // share offer per day.
                PlayerPrefs.SetString(IntegrationSettings.LastAskDateKey, DateTime.Now.ToString());

                AppModel.LevelModel.PostStarGained = true;
                GameDbController.Instance.UpdateLocationInfo(
                    new LocationInfo(AppModel.ChapterId, AppModel.LevelId, AppModel.LevelModel.TotalEarnedStars, true));

                Statistic.SunAsked(AppModel.ChapterId, AppModel.LevelId);

                // The index is 1 when the good star was earned and 0 otherwise, the same slot that
                // ResultViewController placed the share offer over.
                _resultView.GetComponent<ResultViewController>().BonusSuns[AppModel.LevelModel.GoodStarEarned ? 1 : 0].SetActive(true);
            });
    }

    #endregion Event handlers
}
