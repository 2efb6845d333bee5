/*
 * Runs sample and demo components on bare objects. The mover and rotator go out and back, the info
 * label's link is recorded by the host as opened when clicked, and the demo buttons spin an object
 * and reload the scene.
 */
using UnityEngine;
using Xunit;

public class DemoTests : GameTest
{
    [Fact]
    public void Samples_move_and_rotate_back_and_forth_and_the_info_opens_its_link()
    {
        var mover = GameScenes.Make("Mover");
        mover.AddComponent<MoveSample>();
        var rotator = GameScenes.Make("Rotator");
        rotator.AddComponent<RotateSample>();
        GameScenes.Make("Info").AddComponent<SampleInfo>();

        Run(0.1f);
        Assert.Equal(0, mover.transform.position.x);
        var turned = 0f;
        for (var i = 0; i < 60; i++)
        {
            EngineHost.Frame(Dt);
            // The largest z of the rotated up vector reaches 1 only if, at some frame, the
            // rotation turns up fully onto the z axis.
            turned = Mathf.Max(turned, (rotator.transform.rotation * Vector3.up).z);
        }
        Assert.Equal(2, mover.transform.position.x, 2);
        Run(1);
        Assert.Equal(0, mover.transform.position.x, 2);
        Assert.Equal(1, turned, 2);

        Assert.Contains(EngineHost.Drawn, d => d.Text == "http://itween.pixelplacement.com");
        EngineHost.Click("http://itween.pixelplacement.com");
        EngineHost.Frame(Dt);
        Assert.Equal(new[] { "http://itween.pixelplacement.com" }, EngineHost.OpenedUrls);
    }

    [Fact]
    public void Demo_buttons_spin_and_reload()
    {
        Scene(() =>
        {
            GameScenes.Make("Spinner").AddComponent<tk2dDemoButtonController>();
            GameScenes.Make("Reloader").AddComponent<tk2dDemoReloadController>();
        });
        var spinner = Find("Spinner");
        spinner.SendMessage("SpinLeft");
        Run(2);
        Assert.Equal(8, spinner.transform.eulerAngles.y, 1);
        spinner.SendMessage("StopSpinning");
        Run(1);
        // The angle is unchanged a second after StopSpinning, which shows the spin stops without
        // coasting.
        Assert.Equal(8, spinner.transform.eulerAngles.y, 1);

        Find("Reloader").SendMessage("Reload");
        // Reload rebuilds the scene, so Find returns a fresh spinner at angle 0.
        Assert.Equal(0, Find("Spinner").transform.eulerAngles.y);
        Assert.Equal("TestScene", Application.loadedLevelName);
    }
}
