/*
 * Animates a pair of cactus eyes through a loop of three states. They start hidden (Idle), then
 * appear, then flip horizontally, then hide again. A random pause separates each change.
 */
using UnityEngine;

public class CactusDoorEyesController : MonoBehaviour {
	private enum CactusEyesStates
	{
		Idle = 0,
		InLeft = 1,
		InRight = 2
	}

	private tk2dSprite _leftEye;
	private tk2dSprite _rightEye;
	private CactusEyesStates _currentEyesState;
	private float _eyesMovingPauseTimeout;
	private const float MinEyesMovingPauseTime = 1;
	private const float MaxEyesMovingPauseTime = 3;
	
	// Use this for initialization
	void Start () {
		_leftEye = transform.FindChild ("leftEye").GetComponent<tk2dSprite> ();
		_rightEye = transform.FindChild ("rightEye").GetComponent<tk2dSprite> ();
		_leftEye.gameObject.SetActive (false);
		_rightEye.gameObject.SetActive (false);
		SetEyesMovingPauseTimeout ();
	}

	private void SetEyesMovingPauseTimeout()
	{
		// The pause is a random float between 1 and 3 seconds.
		_eyesMovingPauseTimeout = Random.Range (MinEyesMovingPauseTime, MaxEyesMovingPauseTime);
		if (_currentEyesState != CactusEyesStates.Idle) {
			// Update advances the state before calling this method. So a pause that ends with the
			// eyes visible lasts a third as long, between about 0.33 and 1 s, while a hidden
			// (Idle) pause keeps the full 1 to 3 s.
			_eyesMovingPauseTimeout /= 3;
		}
	}

	// Update is called once per frame
	void Update () {
		_eyesMovingPauseTimeout -= Time.deltaTime;
		if (_eyesMovingPauseTimeout > 0) {
			return;
		}

		switch (_currentEyesState) {
		case CactusEyesStates.Idle:
			_leftEye.gameObject.SetActive(true);
			_rightEye.gameObject.SetActive(true);
			_currentEyesState = CactusEyesStates.InLeft;
			break;

		case CactusEyesStates.InLeft:
			// Flipping both sprites horizontally turns the gaze to the other side.
			_leftEye.FlipX = true;
			_rightEye.FlipX = true;
			_currentEyesState = CactusEyesStates.InRight;
			break;

		case CactusEyesStates.InRight:
			_leftEye.FlipX = false;
			_rightEye.FlipX = false;
			_leftEye.gameObject.SetActive(false);
			_rightEye.gameObject.SetActive(false);
			_currentEyesState = CactusEyesStates.Idle;
			break;
		}
		SetEyesMovingPauseTimeout ();
	}
}
