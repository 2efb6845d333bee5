/*
 * Checks that Escape goes back one scene at a time, from a level to its chapter map and then to
 * the main menu, and that one more press there asks the application to quit.
 */
using UnityEngine;
using Xunit;

public class BackKeyTests : GameTest
{
    private static void Back()
    {
        EngineHost.PressKeys(KeyCode.Escape);
        EngineHost.Frame(Dt);
    }

    [Fact]
    public void Escape_goes_from_a_level_to_its_map_to_the_menu_and_then_quits()
    {
        Application.LoadLevel(Scenes.MainMenuScene);
        Run(0.1f);
        Tap("Chapter1");
        Run(0.1f);
        Tap("Level1");
        Run(0.1f);

        Back();
        Assert.Equal("Chapter1Map", Application.loadedLevelName);
        Back();
        Assert.Equal(Scenes.MainMenuScene, Application.loadedLevelName);
        Assert.False(EngineHost.QuitRequested);
        Back();
        Assert.True(EngineHost.QuitRequested);
    }
}
