/*
 * Sizes the orthographic camera on Awake from the screen's physical height, never below
 * MinOrthoSize, and keeps the Inspector size so SetBaseCameraSize can restore it.
 */
using UnityEngine;

public class DpiOrtoCamera : MonoBehaviour
{
    public const int EditorDpi = 150;

    private float _baseCameraOrtoSize;

    public float OrthoSizeForOneInchHeight = 2f;

    public float MinOrthoSize = 7f;

    private void Awake()
    {
        camera.orthographic = true;
        _baseCameraOrtoSize = camera.orthographicSize;
        SetInchCameraSize();
    }

    public void SetInchCameraSize()
    {
        // Screen.dpi is 0 when unknown, so 150 is assumed; e.g. 1200 px at 300 dpi is 4 inches,
        // size max(7, 2*4) = 8.
        var dpi = Screen.dpi > 0 ? Screen.dpi : EditorDpi;
        var inchHeight = Screen.height/dpi;
        camera.orthographicSize = Mathf.Max(MinOrthoSize, OrthoSizeForOneInchHeight*inchHeight);
    }

    public void SetBaseCameraSize()
    {
        camera.orthographicSize = _baseCameraOrtoSize;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
