using UnityEngine;

/// <summary>
/// Shifts the object each frame by a fraction of the camera's movement to create parallax.
/// Horizontal movement is scaled by ParalaxCameraFactor. Vertical movement applies only when
/// ParalaxCameraFactorY is positive.
/// </summary>
public class OrthoParalaxObject : AdvancedGameBehaviour {
	public float ParalaxCameraFactor = 0.5f;
	public float ParalaxCameraFactorY = -1; // non-positive value disables vertical paralax
	private Transform _orthoCamera;
	private Vector3 _lastCameraPosition;

	// Use this for initialization
	void Awake () {
		var cameraTouchHandler = GameObject.FindObjectOfType (typeof(CameraTouchHandler));
		// The camera transform comes from a CameraTouchHandler, or from a GUICameraTouchHandler
		// when the scene has none.
		_orthoCamera = cameraTouchHandler == null
			? (GameObject.FindObjectOfType (typeof(GUICameraTouchHandler)) as GUICameraTouchHandler).transform
			: (cameraTouchHandler as CameraTouchHandler).transform;
		// Because the starting value is zero, the first Update moves the object by the camera's
		// whole offset times the factor. For example, a camera at x = 10 with a factor of 0.5
		// moves the object 5 units.
		_lastCameraPosition = Vector3.zero; // start position
	}

    void Update()
    {
		var cameraPosition = _orthoCamera.position;
		var currentPosition = transform.position;
		var dx = (cameraPosition.x - _lastCameraPosition.x) * ParalaxCameraFactor;
		var dy = ParalaxCameraFactorY > 0 
			? (cameraPosition.y - _lastCameraPosition.y) * ParalaxCameraFactorY
			: 0;
		transform.position = new Vector3 (currentPosition.x + dx, currentPosition.y + dy, currentPosition.z);
		_lastCameraPosition = cameraPosition;
    }
}
