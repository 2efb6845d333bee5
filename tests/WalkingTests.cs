/*
 * Checks how the character walks in response to simulated input. Each test loads level 1-1, sends
 * swipes and touches through the GameTest helpers and advances time with Run. It then checks the
 * movement flags, the sprite clip, velocity, facing and sounds. Falling and landing are simulated
 * by sending collision events against the "Ground" object.
 */
using UnityEngine;
using Xunit;

public class WalkingTests : GameTest
{
    [Fact]
    public void A_swipe_walks_a_touch_stops_and_holding_still_stops_completely()
    {
        var character = PlayLevel(1, 1);
        var animator = character.GetComponent<tk2dSpriteAnimator>();
        Swipe(20);
        Run(0.5f);
        Assert.True(character.IsMoving);
        Assert.Equal(CharacterController.WalkingClipName, animator.ClipName);
        // The third argument is a precision, so the velocity only has to match 3 to one decimal
        // place.
        Assert.Equal(3, character.rigidbody.velocity.x, 1);
        Assert.True(character.transform.position.x > 1);

        var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Touch(TouchPhase.Began, center);
        Assert.False(character.IsMoving);
        Assert.Equal(CharacterController.IdleClipName, animator.ClipName);
        // The touch stops walking at once, but the body keeps its speed until the touch is held.
        Assert.Equal(3, character.rigidbody.velocity.x, 1);
        for (var i = 0; i < 15; i++) Touch(TouchPhase.Stationary, center);
        // Fifteen stationary touch frames are enough to bring the velocity to exactly zero.
        Assert.Equal(Vector3.zero, character.rigidbody.velocity);
        Touch(TouchPhase.Ended, center);

        Swipe(-20);
        Assert.True(character.IsMoving);
        // Walking left mirrors the sprite, so localScale.x becomes -1.
        Assert.Equal(-1, character.transform.localScale.x);
    }

    [Fact]
    public void Short_or_vertical_swipes_do_not_walk()
    {
        var character = PlayLevel(1, 1);
        // A 20-unit swipe walks in the other tests, so 10 units stays below the threshold.
        Swipe(10);
        Assert.False(character.IsMoving);
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Touch(TouchPhase.Began, start);
        // This drag of (30, 60) is mostly vertical.
        Touch(TouchPhase.Moved, start + new Vector2(30, 60));
        Assert.False(character.IsMoving);
    }

    [Fact]
    public void Falling_and_landing_switch_animation_and_sound()
    {
        var character = PlayLevel(1, 1);
        var animator = character.GetComponent<tk2dSpriteAnimator>();
        var ground = Find("Ground");
        EngineHost.Collide(character.gameObject, ground, Vector3.up, "OnCollisionExit");
        Assert.False(character.IsGrounded);
        Assert.Equal(CharacterController.StartFallingClipName, animator.ClipName);
        Assert.Equal("falling", character.audio.clip.name);
        Swipe(30);
        // A swipe made while airborne does not start walking.
        Assert.False(character.IsMoving);
        Run(0.4f);
        Assert.Equal(CharacterController.FallingClipName, animator.ClipName);

        character.rigidbody.position = new Vector3(0, -0.5f, 0);
        EngineHost.Collide(character.gameObject, ground, Vector3.up);
        Assert.Equal(CharacterController.IdleClipName, animator.ClipName);
        Assert.Equal("landing", character.audio.LastOneShot.name);
        // One fall followed by one landing raises the CharacterFly counter to 1.
        Assert.Equal(1, AppModel.LevelState.CharacterFly);
    }

    [Fact]
    public void A_touch_on_a_touch_handler_under_the_character_goes_to_it()
    {
        var character = PlayLevel(1, 1);
        Swipe(20);
        var bridge = FingerObjectsTests.Bridge(2, -1);
        Run(0.1f);

        Touch(TouchPhase.Began, Camera.main.WorldToScreenPoint(bridge.transform.position));
        Assert.True(bridge.Touched);
        Assert.True(character.IsMoving);
        Touch(TouchPhase.Ended, Camera.main.WorldToScreenPoint(bridge.transform.position));
        Touch(TouchPhase.Began, Camera.main.WorldToScreenPoint(bridge.transform.position + new Vector3(3, 0)));
        // A touch on empty ground 3 units past the bridge reaches the character and stops it.
        Assert.False(character.IsMoving);
    }
}
