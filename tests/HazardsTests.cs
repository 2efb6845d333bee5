/*
 * Exercises the level hazards (saws, water, stone barriers and eaters) in level 1-1 or in scenes
 * built by the tests. Each hazard either sends the character back to the current way point and
 * counts a fail, or, like the teleport, moves it without one. Eaters are assembled in the same
 * child layout a level uses and built inactive. The tests then step time to walk an eater through
 * its open, wait and close phases, and to check the trap, the holder's rotation and the stairway's
 * spawning and removal.
 */
using UnityEngine;
using Xunit;

public class HazardsTests : GameTest
{
    /// <summary>
    /// Creates a 1 × 1 trigger box at (x, 1) and adds the given controller to it.
    /// </summary>
    private static GameObject Trigger<T>(string name, float x) where T : Component
    {
        var go = GameScenes.Box(GameScenes.Make(name, null, x, 1), 1, 1, true).gameObject;
        go.AddComponent<T>();
        return go;
    }

    [Fact]
    public void Saws_and_water_count_a_fail_and_respawn_at_the_last_way_point()
    {
        var character = PlayLevel(1, 1);
        character.transform.position = new Vector3(14, 1, 0);
        EngineHost.Trigger(character.gameObject, Find("Saw"));
        // The saw sends the character back to the level's way point at (0, 1, 0). It also counts
        // one fail and one death and plays the saw clip on the level controller's audio source.
        Assert.Equal(new Vector3(0, 1, 0), character.transform.position);
        Assert.Equal(1, AppModel.LevelModel.PlayerFails);
        Assert.Equal(1, AppModel.LevelState.CharacterDied);
        Assert.Equal("saw", Find("LevelController").GetComponent<AudioSource>().clip.name);

        var wayPoint = Trigger<WayPointController>("WayPoint2", 9);
        // Touching a new way point at x = 9 makes it the respawn point for later hazards.
        EngineHost.Trigger(character.gameObject, wayPoint);
        character.transform.position = new Vector3(13, 1, 0);
        EngineHost.Trigger(character.gameObject, Trigger<PortalController>("Water", 13));
        // Water sends the character to the newer way point and is counted as a drowning; the fail
        // count rises to 2.
        Assert.Equal(new Vector3(9, 1, 0), character.transform.position);
        Assert.Equal(1, AppModel.LevelState.CharacterDrowned);
        Assert.Equal("water", Find("LevelController").GetComponent<AudioSource>().clip.name);
        Assert.Equal(2, AppModel.LevelModel.PlayerFails);
        Run(0.1f);
        Assert.True(Find("PerfectGameSun").animation.isPlaying);
        // With two fails, the perfect-game sun's animation plays and the good-game sun's does not.
        Assert.False(Find("GoodGameSun").animation.isPlaying);
    }

    [Fact]
    public void After_a_level_reload_the_respawn_is_at_the_new_level_way_point()
    {
        var character = PlayLevel(1, 1);
        EngineHost.Trigger(character.gameObject, Find("Saw"));
        // The restart reloads the level, and the way point is then moved, so the next respawn must
        // come from the reloaded level.
        character = Restart();
        Find("WayPoint").transform.position = new Vector3(3, 2, 0);

        EngineHost.Trigger(character.gameObject, Find("Saw"));
        Assert.Equal(new Vector3(3, 2, 0), character.transform.position);
        // The fail count restarted with the level, so the saw after the reload counts as the first
        // fail.
        Assert.Equal(1, AppModel.LevelModel.PlayerFails);
    }

    [Fact]
    public void A_teleport_moves_the_character_without_a_fail()
    {
        var character = PlayLevel(1, 1);
        var exit = Trigger<TeleportExitController>("Exit", 30);
        Trigger<TeleportEnterController>("Enter", 3).GetComponent<TeleportEnterController>().ExitTeleport = exit.GetComponent<TeleportExitController>();
        EngineHost.Trigger(character.gameObject, Find("Enter"));
        // The enter teleport moves the character to its exit at (30, 1, 0) and counts no death.
        Assert.Equal(new Vector3(30, 1, 0), character.transform.position);
        Assert.Equal(0, AppModel.LevelState.CharacterDied);
    }

    [Fact]
    public void A_stone_barrier_cycles_and_sends_back_a_character_it_lands_on()
    {
        var character = PlayLevel(1, 1);
        var barrier = GameScenes.Box(GameScenes.Make("Barrier", null, 6, 3), 1, 1, false).gameObject.AddComponent<StoneBarrierController>();
        barrier.WayPoint = Find("WayPoint").GetComponent<WayPointController>();
        character.transform.position = new Vector3(6, 1, 0);
        Run(1.1f);
        // After 1.1 seconds the barrier has risen from y = 3 to y = 6. A collision there leaves
        // the character where it was.
        Assert.Equal(6, barrier.transform.position.y, 3);
        EngineHost.Collide(barrier.gameObject, character.gameObject, Vector3.up);
        Assert.Equal(new Vector3(6, 1, 0), character.transform.position);

        Run(1.5f);
        Assert.InRange(barrier.transform.position.y, 3.1f, 5.9f);
        EngineHost.Collide(barrier.gameObject, character.gameObject, Vector3.up);
        // Partway through its travel, between 3.1 and 5.9, a collision from above sends the
        // character back to the way point at (0, 1, 0).
        Assert.Equal(new Vector3(0, 1, 0), character.transform.position);
        Run(1);
        // One more second returns the barrier to its starting height of 3.
        Assert.Equal(3, barrier.transform.position.y, 3);
    }

    /// <summary>
    /// An eater as a level places one: jaws (Top, Bottom), eyes, back tile and stop collider.
    /// </summary>
    public static EaterController Eater(string name = "Eater")
    {
        var eater = GameScenes.Make(name);
        // Built inactive so the controller's startup finds all the children that are added below.
        eater.SetActive(false);
        GameScenes.Make("AudioSource", eater.transform).AddComponent<AudioSource>();
        var top = GameScenes.Make("Top", eater.transform);
        // The jaw's clip lasts 1 second and the bottom's lasts 0.5 seconds.
        GameScenes.Animated(top, "EaterJaw", 1);
        top.AddComponent<ActiveEaterPartController>();
        GameScenes.Make("LeftEye", top.transform).AddComponent<tk2dSprite>();
        GameScenes.Make("RightEye", top.transform).AddComponent<tk2dSprite>();
        GameScenes.Animated(GameScenes.Make("Bottom", eater.transform), "EaterBottom", 0.5f);
        GameScenes.Make("BackTile", eater.transform).AddComponent<tk2dTiledSprite>();
        GameScenes.Make("StopCollider", eater.transform);
        var controller = eater.AddComponent<EaterController>();
        // Both sounds last 0.2 seconds; the closing sound's length is what the later isPlaying
        // checks rely on.
        controller.CloasingSound = new AudioClip("closing", 0.2f);
        controller.HitCharacterSound = new AudioClip("hit", 0.2f);
        return controller;
    }

    [Fact]
    public void An_eater_opens_waits_closes_and_kills_only_while_closing()
    {
        var character = PlayLevel(1, 1);
        var eater = Eater();
        eater.gameObject.SetActive(true);
        var top = eater.transform.Find("Top").gameObject;
        character.transform.position = new Vector3(5, 1, 0);

        Run(0.5f);
        Assert.Equal(EaterController.EaterPosition.MovingUp, eater.CurrentPosition);
        EngineHost.Collide(top, character.gameObject, Vector3.up);
        // While the jaws are moving up, a collision with the top jaw costs no fail.
        Assert.Equal(0, AppModel.LevelModel.PlayerFails);
        Run(1);
        Assert.Equal(EaterController.EaterPosition.WaitInTop, eater.CurrentPosition);
        Run(1);
        // With the jaw clip at 1 second, the eater waits at the top from about 1.5 seconds and
        // moves down by 2.5 seconds.
        Assert.Equal(EaterController.EaterPosition.MovingDown, eater.CurrentPosition);
        EngineHost.Collide(top, character.gameObject, Vector3.up);
        Assert.Equal(1, AppModel.LevelModel.PlayerFails);
        // A collision while the jaws are closing counts a fail and sends the character to the way
        // point.
        Assert.Equal(new Vector3(0, 1, 0), character.transform.position);
        Run(1);
        Assert.Equal(EaterController.EaterPosition.WaitInBottom, eater.CurrentPosition);
        Assert.True(eater.transform.Find("Bottom").animation.isPlaying);
        Assert.True(top.transform.Find("LeftEye").gameObject.activeSelf);

        eater.Close();
        Run(0.1f);
        // Closing is done within 0.1 seconds and starts the closing sound.
        Assert.True(eater.IsClosed);
        var sound = eater.transform.Find("AudioSource").audio;
        Assert.True(sound.isPlaying);
        Run(0.25f);
        // At 0.35 seconds, past the 0.2-second clip, the sound has stopped.
        Assert.False(sound.isPlaying);
    }

    [Fact]
    public void An_eater_trap_waits_its_timeout_and_wakes_for_the_character()
    {
        var character = PlayLevel(1, 1);
        var eater = Eater("Trap");
        var trapAnimation = GameScenes.Animated(eater.gameObject, "TrapMove", 2);
        trapAnimation.playAutomatically = true;
        GameScenes.Box(eater.gameObject, 4, 4, true);
        GameScenes.Make("LeftHorn", eater.transform);
        GameScenes.Make("RightHorn", eater.transform);
        eater.gameObject.AddComponent<EaterTrapController>().StartMovingTimeout = 1;
        // The trap starts Opened and stays still until its 1-second timeout ends.
        eater.EaterState = EaterController.EaterStates.Opened;
        eater.gameObject.SetActive(true);

        Run(0.5f);
        Assert.False(trapAnimation.isPlaying);
        Run(0.6f);
        // Between 0.5 and 1.1 seconds the timeout passes and the trap's movement animation starts,
        // with the horns still at the origin.
        Assert.True(trapAnimation.isPlaying);
        Assert.Equal(new Vector3(0, 0), eater.transform.Find("LeftHorn").localPosition);

        Run(1.5f);
        Assert.Equal(EaterController.EaterPosition.MovingUp, eater.CurrentPosition);
        // A trigger enter by the character while the jaws are moving up.
        EngineHost.Trigger(character.gameObject, eater.gameObject);
        Run(0.6f);
        Assert.Equal(EaterController.EaterPosition.WaitInTop, eater.CurrentPosition);
        // 0.6 seconds later the eater waits at the top, and the left horn has risen to about 0.45
        // × 0.6 = 0.27, to one decimal place.
        Assert.Equal(0.45f * 0.6f, eater.transform.Find("LeftHorn").localPosition.y, 1);
        EngineHost.Trigger(character.gameObject, eater.gameObject, false);
        // A trigger exit by the character returns the trap to the Opened state.
        Assert.Equal(EaterController.EaterStates.Opened, eater.EaterState);
    }

    [Fact]
    public void An_eaters_holder_closes_its_eaters_rotates_and_reopens_them()
    {
        Scene(() =>
        {
            var holder = GameScenes.Make("Holder").AddComponent<EatersHolderController>();
            holder.EaterPeriodsToRotate = 1;
            // Both eaters are set as children of the holder, so they turn with it.
            holder.Eaters = new[] { Eater("Eater1"), Eater("Eater2") };
            foreach (var eater in holder.Eaters)
            {
                eater.transform.parent = holder.transform;
                eater.gameObject.SetActive(true);
            }
        });
        var holderTransform = Find("Holder").transform;
        Run(4.1f);
        // With one eater period before a turn, the eaters are closed by 4.1 seconds.
        Assert.Equal(EaterController.EaterStates.Closed, Find("Eater1").GetComponent<EaterController>().EaterState);
        Run(1);
        // One second later the holder is partway through its turn, with z between 300 and 350
        // degrees.
        Assert.InRange(holderTransform.eulerAngles.z, 300, 350);
        Run(1.1f);
        Assert.Equal(270, holderTransform.eulerAngles.z, 2);
        // The turn ends at 270 degrees, a quarter turn, and the eaters go back to the Dynamic
        // state.
        Assert.Equal(EaterController.EaterStates.Dynamic, Find("Eater2").GetComponent<EaterController>().EaterState);
    }

    [Fact]
    public void A_stairway_makes_an_eater_each_period_and_removes_finished_ones()
    {
        Scene(() =>
        {
            var stairway = GameScenes.Make("Stairway").AddComponent<EatersStairwayController>();
            stairway.EaterPrefab = Eater("Step").gameObject;
            stairway.EaterPrefab.AddComponent<Animation>();
            stairway.EatersAnimation = new AnimationClip("StairwayStep", 3);
            stairway.AllocationPeriod = 2;
            // One settings entry per step: the first gives an up-moving time of 2, the second 3.
            stairway.EaterSettings = new[] { new EaterSettings(2, 1, 1, 1, 0), new EaterSettings(3, 1, 1, 1, 0) };
        });
        var stairway = Find("Stairway").transform;
        Run(0.1f);
        Assert.Equal(1, stairway.childCount);
        // The first step appears at once and takes its up-moving time from the first settings
        // entry.
        Assert.Equal(2, stairway.GetChild(0).GetComponent<EaterController>().UpMovingTime);
        Run(2);
        Assert.Equal(2, stairway.childCount);
        // After one 2-second period a second step appears, using the next settings entry.
        Assert.Equal(3, stairway.GetChild(1).GetComponent<EaterController>().UpMovingTime);
        Run(1.5f);
        // By 3.6 seconds the first step has finished and been removed, leaving one child; the step
        // clip lasts 3 seconds.
        Assert.Equal(1, stairway.childCount);
    }
}
