/*
 * At Start, places this object at x 0 and at half the visible world height of the
 * ScenesCamerasSetup camera minus its WorldUnderTarget.
 */
using UnityEngine;

public class CameraHolderAnimationSetup : MonoBehaviour
{
    private ScenesCamerasSetup _cameraSetup;

    void Awake()
    {
        _cameraSetup = FindObjectOfType(typeof (ScenesCamerasSetup)) as ScenesCamerasSetup;
    }

    void Start()
    {
        Vector3 bottomLeft = _cameraSetup.camera.ScreenToWorldPoint(new Vector3(0, 0));
        Vector3 topRight = _cameraSetup.camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        // Example: a view spanning 10 world units vertically with WorldUnderTarget 2 gives y = 5 -
        // 2 = 3.
        float holderY = (topRight.y - bottomLeft.y) / 2 - _cameraSetup.WorldUnderTarget;
        transform.position = new Vector3(0, holderY);
    }

    void Update()
    {
    }
}
