/*
 * Pauses the game and hides three buttons found by name. It hides its first child and passes
 * AddLoadAction an action that shows the child and plays the animation, with a condition of camera
 * Game mode and the camera within 1 unit of the character's x. CloseTutorial plays the animation
 * backwards, then destroys this object once the animation stops, restores the buttons and
 * unpauses.
 */
using UnityEngine;

public class TutorialGUIController : AdvancedGameBehaviour {

  private GameObject _pauseBtn;
  private GameObject _viewBtn;
  private GameObject _sessionMButton;

  private void Awake () {
    _pauseBtn = GameObject.Find("PauseButton");
    _viewBtn = GameObject.Find("ViewButton");
    _sessionMButton = GameObject.Find("SessionMBtn");

    AppModel.IsPaused = true;
    this._pauseBtn.SetActive(false);
    this._viewBtn.SetActive(false);
    this._sessionMButton.SetActive(false);

    var gameCamera = FindObjectOfType<GameCameraController> ().transform;
    var character = FindObjectOfType<CharacterController> ().transform;

    var tutor = this.transform.GetChild (0).gameObject;
    tutor.SetActive (false);

    this.AddLoadAction (() =>  {
      tutor.SetActive (true);
      this.animation.Play (); },

      () => AppModel.CameraMode == CameraModes.Game && Mathf.Abs (gameCamera.position.x - character.position.x) < 1);

  }

  private void CloseTutorial () {
    // Speed -1 with time set to the clip length plays the clip in reverse from its last frame.
    this.animation [this.animation.clip.name].speed = -1;
    this.animation [this.animation.clip.name].time = this.animation [this.animation.clip.name].length;
    this.animation.Play ();

    // Destruction is tied to the reverse playback ending.
    this.AddLoadAction (() => Destroy (this.gameObject), () => !this.animation.isPlaying);
    this._pauseBtn.SetActive(true);
    this._viewBtn.SetActive(true);
    this._sessionMButton.SetActive(true);
    AppModel.IsPaused = false;
  }
}
