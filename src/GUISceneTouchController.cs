/*
 * Feeds touches to the view camera's GUICameraTouchHandler each frame: one touch pans, two or more
 * pinch using the first two.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUISceneTouchController : MonoBehaviour
{
	public Camera ViewCamera;

	private GUICameraTouchHandler _cameraTouchHandler;

	private readonly Dictionary<int, bool> _usedFingerIds = new Dictionary<int, bool>();

	private void Awake()
	{
		_cameraTouchHandler = ViewCamera.GetComponent<GUICameraTouchHandler>();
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
		var touches = InputUtils.Touches();
		if (touches.Length == 1)
		{
			var touch = touches[0];
			// Fingers marked during a pinch do not pan until lifted; otherwise a finger left after
			// the pinch would pan from the start point stored at its Began.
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
	}
}
