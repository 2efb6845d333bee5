/*
 * Runs the console program on scripted input, checks the status lines it prints, then starts it
 * again on the same save.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Feeds the input to Program.Main, captures its output, and restores standard output
    /// afterwards. Only lines starting with [ are kept; each holds a scene name and the money and
    /// sun totals.
    /// </summary>
    private static string[] Start(string input)
    {
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        try
        {
            Program.Main();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return output.ToString().Split('\n').Where(line => line.StartsWith("[")).ToArray();
    }

    [Fact]
    public void The_start_plays_level_1_from_the_menu_and_a_second_start_continues_the_save()
    {
        var lines = Start("tap Chapter1\ntap Level1\nswipe right\nreach Star\nreach Coin\nreach FinishPoint\n");
        Assert.Equal("[MainMenuScene] money 0, suns: chapter 1 0, chapter 2 0", lines[0]);
        Assert.Equal("[Chapter1Map] money 0, suns: chapter 1 0, chapter 2 0", lines[1]);
        // Playing level 1 takes the star and the coin, giving money 1 and 3 suns in chapter 1.
        Assert.Equal("[chapter1_level1_0] money 1, suns: chapter 1 3, chapter 2 0", lines.Last());

        // The engine is reset but the save path is kept, so a start with no input prints only the
        // menu line with the saved totals.
        var save = EngineHost.PersistentDataPath;
        Db.Close();
        EngineHost.Reset();
        EngineHost.PersistentDataPath = save;
        Assert.Equal(new[] { "[MainMenuScene] money 1, suns: chapter 1 3, chapter 2 0" }, Start(""));
    }
}
