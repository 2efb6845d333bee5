/*
 * Routes touches each frame unless the game is paused. In Game camera mode each touch is raycast
 * against the TouchHandlers layer and given to the first matching handler after sorting, or to the
 * character's touch controller when none qualifies; in View mode touches pan and pinch the camera
 * instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneTouchController : MonoBehaviour
{
	public const float MaxTouchHandlersDepth = 10f;

	public Camera ViewCamera;

	private int _layerMask;
	private CharacterController _character;
	private Transform _characterTransform;
	private CameraTouchHandler _cameraTouchHandler;
	private CharacterTouchController _characterTouchHandler;
	private readonly Dictionary<int, bool> _usedFingerIds = new Dictionary<int, bool>();
	private readonly List<BaseTouchHandlerController> _usedTouchHandlers = new List<BaseTouchHandlerController>();

	private void Awake()
	{
		// Bit mask selecting only the TouchHandlers layer for the raycast in OnTouch.
		_layerMask = 1 << LayerMask.NameToLayer("TouchHandlers");
		_character = FindObjectOfType(typeof (CharacterController)) as CharacterController;
		_characterTransform = _character.transform;
		_cameraTouchHandler = ViewCamera.GetComponent<CameraTouchHandler>();
		_characterTouchHandler = _character.GetComponent<CharacterTouchController>();
	}

	private void Start()
	{
	}

	private void SetFingerIdUsed(int id, bool used)
	{
		if (_usedFingerIds.ContainsKey(id))
			_usedFingerIds[id] = used;
		else _usedFingerIds.Add(id, used);
	}

	// Update is called once per frame
	private void Update()
	{
		if (AppModel.IsPaused)
			return;

		// Cleared per frame, so handlers can take a touch again next frame.
		_usedTouchHandlers.Clear();

		switch (AppModel.CameraMode)
		{
			case CameraModes.Game:
				InputUtils.ForeachTouch(OnTouch);
				break;
			case CameraModes.View:
				var touches = InputUtils.Touches();
				if (touches.Length == 1)
				{
					var touch = touches[0];

					// Same finger bookkeeping as GUISceneTouchController: pinch fingers do not pan
					// until lifted.
					if (!_usedFingerIds.ContainsKey(touch.FingerId) || _usedFingerIds[touch.FingerId] == false)
						_cameraTouchHandler.ProcessTouch(touch);

					if (touch.Phase == TouchPhase.Ended || touch.Phase == TouchPhase.Canceled)
						SetFingerIdUsed(touch.FingerId, false);
				}
				else if (touches.Length >= 2)
				{
					SetFingerIdUsed(touches[0].FingerId, touches[0].Phase != TouchPhase.Ended && touches[0].Phase != TouchPhase.Canceled);
					SetFingerIdUsed(touches[1].FingerId, touches[1].Phase != TouchPhase.Ended && touches[1].Phase != TouchPhase.Canceled);
					_cameraTouchHandler.ProcessMultiTouch(touches[0], touches[1]);
				}
				break;
		}
	}

	private void OnTouchHandlerTouched(InputUtils.TouchInfo touch, Ray ray, RaycastHit hit)
	{
		var handlerController = hit.transform.GetComponent<BaseTouchHandlerController>();
		_usedTouchHandlers.Add(handlerController);
		handlerController.ProcessTouch(touch, ray, hit);
	}

	/// <summary>
	/// Keeps hits whose object has a handler not yet used this frame and that lies below the
	/// character, is the character itself, or has a FingerLiftController reporting Touched.
	/// </summary>
	private bool HitsSelectMatch(RaycastHit hit)
	{
		var handlerController = hit.transform.GetComponent<BaseTouchHandlerController>();
		if (handlerController == null || _usedTouchHandlers.Contains(handlerController))
			return false;

		var fingerLiftController = hit.transform.GetComponent<FingerLiftController>();
		return hit.transform.position.y < _characterTransform.position.y || hit.transform == _characterTransform ||
		       (fingerLiftController != null && fingerLiftController.Touched);
	}

	private void OnTouch(InputUtils.TouchInfo touch)
	{
		if (_character == null)
			return;

		var ray = ViewCamera.ScreenPointToRay(touch.Position);
		var hits = Physics.RaycastAll(ray, MaxTouchHandlersDepth, _layerMask);
		// Once any handler has taken a touch this frame, every further touch goes to the
		// character.
		if (hits.Length == 0 || _usedTouchHandlers.Count > 0)
		{
			_characterTouchHandler.ProcessTouch(touch);
			return;
		}

		hits = Array.FindAll(hits, HitsSelectMatch);

		if (hits.Length > 1)
			Array.Sort(hits,
			           (hit1, hit2) =>
			           	{
			           		// Orders by z difference, then y, each rounded to whole units, so
			           		// positions within half a unit tie on that axis; the lowest comes
			           		// first and gets the touch.
			           		var res = Mathf.RoundToInt(hit1.collider.transform.position.z - hit2.collider.transform.position.z);
			           		if (res != 0) return res;
			           		return Mathf.RoundToInt(hit1.collider.transform.position.y - hit2.collider.transform.position.y);
			           	});

		if (hits.Length >= 1)
			OnTouchHandlerTouched(touch, ray, hits[0]);
		else _characterTouchHandler.ProcessTouch(touch);
	}
}
