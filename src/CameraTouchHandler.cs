/*
 * Pans and pinch-zooms an orthographic camera while keeping its view inside the ViewRect box.
 * Start measures the view in world units, derives the zoom range, then listens for camera mode
 * changes that resize the view. ProcessTouch drags the camera with one finger. ProcessMultiTouch
 * changes orthographicSize from the change in finger spread. Both end in UpdateCameraPosition,
 * which clamps the position. Any size change must be followed by OnCameraResized so the cached
 * half size and the clamp stay in step.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraTouchHandler : AdvancedGameBehaviour
{
    /// <summary>
    /// Level bounds in world units as (left x, top y, right x, bottom y), as drawn by OnDrawGizmos
    /// and used by the clamp.
    /// </summary>
    public Vector4 ViewRect = new Vector4(-50.0f, 50.0f, 50.0f, -12.0f);
    public const float CameraZoomFactor = 5.0f;

    private float _screenDiagonal;
    private const float AddOrthoOnViewMode = 1.5f;
    /// <summary>
    /// Upper cap on orthographicSize, whatever the ViewRect allows.
    /// </summary>
    private const float MaxOrhtoFactor = 15.0f;

    DpiOrtoCamera _dpiOrtoCamera;

    float _gameOrtho;
    float _orthoMin;
    float _orthoMax;

    Vector2 _cameraHalfSizeInWorldCoordinates;
    Vector3 _startWorldPos;
    Vector3 _startCameraPos;

    void Awake()
    {
        _dpiOrtoCamera = GetComponent<DpiOrtoCamera>();
        // Screen diagonal in pixels, used to make pinch distances independent of resolution.
        _screenDiagonal = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
    }

    void Start()
    {
        Vector3 screenLeftBottom = camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 screenRightTop = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        // Half the visible width and height in world units, taken from the screen corners.
        _cameraHalfSizeInWorldCoordinates = (screenRightTop - screenLeftBottom) / 2.0f;

        // The size at start is the most zoomed-in size allowed.
        _orthoMin = camera.orthographicSize;
        // The largest size that still fits the box: the view scales linearly with size, so the
        // limit is size times box extent over view extent. Example: size 5, a view of 17.8 by 10
        // units and a box of 100 by 62 give 28.1 and 31, and the cap of 15 wins.
        float orthoMaxX = camera.orthographicSize * (ViewRect.z - ViewRect.x) / (_cameraHalfSizeInWorldCoordinates.x * 2);
        float orthoMaxY = camera.orthographicSize * (ViewRect.y - ViewRect.w) / (_cameraHalfSizeInWorldCoordinates.y * 2);
        _orthoMax = Mathf.Min(
            orthoMaxX,
            orthoMaxY,
            MaxOrhtoFactor
        );

        EventsBus.AddEventListener(typeof(CameraModeChangedEvent), @event =>
        {
            CameraModeChangedEvent modeChanged = @event as CameraModeChangedEvent;

            switch (modeChanged.CameraMode)
            {
                case CameraModes.Game:
                    _dpiOrtoCamera.SetInchCameraSize();
                    break;
                default:
                    // Non-game modes zoom out by AddOrthoOnViewMode, never past _orthoMax.
                    camera.orthographicSize = Mathf.Min(_orthoMax, _orthoMin + AddOrthoOnViewMode);
                    break;
            }

            // Both branches change the size, so the half size and position are recomputed.
            OnCameraResized();
        });
    }

    void OnCameraResized()
    {
        Vector3 screenLeftBottom = camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 screenRightTop = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        _cameraHalfSizeInWorldCoordinates = (screenRightTop - screenLeftBottom) / 2.0f;
        UpdateCameraPosition(transform.position);
    }

    /// <summary>
    /// Clamps each axis so the view edges stay inside ViewRect. If the view is wider than the box,
    /// the lower bound exceeds the upper one and Min picks the right or top limit.
    /// </summary>
    void UpdateCameraPosition(Vector3 position)
    {
        float x = Mathf.Min(
            Mathf.Max(ViewRect.x + _cameraHalfSizeInWorldCoordinates.x, position.x),
            ViewRect.z - _cameraHalfSizeInWorldCoordinates.x
        );

        float y = Mathf.Min(
            Mathf.Max(ViewRect.w + _cameraHalfSizeInWorldCoordinates.y, position.y),
            ViewRect.y - _cameraHalfSizeInWorldCoordinates.y
        );
        transform.position = new Vector3(x, y, transform.position.z);
    }

    public void ProcessTouch(InputUtils.TouchInfo touch)
    {
        switch (touch.Phase)
        {
            case TouchPhase.Began:
                _startCameraPos = transform.position;
                // Despite the name, this holds the screen position of the first touch; it is
                // converted to world space on each move.
                _startWorldPos = touch.Position;
                break;
            case TouchPhase.Moved:
                // The world distance the finger moved is subtracted from the start position, so
                // the content stays under the finger. In an orthographic view this difference does
                // not depend on where the camera currently is.
                UpdateCameraPosition(_startCameraPos + camera.ScreenToWorldPoint(_startWorldPos) - camera.ScreenToWorldPoint(touch.Position));
                break;
            default: break;
        }
    }

    public void ProcessMultiTouch(InputUtils.TouchInfo touch1, InputUtils.TouchInfo touch2)
    {
        // Zoom is recomputed only when at least one finger moved.
        if (touch1.Phase != TouchPhase.Moved && touch2.Phase != TouchPhase.Moved)
            return;

        float distance = (touch2.Position - touch1.Position).magnitude;
        // Finger spread in the previous frame, from each position minus its delta.
        float prevDistance = (touch2.Position - touch2.DeltaPosition - (touch1.Position - touch1.DeltaPosition)).magnitude;
        float delta = distance - prevDistance;
        float deltaRelative = delta / _screenDiagonal;

        // Spreading the fingers shrinks the size (zooms in). Example: a spread 100 pixels wider on
        // a 2000 pixel diagonal is 0.05; times 5 times a range of 10, the size shrinks by 2.5,
        // then is clamped to the range.
        float orthoNew = camera.orthographicSize - deltaRelative * CameraZoomFactor * (_orthoMax - _orthoMin);
        camera.orthographicSize = Mathf.Max(_orthoMin, Mathf.Min(_orthoMax, orthoNew));

        OnCameraResized(); //resize camera position, do not move camera out of level box
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;

        Gizmos.DrawLine(new Vector3(ViewRect.x, ViewRect.y), new Vector3(ViewRect.z, ViewRect.y));
        Gizmos.DrawLine(new Vector3(ViewRect.z, ViewRect.y), new Vector3(ViewRect.z, ViewRect.w));
        Gizmos.DrawLine(new Vector3(ViewRect.x, ViewRect.y), new Vector3(ViewRect.x, ViewRect.w));
        Gizmos.DrawLine(new Vector3(ViewRect.x, ViewRect.w), new Vector3(ViewRect.z, ViewRect.w));
    }
}
