/*
 * Tests for the doors and gates a character meets: a key door, a cactus door that opens in stages,
 * the cactus eyes' idle cycle, and a gate that opens only from chosen sides. The test host reaches
 * each door by a trigger contact, and the test judges it by part positions, renderers or sprites
 * after running frames.
 */
using UnityEngine;
using Xunit;

public class DoorsTests : GameTest
{
    [Fact]
    public void A_key_door_opens_for_its_collected_key_only()
    {
        var character = PlayLevel(1, 1).gameObject;
        var door = Find("KeyDoor").transform.Find("Door");
        var closedY = door.position.y;

        // Without the key the door must not move, even after 1.5 s.
        EngineHost.Trigger(character, Find("KeyDoor"));
        Run(1.5f);
        Assert.Equal(closedY, door.position.y);

        EngineHost.Trigger(character, Find("Key"));
        EngineHost.Trigger(character, Find("KeyDoor"));
        Run(0.5f);
        Assert.InRange(door.position.y, closedY + 0.5f, closedY + 1.5f);
        Run(1);
        // The door is expected to rise 2 units in total, passing through the middle band at 0.5 s.
        Assert.Equal(closedY + 2, door.position.y, 4);
    }

    [Fact]
    public void The_cactus_door_opens_in_three_parts()
    {
        var character = PlayLevel(1, 1).gameObject;
        var door = GameScenes.SunDoor();
        door.GetComponent<CactusDoorController>().KeyType = DoorKeyType.Green;
        GameScenes.Box(door, 1, 4, true);
        Run(0.1f);
        // The green key is added straight to the model instead of being collected.
        AppModel.LevelModel.CollectedKeys.Add(DoorKeyType.Green);
        EngineHost.Trigger(character, door);

        Run(0.6f);
        Assert.Equal("Mid", door.transform.Find("Mid").Find("Top").parent.name);
        Run(3);
        var bottom = door.transform.Find("Bottom");
        Assert.Equal(bottom, door.transform.Find("Bottom").Find("Mid").parent);
        Assert.False(bottom.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void The_cactus_eyes_show_look_both_ways_and_hide()
    {
        Scene(() => GameScenes.SunDoor());
        var eyes = Find("Eyes").transform;
        var seen = "";
        for (var i = 0; i < 600; i++)
        {
            EngineHost.Frame(Dt);
            var left = eyes.Find("leftEye");
            var state = !left.gameObject.activeSelf ? "hidden" : left.GetComponent<tk2dSprite>().FlipX ? "right" : "left";
            // A state is appended only when it differs from the last one, so seen lists the
            // transitions in order.
            if (!seen.EndsWith(state)) seen += " " + state;
        }
        Assert.StartsWith(" hidden left right hidden left right", seen);
    }

    private static GatewayController Gate(bool openFromTop, bool openFromBottom)
    {
        var gate = GameScenes.Box(GameScenes.Make("Gate", null, 5, 3), 2, 1, true).gameObject;
        // The gate sits at x 5, so its left half starts at 4.5 and its right half at 5.5.
        GameScenes.Make("LeftGate", gate.transform, -0.5f);
        GameScenes.Make("RightGate", gate.transform, 0.5f);
        var controller = gate.AddComponent<GatewayController>();
        controller.OpenFromTop = openFromTop;
        controller.OpenFromBottom = openFromBottom;
        return controller;
    }

    [Fact]
    public void A_gate_opens_from_its_allowed_side_only()
    {
        var character = PlayLevel(1, 1).gameObject;
        var gate = Gate(true, false);
        Run(0.1f);
        EngineHost.Trigger(character, gate.gameObject);
        Run(2);
        Assert.Equal(4.5f, gate.transform.Find("LeftGate").position.x);

        // At y 5 the character is above the gate at y 3, the side this gate allows. Each half then
        // moves 1.5 outward, to 3 and 7.
        character.transform.position = new Vector3(5, 5, 0);
        EngineHost.Trigger(character, gate.gameObject);
        Run(2);
        Assert.Equal(3, gate.transform.Find("LeftGate").position.x, 4);
        Assert.Equal(7, gate.transform.Find("RightGate").position.x, 4);
    }
}
