/*
 * Translates one touch into commands for the CharacterController on the same object. After the
 * level loads, it converts the character's sprite width to screen pixels and requires a horizontal
 * drag of 30% of that width before walking starts. A new touch stops the walk, and a touch held
 * still for 0.2 s while grounded stops the character completely.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterTouchController : AdvancedGameBehaviour
{
    public const float MoveTouchLenchCharacterPercent = 0.3f;
    public const float StationaryTouchTimeForStoping = 0.2f;

    public Camera ViewCamera;

    private CharacterController _characterController;
    private float _touchXLenghtToMoveCharacter;

    void Awake()
    {
        _characterController = GetComponent<CharacterController>();
    }

    public override void OnLevelLoaded()
    {
        var sprite = GetComponent<tk2dSprite>();
        // Corner points are projected through ViewCamera, so the threshold reflects the camera
        // zoom at load time only.
        var botLeftWidth = ViewCamera.WorldToScreenPoint(transform.position - sprite.GetBounds().size/2);
        var topRightWidth = ViewCamera.WorldToScreenPoint(transform.position + sprite.GetBounds().size/2);
        var width = topRightWidth.x - botLeftWidth.x;
        Debug.Log("Character width = " + width);
        // For example, a character 100 pixels wide on screen needs a 30-pixel horizontal drag.
        _touchXLenghtToMoveCharacter = width * MoveTouchLenchCharacterPercent;
    }

    public void ProcessTouch(InputUtils.TouchInfo touch)
    {
        switch (touch.Phase)
        {
            case TouchPhase.Moved:
                var diffPoint = touch.Position - touch.StartPosition;
                var isHoriz = Mathf.Abs(diffPoint.x) > Mathf.Abs(diffPoint.y);
                if (!isHoriz) break;
                // The drag is measured from the touch start, so every Moved event past the
                // threshold calls GoForward or GoBackward again, which replays the walk start and
                // counts another move.
                if (diffPoint.x > _touchXLenghtToMoveCharacter)
                {
                    _characterController.GoForward();
                }
                else if (diffPoint.x < -_touchXLenghtToMoveCharacter)
                {
                    _characterController.GoBackward();
                }
                break;
            case TouchPhase.Began:
                Debug.Log("Began touch");
                _characterController.Stop();
                break;
            case TouchPhase.Stationary:
                if (touch.PhaseTime >= StationaryTouchTimeForStoping
                    && _characterController.IsGrounded)
                    _characterController.StopCompletely();
                break;
        }
    }

    void Update()
    {
        TempControls();
    }

    void TempControls()
    {
    }
}
