/*
 * Checks the GUI helpers against simulated screen sizes and DPI. It covers rect scaling by scale
 * mode, anchor and correction, GUI matrices, text and font cropping, projecting world points
 * through a named camera, and number labels drawn from a digit strip. It also runs the temporary
 * menu, whose clicks load levels, and the FPS counter's one-second windows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuiHelperTests : GameTest
{
    [Fact]
    public void Rects_scale_by_anchor_mode_and_correction()
    {
        // A 2048 × 768 screen with zero DPI, used by every rect assert in this test.
        EngineHost.SetScreen(2048, 768, 0);
        var rect = GUIUtils.ScaleRectToCurrentResolution(new Rect(100, 100, 100, 50), GUITextureScaleModes.YProportionally,
                                                         GUITexturePositionModes.ParentOrScale, GUITextureCorrections.StandartCorrection, GUITextureAnchors.LeftBottom);
        // The screen height is 768, so Y-proportional scaling keeps the size, and the standard
        // correction with a left-bottom anchor moves x from 100 to 250.
        Assert.Equal(new Rect(250, 100, 100, 50), rect);

        rect = GUIUtils.ScaleRectToCurrentResolution(new Rect(100, 100, 40, 20), GUITextureScaleModes.XYProportionally,
                                                     GUITexturePositionModes.Scale, GUITextureCorrections.ZeroCorrection, GUITextureAnchors.MidCenter);
        // On this screen, XY-proportional scaling doubles the width from 40 to 80 and keeps the
        // height at 20. With the mid-centre anchor, the position becomes (160, 90).
        Assert.Equal(new Rect(160, 90, 80, 20), rect);

        rect = GUIUtils.ScaleRectToCurrentResolutionForScreen(new Rect(-50, -20, 50, 20), GUITextureScaleModes.YProportionally,
                                                              GUITexturePositionModes.Scale, GUITextureCorrections.ZeroCorrection, GUITextureAnchors.LeftBottom, GUITextureAnchors.RightTop);
        // Negative offsets from a right-top screen anchor place a 50 × 20 rect at x = 1948 and y =
        // 748 on the 2048 × 768 screen.
        Assert.Equal(new Rect(1948, 748, 50, 20), rect);

        rect = GUIUtils.ScaleRectToCurrentResolutionInParentCoordinates(new Rect(10, 10, 20, 20), GUITextureScaleModes.YProportionally,
                                                                        GUITextureCorrections.ZeroCorrection, new Rect(100, 100, 200, 200), GUITextureScaleModes.XProportionally);
        Assert.Equal(new Rect(120, 120, 20, 20), rect);
        // Inverting y gives 768 − 10 − 30 = 728, so the rect keeps its size and is measured from
        // the other edge.
        Assert.Equal(new Rect(10, 758 - 30, 20, 30), GUIUtils.RectWithInvertedY(new Rect(10, 10, 20, 30)));
        // On this screen every component is halved: 10 becomes 5, 20 becomes 10 and 30 becomes 15.
        Assert.Equal(new Rect(5, 5, 10, 15), GUIUtils.RectWithoutResolutionRatioWidth(new Rect(10, 10, 20, 30)));

        var texture = GameScenes.Make("Logo").AddComponent<GUITexture>();
        texture.pixelInset = new Rect(10, 10, 100, 100);
        GUIUtils.TransformGuiTexture(texture);
        // The texture's inset is doubled in size, from 100 to 200, and moved to (20, −40).
        Assert.Equal(new Rect(20, -40, 200, 200), texture.pixelInset);
    }

    [Fact]
    public void GUI_matrices_follow_dpi_height_or_width()
    {
        EngineHost.SetScreen(2048, 1536, 85);
        GUIUtils.SetDpiGUIMatrix();
        // At 85 DPI the matrix leaves points unchanged. At 300 DPI it scales them by 2. The width
        // matrix on a 1024-wide screen is again the identity.
        Assert.Equal(new Vector3(100, 100), GUI.matrix.MultiplyPoint3x4(new Vector3(100, 100)));
        EngineHost.SetScreen(2048, 1536, 300);
        GUIUtils.SetDpiGUIMatrix();
        Assert.Equal(new Vector3(200, 200), GUI.matrix.MultiplyPoint3x4(new Vector3(100, 100)));
        EngineHost.SetScreen(1024, 1536, 300);
        GUIUtils.SetWidthGUIMatrix();
        Assert.Equal(new Vector3(100, 100), GUI.matrix.MultiplyPoint3x4(new Vector3(100, 100)));
    }

    [Fact]
    public void Strings_and_fonts_are_cropped_to_fit()
    {
        var style = new GUIStyle();
        Assert.Equal("short", GUIUtils.GetCroppedString(style, "short", 60));
        // A string that does not fit is cut and ends with "...". At width 60 only "ab" is kept; at
        // 240, seventeen letters are kept.
        Assert.Equal("ab...", GUIUtils.GetCroppedString(style, "abcdefghij", 60));
        Assert.Equal("abcdefghijklmnopq...", GUIUtils.GetCroppedString(style, "abcdefghijklmnopqrstuvwxyz", 240));
        // When even one letter plus the dots would not fit, only "..." is returned.
        Assert.Equal("...", GUIUtils.GetCroppedString(style, "abcdefghij", 20));
        Assert.False(GUIUtils.GetCroppedFont(style, "abcde", 60));
        // GetCroppedFont returns false when the text fits, and true after it has lowered the
        // style's font size. For ten letters at width 60 the size becomes 6.
        Assert.True(GUIUtils.GetCroppedFont(style, "abcdefghij", 60));
        Assert.Equal(6, style.fontSize);
        Assert.True(GUIUtils.GetCroppedFont(style, new string('a', 100), 50));
        // A hundred letters in width 50 bring the font size down to 1.
        Assert.Equal(1, style.fontSize);
    }

    [Fact]
    public void World_points_reach_the_screen_through_the_named_camera_and_digits_are_drawn_from_the_glyphs()
    {
        Scene(() =>
        {
            // An orthographic camera with size 5 at x = 10, so the 768-pixel screen height covers
            // 10 world units, or 76.8 pixels per unit.
            GameScenes.Make("Map Camera", null, 10, 0, -10).AddComponent<Camera>().orthographicSize = 5;
            var child = GameScenes.Make("Holder");
            GameScenes.Make("Badge", child.transform).AddComponent<GUITexture>();
        });
        // A point one unit above the camera's centre lands 76.8 pixels above the screen centre,
        // and z is its distance of 10 from the camera.
        Assert.Equal(new Vector3(512, 384 + 76.8f, 10), GUIUtils.WorldToScreenPoint("Map Camera", new Vector3(10, 1)));
        // A camera name that is not in the scene gives Vector3.zero instead of a screen point.
        Assert.Equal(Vector3.zero, GUIUtils.WorldToScreenPoint("Other", new Vector3(10, 1)));
        Assert.NotNull(GUIUtils.GetChildGUITexture(Find("Holder").transform, "Badge"));

        var label = new NumderLabel(new Rect(0, 0, 700, 50), 407);
        EngineHost.Frame(Dt);
        label.Draw();
        // The digits of 407 are drawn from the last one first, each with texture x equal to digit
        // / 10 (0.7, 0, 0.4). The first glyph fills the rightmost 50 pixels of the 700-wide rect.
        Assert.Equal(new[] { 0.7f, 0, 0.4f }, EngineHost.Drawn.Select(d => d.TexCoords.x).ToArray());
        Assert.Equal(new Rect(650, 0, 50, 50), EngineHost.Drawn[0].Rect);
    }

    [Fact]
    public void The_temporary_menu_opens_levels_and_the_level_Menu_button_returns_to_it()
    {
        EngineHost.AddScene("TempMainMenuScene", () => GameScenes.Make("Menu").AddComponent<TempMainMenuGUI>());
        Application.LoadLevel("TempMainMenuScene");
        EngineHost.Frame(Dt);
        // The menu keeps the screen awake and draws 40 items in its first frame.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(40, EngineHost.Drawn.Count);

        // A click at (260, 160) loads scene chapter1_level11 and sets LevelId to 13.
        EngineHost.Click(new Vector2(260, 160));
        EngineHost.Frame(Dt);
        Assert.Equal("chapter1_level11", Application.loadedLevelName);
        Assert.Equal(13, AppModel.LevelId);

        GameScenes.Make("LevelMenu").AddComponent<TempLevelGUI>();
        EngineHost.Frame(Dt);
        // The height factor 768 / 768 is 1 here, so this clicks 10 pixels right of x = 300, which
        // is where the level menu's Menu button sits and which returns to the temporary menu.
        EngineHost.Click(new Vector2(300 * 768 / 768f + 10, 30));
        EngineHost.Frame(Dt);
        Assert.Equal("TempMainMenuScene", Application.loadedLevelName);

        Application.LoadLevel(Scenes.ChapterMapScene(1));
        GameScenes.Make("LevelMenu").AddComponent<TempLevelGUI>();
        EngineHost.Frame(Dt);
        EventsBus.Publish(new LevelFinishedEvent());
        EngineHost.Frame(Dt);
        // On a chapter map, once a level-finished event has been published, the level menu no
        // longer draws its Menu label.
        Assert.DoesNotContain(EngineHost.Drawn, d => d.Text == "Menu");
    }

    [Fact]
    public void The_FPS_display_counts_frames_in_one_second_windows()
    {
        var fps = GameScenes.Make("FPS").AddComponent<FPSDisplayScript>();
        // Runs 1.2 seconds in 0.05-second frames, which completes only the first one-second
        // window.
        EngineHost.Run(1.2f, 0.05f);
        Assert.Equal(21, fps.lastFPS);
        // The counter reports 21 for that window and draws only that line.
        Assert.Equal("FPS: 21", EngineHost.Drawn.Single().Text);
    }
}
