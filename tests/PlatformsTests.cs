/*
 * Builds platforms by hand inside level 1 of chapter 1 and checks how each platform controller
 * moves and how it carries or drops the character. The Platform helper makes a 3 by 0.5 box with a
 * rigidbody and leaves it inactive, so a test can set fields before SetActive(true). Contacts are
 * driven with EngineHost.Trigger and EngineHost.Collide, and time with Run and single frames.
 * Positions are read after fixed spans of time, so the ranges in the asserts absorb the frame
 * step.
 */
using UnityEngine;
using Xunit;

public class PlatformsTests : GameTest
{
    /// <summary>
    /// isTrigger chooses whether the box is a trigger; most tests keep the default true, while the
    /// tilted platform uses a solid box.
    /// </summary>
    private static T Platform<T>(float x, float y, bool isTrigger = true) where T : Component
    {
        var platform = GameScenes.Make("Platform", null, x, y);
        platform.SetActive(false);
        platform.AddComponent<Rigidbody>();
        GameScenes.Box(platform, 3, 0.5f, isTrigger);
        var controller = platform.AddComponent<T>();
        return controller;
    }

    [Fact]
    public void A_moving_platform_travels_turns_back_and_carries_the_character()
    {
        var character = PlayLevel(1, 1);
        var platform = Platform<MovablePlatformController>(10, 0);
        // The platform moves 4 units right from x 10; the range 12 to 12.8 after one second means
        // it covered 2 to 2.8 units.
        platform.DestinationDelta = new Vector2(4, 0);
        platform.gameObject.AddComponent<MovablePlatformBackOnLooseCharacter>();
        platform.gameObject.SetActive(true);
        Run(1);
        Assert.InRange(platform.transform.position.x, 12, 12.8f);

        character.transform.position = new Vector3(platform.transform.position.x, 1, 0);
        // Entering the trigger makes the platform's rigidbody the character's moving parent. The
        // idle character then takes on the platform's velocity and gains more than 0.3 units in
        // 0.4 seconds.
        EngineHost.Trigger(character.gameObject, platform.gameObject);
        Assert.Equal(platform.rigidbody, character.MovingParent);
        var startX = character.transform.position.x;
        Run(0.4f);
        Assert.False(character.IsMoving);
        Assert.Equal(platform.rigidbody.velocity.x, character.rigidbody.velocity.x, 0);
        Assert.True(character.transform.position.x > startX + 0.3f);

        // Leaving clears the parent. The back-on-loose component must then bring the platform
        // within 0.1 of its start at 10 and send it out again by more than 0.3.
        EngineHost.Trigger(character.gameObject, platform.gameObject, false);
        Assert.Null(character.MovingParent);
        var nearest = platform.transform.position.x;
        for (var i = 0; i < 240; i++)
        {
            EngineHost.Frame(Dt);
            nearest = Mathf.Min(nearest, platform.transform.position.x);
        }
        Assert.InRange(nearest, 10, 10.1f);
        Assert.True(platform.transform.position.x > nearest + 0.3f);
    }

    [Fact]
    public void An_animated_platform_plays_its_clip_back_and_forth()
    {
        PlayLevel(1, 1);
        var platform = Platform<AnimatedMovablePlatform>(10, 0);
        platform.GetComponent<Animation>().clip = new AnimationClip("PlatformMove", 1);
        platform.AnimationMode = AnimatedMovablePlatform.AnimationPlayType.PingPong;
        // With a 0.5 s pause, the state is idle at 0.1 s and playing forward at 0.7 s. By 2.2 s,
        // ping-pong has turned it to negative speed.
        platform.PauseTime = 0.5f;
        platform.gameObject.SetActive(true);
        var state = platform.animation["PlatformMove"];
        Run(0.1f);
        Assert.False(state.playing);
        Run(0.6f);
        Assert.True(state.playing);
        Assert.True(state.speed > 0);
        Run(1.5f);
        Assert.True(state.playing);
        Assert.True(state.speed < 0);
    }

    [Fact]
    public void A_fall_platform_sinks_under_the_character_and_rises_back()
    {
        var character = PlayLevel(1, 1);
        var platform = Platform<FallPlatformController>(10, -1);
        // The platform sits under a Ledge parent at y 5 and gets a solid child box; the asserts
        // read its world y, which starts at -1.
        platform.transform.parent = GameScenes.Make("Ledge", null, 0, 5).transform;
        GameScenes.Box(GameScenes.Make("PlatformParts", platform.transform), 3, 0.5f, false);
        platform.gameObject.SetActive(true);
        Run(0.1f);
        character.transform.position = new Vector3(10, 1, 0);
        // With the character on it, the platform sinks from -1 to between -2.5 and -1.5 within two
        // seconds.
        EngineHost.Trigger(character.gameObject, platform.gameObject);
        Run(2);
        var sunk = platform.transform.position.y;
        Assert.InRange(sunk, -2.5f, -1.5f);

        var obstacle = GameScenes.Box(GameScenes.Make("Rock"), 1, 1, false).gameObject;
        // While a solid rock touches the platform, its height stays at the sunk value for half a
        // second.
        EngineHost.Trigger(obstacle, platform.gameObject);
        Run(0.5f);
        Assert.Equal(sunk, platform.transform.position.y, 3);
        EngineHost.Trigger(obstacle, platform.gameObject, false);

        // Once the character leaves, three seconds bring the platform back to -1, to one decimal
        // place.
        EngineHost.Trigger(character.gameObject, platform.gameObject, false);
        Run(3);
        Assert.Equal(-1, platform.transform.position.y, 1);
    }

    [Fact]
    public void A_materializing_platform_fades_out_drops_the_character_and_comes_back()
    {
        var character = PlayLevel(1, 1);
        var platform = GameScenes.Box(GameScenes.Make("Materialized", null, 10, 0), 3, 0.5f, false).gameObject;
        platform.SetActive(false);
        GameScenes.Make("Left", platform.transform).AddComponent<tk2dSprite>();
        var mid = GameScenes.Make("Mid", platform.transform);
        mid.AddComponent<tk2dTiledSprite>();
        // The three children are the sprites the controller works on; the middle one is tiled with
        // renderer bounds of 1 by 0.5, and the Right sprite's alpha is read at the end.
        mid.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(1, 0.5f, 1));
        GameScenes.Make("Right", platform.transform).AddComponent<tk2dSprite>();
        var controller = platform.AddComponent<MaterializedPlatformController>();
        controller.MaterializedTime = 1;
        controller.DematerializedTime = 1;
        platform.SetActive(true);
        Run(0.1f);

        character.transform.position = new Vector3(10, -0.2f, 0);
        // A hit from below, with the normal pointing down, puts the character under the platform
        // at y -1.25 rather than on top of it.
        EngineHost.Collide(character.gameObject, platform, -Vector3.up);
        Assert.Equal(-1.25f, character.transform.position.y, 3);
        character.transform.position = new Vector3(10, 1.25f, 0);
        // Two contacts from above followed by leaving the ground must still leave the character
        // grounded on the platform.
        EngineHost.Collide(character.gameObject, platform, Vector3.up);
        EngineHost.Collide(character.gameObject, platform, Vector3.up);
        EngineHost.Collide(character.gameObject, Find("Ground"), Vector3.up, "OnCollisionExit");
        Assert.True(character.IsGrounded);

        // With 1 s shown and 1 s hidden, by 2 s of level time the collider is off and the
        // character is no longer grounded. Two seconds later the collider is back and the sprite
        // is nearly opaque.
        Run(1.9f);
        Assert.False(platform.collider.enabled);
        Assert.False(character.IsGrounded);
        Run(2);
        Assert.True(platform.collider.enabled);
        Assert.True(platform.transform.Find("Right").GetComponent<tk2dSprite>().color.a > 0.9f);
    }

    [Fact]
    public void A_tilted_platform_levels_itself_unless_the_character_stands_on_it()
    {
        var character = PlayLevel(1, 1);
        var platform = Platform<CenteredPlatformController>(10, 0, false);
        platform.transform.localRotation = Quaternion.Euler(0, 0, 20);
        platform.gameObject.SetActive(true);
        // A character standing on the platform holds its 20 degree tilt.
        EngineHost.Collide(character.gameObject, platform.gameObject, Vector3.up);
        Run(1);
        Assert.Equal(20, platform.transform.eulerAngles.z, 2);

        EngineHost.Collide(character.gameObject, platform.gameObject, Vector3.up, "OnCollisionExit");
        // After the character steps off, three seconds level the platform; localRotation.z is the
        // quaternion component, which is 0 when level.
        Run(3);
        Assert.Equal(0, platform.transform.localRotation.z, 3);
    }

    [Fact]
    public void Temporary_platforms_linear_movers_and_eater_holders_carry_or_move()
    {
        var character = PlayLevel(1, 1);
        var temp = Platform<TempMovablePlatform>(10, 0);
        temp.gameObject.SetActive(true);
        var mover = Platform<LinearObjectMover>(20, 0);
        // At speed 2 the mover goes 2 units right, then 2 up. x is 21 after 0.5 s and 22 at 1.55
        // s, with y near 0.55 × 2 = 1.1 on the second leg. Within 120 more frames it is back
        // exactly at 20, 0.
        mover.MoveDeltas = new[] { new Vector2(2, 0), new Vector2(0, 2) };
        mover.MovingSpeed = 2;
        mover.gameObject.SetActive(true);
        var holder = Platform<MovableEaterCharacterHolder>(30, 0);
        holder.gameObject.SetActive(true);

        Run(0.5f);
        Assert.Equal(21, mover.transform.position.x, 1);
        Run(0.5f);
        // The temporary platform has moved 2 units, to x 12, after one second.
        Assert.Equal(12, temp.transform.position.x, 1);
        Run(0.55f);
        Assert.Equal(22, mover.transform.position.x);
        Assert.InRange(mover.transform.position.y, 0.9f, 1.4f);
        var back = false;
        for (var i = 0; i < 120; i++)
        {
            EngineHost.Frame(Dt);
            back |= mover.transform.position == new Vector3(20, 0, 0);
        }
        Assert.True(back);

        EngineHost.Trigger(character.gameObject, temp.gameObject);
        Assert.Equal(temp.rigidbody, character.MovingParent);
        // A later trigger replaces the moving parent, yet leaving the temporary platform still
        // clears it.
        EngineHost.Trigger(character.gameObject, holder.gameObject);
        Assert.Equal(holder.rigidbody, character.MovingParent);
        EngineHost.Trigger(character.gameObject, temp.gameObject, false);
        Assert.Null(character.MovingParent);
    }
}
