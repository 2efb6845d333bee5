/*
 * Pans and pinch-zooms an orthographic camera while keeping its view inside ViewRect. Start fixes
 * the zoom range once; a one-finger drag shifts the camera from where the drag began, a pinch
 * changes orthographicSize by the change in finger distance, and OnCameraResized then recomputes
 * the view's half size and re-clamps the position.
 */
using UnityEngine;

[RequireComponent(typeof (Camera))]
public class GUICameraTouchHandler : AdvancedGameBehaviour
{
	/// <summary>
	/// Read as left, top, right, bottom by the clamp and the gizmo.
	/// </summary>
	public Vector4 ViewRect = new Vector4(-50f, 50f, 50f, -12f);
	public float MinOrhtoFactor = 8f;
	public float MaxOrhtoFactor = 15f;
	public const float CameraZoomFactor = 5f;
	/// <summary>
	/// Measured once in Awake, so a later change of screen resolution is not reflected in pinch
	/// scaling.
	/// </summary>
	private float _screenDiagonal;
	private float _gameOrtho;
	private float _orthoMin;
	private float _orthoMax;
	private Vector2 _cameraHalfSizeInWorldCoordinates;
	private Vector3 _startWorldPos;
	private Vector3 _startCameraPos;

	private void Awake()
	{
		_screenDiagonal = Mathf.Sqrt(Screen.width*Screen.width + Screen.height*Screen.height);
	}

	private void Start()
	{
		var minPos = camera.ScreenToWorldPoint(Vector3.zero);
		var maxPos = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		_cameraHalfSizeInWorldCoordinates = (maxPos - minPos) * 0.5f;

		// The minimum never exceeds the starting size; the maximum is the largest size whose view
		// still fits ViewRect, capped by MaxOrhtoFactor: size 10 showing 35.6 by 20 units in a 100
		// by 62 rect gives 28 and 31, so 15 wins.
		_orthoMin = Mathf.Min(MinOrhtoFactor, camera.orthographicSize);
		var orthoMaxX = camera.orthographicSize * (ViewRect.z - ViewRect.x) / (_cameraHalfSizeInWorldCoordinates.x * 2);
		var orthoMaxY = camera.orthographicSize * (ViewRect.y - ViewRect.w) / (_cameraHalfSizeInWorldCoordinates.y * 2);
		_orthoMax = Mathf.Min(orthoMaxX, orthoMaxY, MaxOrhtoFactor);
	}

	public void OnCameraResized()
	{
		var minPos = camera.ScreenToWorldPoint(Vector3.zero);
		var maxPos = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
		_cameraHalfSizeInWorldCoordinates = (maxPos - minPos) * 0.5f;

		UpdateCameraPosition(transform.position);
	}

	private void UpdateCameraPosition(Vector3 position)
	{
		// Bounds the centre by half the view size so the edges stay in ViewRect; if the view is
		// larger than the rect, the outer Min makes the right or top bound win.
		var x = Mathf.Min(Mathf.Max(ViewRect.x + _cameraHalfSizeInWorldCoordinates.x, position.x), ViewRect.z - _cameraHalfSizeInWorldCoordinates.x);
		var y = Mathf.Min(Mathf.Max(ViewRect.w + _cameraHalfSizeInWorldCoordinates.y, position.y), ViewRect.y - _cameraHalfSizeInWorldCoordinates.y);

		transform.position = new Vector3(x, y, transform.position.z);
	}

	public void ProcessTouch(InputUtils.TouchInfo touch)
	{
		switch (touch.Phase)
		{
			case TouchPhase.Began:
				_startCameraPos = transform.position;
				_startWorldPos = touch.Position;
				break;
			case TouchPhase.Moved:
				// Moves the camera by the world distance between the touch's start and current
				// screen points, so the grabbed point follows the finger.
				UpdateCameraPosition(_startCameraPos +
				                 (camera.ScreenToWorldPoint(_startWorldPos) - camera.ScreenToWorldPoint(touch.Position)));
                break;
		}
	}

	public void ProcessMultiTouch(InputUtils.TouchInfo touch1, InputUtils.TouchInfo touch2)
	{
		if (touch1.Phase != TouchPhase.Moved && touch2.Phase != TouchPhase.Moved)
			return;

		var currentDif = (touch2.Position - touch1.Position).magnitude;
		var previousDif = (touch2.Position - touch2.DeltaPosition - (touch1.Position - touch1.DeltaPosition)).magnitude;
		var deltaMag = currentDif - previousDif;
		// Fingers spreading 100 px on a 2000 px diagonal give 0.05, which shrinks the size by 0.05
		// × 5 × (max − min) before clamping.
		var deltaRelative = deltaMag/_screenDiagonal;
		var orthoNew = camera.orthographicSize - deltaRelative * CameraZoomFactor * (_orthoMax - _orthoMin);
		camera.orthographicSize = Mathf.Max(_orthoMin, Mathf.Min(_orthoMax, orthoNew));

		OnCameraResized();
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawLine(new Vector3(ViewRect.x, ViewRect.y), new Vector3(ViewRect.z, ViewRect.y));
		Gizmos.DrawLine(new Vector3(ViewRect.z, ViewRect.y), new Vector3(ViewRect.z, ViewRect.w));
		Gizmos.DrawLine(new Vector3(ViewRect.x, ViewRect.y), new Vector3(ViewRect.x, ViewRect.w));
		Gizmos.DrawLine(new Vector3(ViewRect.x, ViewRect.w), new Vector3(ViewRect.z, ViewRect.w));
	}
}
