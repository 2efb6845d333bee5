/*
 * Drives the touch-controlled level pieces (bridge, lift, raft and catapult) with simulated
 * touches inside a loaded level. Each piece is built inactive with a body box and a child
 * TouchHandler box on the touch handlers' layer. The tests then check how its collider switches
 * between trigger and solid, and how it moves in response to drags and releases.
 */
using UnityEngine;
using Xunit;

public class FingerObjectsTests : GameTest
{
    /// <summary>
    /// Builds a piece at (x, y) with a body box and a child TouchHandler box of the same size, and
    /// returns the added controller. The object is left inactive so the caller can assign views or
    /// limits before activating it.
    /// </summary>
    private static T Finger<T>(string name, float x, float y, float width, float height, bool withBody = true) where T : BaseFingerObject
    {
        var finger = GameScenes.Make(name, null, x, y);
        // The object stays inactive while components are added, so the controller's startup runs
        // only after the caller has set its fields and called SetActive(true).
        finger.SetActive(false);
        finger.layer = GameScenes.TouchHandlersLayer;
        // Lift and raft pieces get a kinematic rigidbody; the bridge and the catapult pass
        // withBody false and have none.
        if (withBody) finger.AddComponent<Rigidbody>().isKinematic = true;
        GameScenes.Box(finger, width, height, false);
        // The touch area is a separate child collider, so the catapult test can resize it without
        // changing the body box.
        GameScenes.Box(GameScenes.Make("TouchHandler", finger.transform), width, height, false);
        return finger.AddComponent<T>();
    }

    /// <summary>
    /// A finger bridge on the touch handlers' layer, as a level places one.
    /// </summary>
    public static FingerBridgeController Bridge(float x, float y)
    {
        var bridge = Finger<FingerBridgeController>("Bridge", x, y, 3, 0.5f, false);
        bridge.ActiveView = GameScenes.Make("ActiveView", bridge.transform);
        bridge.gameObject.SetActive(true);
        return bridge;
    }

    /// <summary>
    /// Converts a world point to screen pixels through the main camera, because touches are given
    /// in screen coordinates.
    /// </summary>
    private static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

    /// <summary>
    /// A finger dragged from one world point to another in small steps, then lifted.
    /// </summary>
    private static void Drag(Vector3 from, Vector3 to, bool lift = true)
    {
        var start = OnScreen(from);
        var end = OnScreen(to);
        Touch(TouchPhase.Began, start);
        // Ten Moved frames each advance one tenth of the way. Each frame reports a tenth of the
        // total screen offset as its delta, so a 2-unit world drag moves about 0.2 units per
        // frame.
        for (var step = 1; step <= 10; step++) Touch(TouchPhase.Moved, start + (end - start) * (step / 10f), (end - start) / 10);
        if (lift) Touch(TouchPhase.Ended, end);
    }

    [Fact]
    public void A_touched_bridge_turns_solid_and_a_lift_follows_the_finger_and_falls_back()
    {
        PlayLevel(1, 1);
        var bridge = Bridge(3, -1);
        var activations = 0;
        var deactivations = 0;
        EventsBus.AddEventListener(typeof(FingerObjectActivated), e => activations++);
        EventsBus.AddEventListener(typeof(FingerObjectDeactivated), e => deactivations++);
        Run(0.1f);
        // While untouched, the bridge's collider is a trigger, so it does not hold the character.
        Assert.True(bridge.collider.isTrigger);

        Touch(TouchPhase.Began, OnScreen(bridge.transform.position));
        // A Stationary frame keeps the finger down. The next asserts show the bridge solid, its
        // active view shown and one activation published.
        Touch(TouchPhase.Stationary, OnScreen(bridge.transform.position));
        Assert.False(bridge.collider.isTrigger);
        Assert.True(bridge.ActiveView.activeSelf);
        Assert.Equal(1, activations);
        Touch(TouchPhase.Ended, OnScreen(bridge.transform.position));
        Run(0.1f);
        Assert.True(bridge.collider.isTrigger);
        // The level state counts one bridge activation after the first touch has been lifted.
        Assert.Equal(1, AppModel.LevelState.BridgeActivated);
        Touch(TouchPhase.Began, OnScreen(bridge.transform.position));
        Run(0.1f);
        Assert.False(bridge.Touched);
        // A fresh touch on the bridge is never held or lifted. After the run the bridge is not
        // touched, and the deactivation count has reached two.
        Assert.Equal(2, deactivations);

        var lift = Finger<FingerLiftController>("Lift", -3, -3, 2, 1);
        lift.ActiveView = GameScenes.Make("ActiveView", lift.transform);
        lift.LimitView = GameScenes.Make("LimitView", lift.transform);
        lift.gameObject.SetActive(true);
        Run(0.1f);
        // The finger is not lifted (lift is false), so the lift is still held while the next
        // asserts run.
        Drag(lift.transform.position, lift.transform.position + new Vector3(0, 2), false);
        Run(0.05f);
        // After a 2-unit upward drag from y = -3, the held lift sits between -1 and 0. It is
        // solid, and its limit view is shown.
        Assert.InRange(lift.transform.position.y, -1, 0);
        Assert.False(lift.collider.isTrigger);
        Assert.True(lift.LimitView.activeSelf);

        Touch(TouchPhase.Ended, OnScreen(lift.transform.position));
        Run(0.5f);
        // Half a second after release the lift is still above -1. One more second brings it back
        // to exactly -3, and it becomes a trigger again.
        Assert.True(lift.transform.position.y > -1);
        Run(1);
        Assert.Equal(-3, lift.transform.position.y);
        Assert.True(lift.collider.isTrigger);
    }

    [Fact]
    public void A_raft_drags_one_way_with_its_rider_and_snaps_back()
    {
        var character = PlayLevel(1, 1);
        var raft = Finger<FingerRaftController>("Raft", 3, -1, 3, 0.5f);
        raft.MaxDistance = 3;
        raft.gameObject.SetActive(true);
        Run(0.1f);
        character.transform.position = new Vector3(3, 0.5f, 0);
        // Places the character on top of the raft and reports a collision with an upward normal
        // between them.
        EngineHost.Collide(character.gameObject, raft.gameObject, Vector3.up);

        Drag(raft.transform.position, raft.transform.position - new Vector3(1, 0), false);
        // A 1-unit drag to the left leaves the raft at x = 3, so it only moves one way.
        Assert.Equal(3, raft.transform.position.x);
        Touch(TouchPhase.Ended, OnScreen(raft.transform.position));

        Drag(raft.transform.position, raft.transform.position + new Vector3(2, 0), false);
        Assert.Equal(5, raft.transform.position.x, 1);
        // A 2-unit drag to the right carries both the raft and its rider to x ≈ 5, to one decimal
        // place, within the MaxDistance of 3.
        Assert.Equal(5, character.transform.position.x, 1);
        Assert.False(raft.collider.isTrigger);
        Touch(TouchPhase.Ended, OnScreen(raft.transform.position));
        Run(0.1f);
        // A tenth of a second after release, the raft is back at its start x and is a trigger
        // again.
        Assert.Equal(3, raft.transform.position.x);
        Assert.True(raft.collider.isTrigger);
    }

    [Fact]
    public void A_catapult_flings_the_character_inside_it()
    {
        var character = PlayLevel(1, 1);
        var catapult = Finger<FingerCatapultController>("Catapult", 0, -1, 2, 4, false);
        // The catapult's body is made a trigger so the character can be inside it.
        catapult.collider.isTrigger = true;
        // Only the child TouchHandler box is shrunk to 2 × 2. Touches register there while the 2 ×
        // 4 body keeps its size.
        catapult.transform.Find("TouchHandler").GetComponent<BoxCollider>().size = new Vector3(2, 2, 1);
        catapult.gameObject.SetActive(true);
        Run(0.1f);
        Drag(new Vector3(0, -1), new Vector3(0, 0));
        // With no character inside, a full drag leaves the character's vertical velocity at zero.
        Assert.Equal(0, character.rigidbody.velocity.y);

        EngineHost.Trigger(character.gameObject, catapult.gameObject);
        var start = OnScreen(new Vector3(0, -1));
        Touch(TouchPhase.Began, start);
        // A single Moved frame whose delta is the screen offset from y = -1 to y = -0.1, while the
        // character is inside.
        Touch(TouchPhase.Moved, OnScreen(new Vector3(0, -0.1f)), OnScreen(new Vector3(0, -0.1f)) - start);
        // The fling sets the character's upward velocity to 11.25, checked to two decimal places.
        Assert.Equal(11.25f, character.rigidbody.velocity.y, 2);
    }
}
