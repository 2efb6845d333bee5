/*
 * Plays the object's single animation clip as a moving platform. Each new run goes forward, or in
 * PingPong mode it alternates with a reversed run, and a PauseTime gap sits between runs.
 * FixedUpdate returns while the clip is playing. When the clip stops, the _platformStoped flag
 * makes FixedUpdate flip the direction and reset the pause once per finished run. It then counts
 * the pause down and, if required, waits for a character before starting the clip again from its
 * start or its end.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class AnimatedMovablePlatform : BaseMovablePlatformController {
	public enum AnimationPlayType
	{
		PingPong = 0,
		Linear = 1
	}
	public float AnimationSpeedFactor = 1;
	public float PauseTime; // 0 - for immediate restart animation
	public bool ActiveOnlyWithCharacter;
	public bool AutoReturnWithoutCharacter = true;
	public AnimationPlayType AnimationMode;

	private bool _inversedDirection;
	private bool _platformStoped = true;
	private float _pauseTimeout;
	private int _startAnimationFrame;

	// Use this for initialization
    new private void Awake()
    {
        base.Awake();
		animation.animatePhysics = true;
		animation.cullingType = AnimationCullingType.AlwaysAnimate;
		// Start makes the first Play call, and FixedUpdate makes all later ones.
		animation.playAutomatically = false;
	}

	new void Start () {
		base.Start ();
		animation.Play ();
		_startAnimationFrame = Time.frameCount;
		_pauseTimeout = PauseTime;
	}

	public override void OnLevelLoaded ()
	{
		Debug.Log ("OnLevelLoaded");
		animation.Stop ();
	}

	public override bool LevelLoadedCondition()
	{
		// This stays false until at least one frame after the frame in which Start began the
		// animation.
		return animation.isPlaying && _startAnimationFrame < Time.frameCount;
	}

	void FixedUpdate () {
		if (animation.isPlaying) {
			return;
		}
		// animation is not playing
		if (!_platformStoped) {
			if (AnimationMode == AnimationPlayType.PingPong) {
				_inversedDirection = !_inversedDirection;
			}
			_pauseTimeout = PauseTime;
			_platformStoped = true;
		}
		
		if (_pauseTimeout > 0) {
			_pauseTimeout -= Time.deltaTime;
			return;
		}
		if (ActiveOnlyWithCharacter && _character == null) {
			// With no character on board, only a reversed (return) run may start, and only when
			// AutoReturnWithoutCharacter is set; otherwise the platform waits here.
			if (!_inversedDirection || !AutoReturnWithoutCharacter) {
				return; // wait character on platform
			}
		}

		// A reversed run plays at negative speed from the clip's end. For example, with a factor
		// of 2 and a clip 3 s long, the speed is -2 and the time is 3.
		animation[animation.clip.name].speed = _inversedDirection ? -AnimationSpeedFactor : AnimationSpeedFactor;
		animation[animation.clip.name].time = _inversedDirection ? animation[animation.clip.name].length : 0;
		animation.Play ();
		_platformStoped = false;
	}

	override protected void OnCharacterOnPlatform()
	{
		// A character boarding a stopped platform restarts the full pause, so departure is delayed
		// by PauseTime from the moment of boarding.
		if (ActiveOnlyWithCharacter && !animation.isPlaying) {
			_pauseTimeout = PauseTime;
		}
	}
}
