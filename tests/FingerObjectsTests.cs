using UnityEngine;
using Xunit;

public class FingerObjectsTests : GameTest
{
    /// <summary>
    /// A finger bridge on the touch handlers' layer, as a level places one.
    /// </summary>
    public static FingerBridgeController Bridge(float x, float y)
    {
        var bridge = GameScenes.Make("Bridge", null, x, y);
        bridge.SetActive(false);
        bridge.layer = GameScenes.TouchHandlersLayer;
        GameScenes.Box(bridge, 3, 0.5f, false);
        GameScenes.Make("TouchHandler", bridge.transform);
        var controller = bridge.AddComponent<FingerBridgeController>();
        controller.ActiveView = GameScenes.Make("ActiveView", bridge.transform);
        bridge.SetActive(true);
        return controller;
    }
}
