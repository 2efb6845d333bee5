/*
 * Scales GUI layouts made for a 1024x768 reference screen to the current screen, either by putting
 * a uniform scale into GUI.matrix or by computing scaled Rects directly. Rect scaling combines a
 * scale mode for size, a position mode for placement, an optional centering correction and
 * anchors. The anchor math treats y as growing upward from a bottom-left origin, and the
 * Y-inverting helpers convert to the top-left GUI space. The remaining helpers crop text to a
 * label width, shrink a style's font, and project world points through a camera found by name.
 */
using UnityEngine;

public static class GUIUtils
{
    /// <summary>
    /// Reference resolution and DPI that all ratios are measured against; they are public and
    /// writable, so changing them changes every later scaling call.
    /// </summary>
    public static float NativeHeight = 768.0f;
    public static float NativeWidth = 1024.0f;
    public static float NativeDPI = 170.0f;

    public static float ResolutionRatioHeight()
    {
        // Integer screen size over the float reference gives a float ratio, e.g. a 1536-pixel-high
        // screen yields 2.
        return Screen.height / NativeHeight;
    }

    public static float ResolutionRatioWidth()
    {
        return Screen.width / NativeWidth;
    }

    public static void SetDpiGUIMatrix()
    {
        // A dpi of 0 means Unity could not read it; that case and screens denser than the
        // reference both fall back to height-only scaling.
        if (Screen.dpi > 0 && Screen.dpi <= NativeDPI)
        {
            // For example, dpi 85 on a 768-high screen gives 85 / 170 * 1 = 0.5.
            float ratio = Screen.dpi / NativeDPI * ResolutionRatioHeight();
            GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
                                       new Vector3(ratio, ratio, 1));
        }
        else
        {
            SetHeigthGUIMatrix();
        }
    }

    public static void SetHeigthGUIMatrix()
    {
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
                                   new Vector3(ResolutionRatioHeight(), ResolutionRatioHeight(), 1));
    }

    public static void SetWidthGUIMatrix()
    {
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
                                   new Vector3(ResolutionRatioWidth(), ResolutionRatioWidth(), 1));
    }

    /// <summary>
    /// Puts an identity scale into GUI.matrix, undoing the Set*GUIMatrix calls above for GUI drawn
    /// after it.
    /// </summary>
    public static void SetCleanGUIMatrix()
    {
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity,
                                   new Vector3(1, 1, 1));
    }

    /// <summary>
    /// Width follows the height ratio only for YProportionally, keeping the aspect; every other
    /// mode, XYProportionally included, uses the width ratio.
    /// </summary>
    public static float WidthScale(GUITextureScaleModes scaleMode)
    {
        return scaleMode == GUITextureScaleModes.YProportionally ?
            ResolutionRatioHeight() : ResolutionRatioWidth();
    }

    /// <summary>
    /// Mirror of WidthScale, so XYProportionally stretches each axis on its own: on a 2048x768
    /// screen a 100x50 rect becomes 200x50.
    /// </summary>
    public static float HightScale(GUITextureScaleModes scaleMode)
    {
        return scaleMode == GUITextureScaleModes.XProportionally ?
            ResolutionRatioWidth() : ResolutionRatioHeight();
    }

    /// <summary>
    /// Picks the mode for scaling a rect's position: ParentOrScale takes the parent's mode when one
    /// is passed and otherwise the rect's own, the three explicit modes map to the same-named scale
    /// mode, and any other value falls back to scaleMode.
    /// </summary>
    private static GUITextureScaleModes PositionModeToScaleMode(GUITexturePositionModes positionMode,
        GUITextureScaleModes scaleMode, GUITextureScaleModes? parentScaleMode)
    {
        switch (positionMode)
        {
            case GUITexturePositionModes.ParentOrScale:
                return parentScaleMode.HasValue ? parentScaleMode.Value : scaleMode;
            case GUITexturePositionModes.XProportionally:
                return GUITextureScaleModes.XProportionally;
            case GUITexturePositionModes.YProportionally:
                return GUITextureScaleModes.YProportionally;
            case GUITexturePositionModes.XYProportionally:
                return GUITextureScaleModes.XYProportionally;
            default:
                return scaleMode;          
        }
    }

    /// <summary>
    /// With parentMode true it moves from the rect's bottom-left origin to the anchor point; with
    /// false it subtracts, giving the origin of a rect whose anchor point sits at rect.x, rect.y.
    /// Rect (100, 50, 40, 20) with MidCenter yields (120, 60) in parent mode and (80, 40)
    /// otherwise.
    /// </summary>
    private static Vector2 RectPositionForAnchor(Rect rect, GUITextureAnchors anchor, bool parentMode)
    {
        int multipleter = parentMode ? 1 : -1;
        switch (anchor)
        {
            case GUITextureAnchors.MidTop:
                return new Vector2(rect.x + multipleter * rect.width / 2f, rect.y + multipleter * rect.height);
            case GUITextureAnchors.MidCenter:
                return new Vector2(rect.x + multipleter * rect.width / 2f, rect.y + multipleter * rect.height / 2f);
            case GUITextureAnchors.MidBottom:
                return new Vector2(rect.x + multipleter * rect.width / 2f, rect.y);
            case GUITextureAnchors.RightTop:
                return new Vector2(rect.x + multipleter * rect.width, rect.y + multipleter * rect.height);
            case GUITextureAnchors.RightCenter:
                return new Vector2(rect.x + multipleter * rect.width, rect.y + multipleter * rect.height / 2);
            case GUITextureAnchors.RightBottom:
                return new Vector2(rect.x + multipleter * rect.width, rect.y);
            case GUITextureAnchors.LeftTop:
                return new Vector2(rect.x, rect.y + multipleter * rect.height);
            case GUITextureAnchors.LeftCenter:
                return new Vector2(rect.x, rect.y + multipleter * rect.height / 2);
            // LeftBottom and any unlisted anchor leave the origin unchanged.
            default:
                return new Vector2(rect.x, rect.y);
        }
    }

    public static Vector2 ScreenPositionForAnchor(GUITextureAnchors anchor)
    {
        // For example, RightTop on a 1920x1080 screen gives (1920, 1080).
        return RectPositionForAnchor(new Rect(0, 0, Screen.width, Screen.height), anchor, true);
    }

    public static Rect ScaleRectToCurrentResolution(Rect rect, GUITextureScaleModes scaleMode,
        GUITextureCorrections correction)
    {
        // A LeftBottom anchor means rect.x and rect.y are taken as the rect's bottom-left corner.
        return ScaleRectToCurrentResolution(rect, scaleMode, GUITexturePositionModes.ParentOrScale,
                                            correction, GUITextureAnchors.LeftBottom);
    }

    public static Rect ScaleRectToCurrentResolutionForScreen(
        Rect rect, GUITextureScaleModes scaleMode, GUITexturePositionModes positionMode,
        GUITextureCorrections correction, GUITextureAnchors anchor, GUITextureAnchors parentAnchor)
    {
        // The scaled rect is offset from this screen point, so rect's position is read relative to
        // that corner or edge of the screen.
        Vector2 parentPosition = ScreenPositionForAnchor(parentAnchor);
        Rect rectInScreenCoordinates = ScaleRectToCurrentResolution(
            rect, scaleMode, positionMode, 
            correction, anchor);
        return new Rect(parentPosition.x + rectInScreenCoordinates.x, 
                        parentPosition.y + rectInScreenCoordinates.y,
                        rectInScreenCoordinates.width, 
                        rectInScreenCoordinates.height);
    }

    public static Rect ScaleRectToCurrentResolution(Rect rect, GUITextureScaleModes scaleMode, 
        GUITexturePositionModes positionMode, GUITextureCorrections correction, GUITextureAnchors anchor)
    {
        // Position is always scaled per axis by the raw width and height ratios, whatever the
        // scale mode; only the size follows the mode.
        Vector2 position = RectPositionForAnchor(rect, anchor, false);
        float widthScale = WidthScale(scaleMode);
        float heightScale = HightScale(scaleMode);
        GUITextureScaleModes positionScaleMode = PositionModeToScaleMode(positionMode, scaleMode, null);
        // Correction values other than these two give 0, i.e. no shift.
        float correctionCoef = correction == GUITextureCorrections.StandartCorrection ? 0.5f :
            correction == GUITextureCorrections.DoubleCorrection ? 1 : 0;
        // When the size keeps its aspect through the height ratio, x shifts by part of the gap
        // between stretched and kept width. On 2048x768, rect (100, 0, 200, 50) in YProportionally
        // with StandartCorrection gets x = 200 + 200 * (2 - 1) * 0.5 = 300 and width 200, so its
        // centre lands at 400, where a stretched rect's centre would be.
        float widthCorrection = positionScaleMode == GUITextureScaleModes.YProportionally ? rect.width *
            (ResolutionRatioWidth() - ResolutionRatioHeight()) * correctionCoef : 0;
        // Same shift on y when the size keeps its aspect through the width ratio.
        float heightCorrection = positionScaleMode == GUITextureScaleModes.XProportionally ? rect.height *
            (ResolutionRatioHeight() - ResolutionRatioWidth()) * correctionCoef : 0;
        return new Rect(position.x * ResolutionRatioWidth() + widthCorrection,
            position.y * ResolutionRatioHeight() + heightCorrection, 
            rect.width * widthScale, rect.height * heightScale);
    }

    public static Rect ScaleRectToCurrentResolutionInParentCoordinates(
        Rect rect, GUITextureScaleModes scaleMode, GUITextureCorrections correction,
        Rect scaledParentRect, GUITextureScaleModes parentScaleMode)
    {
        return ScaleRectToCurrentResolutionInParentCoordinates(
            rect, scaleMode, GUITexturePositionModes.ParentOrScale, correction, scaledParentRect,
            parentScaleMode, GUITextureAnchors.LeftBottom, GUITextureAnchors.LeftBottom);
    }

    /// <summary>
    /// Only width and height come from ScaleRectToCurrentResolution; the position is rebuilt as the
    /// anchor-adjusted offset scaled by the position mode, with ParentOrScale following
    /// parentScaleMode, and added to parentAnchor's point on the parent rect, so no correction
    /// shift reaches it.
    /// </summary>
    public static Rect ScaleRectToCurrentResolutionInParentCoordinates(
        Rect rect, GUITextureScaleModes scaleMode, GUITexturePositionModes positionMode, GUITextureCorrections correction,
        Rect scaledParentRect, GUITextureScaleModes parentScaleMode, GUITextureAnchors anchor, GUITextureAnchors parentAnchor)
    {
        Vector2 positionInScaledParent = RectPositionForAnchor(rect, anchor, false);
        Rect scaledRect = ScaleRectToCurrentResolution(rect, scaleMode, positionMode, correction, GUITextureAnchors.LeftBottom);
        GUITextureScaleModes positionScaleMode = PositionModeToScaleMode(positionMode, scaleMode, parentScaleMode);
        // scaledParentRect must already be in current-resolution pixels, as it is not scaled
        // again.
        Vector2 parentAnchorPosition = RectPositionForAnchor(scaledParentRect, parentAnchor, true);
        return new Rect(
            parentAnchorPosition.x + positionInScaledParent.x * WidthScale(positionScaleMode), 
            parentAnchorPosition.y + positionInScaledParent.y * HightScale(positionScaleMode), 
            scaledRect.width, scaledRect.height);
    }

    public static void TransformGuiTexture(GUITexture texture, GUITextureScaleModes scaleMode,
        GUITextureCorrections correction)
    {
        // Overwrites pixelInset, so each further call scales the already scaled inset again.
        texture.pixelInset = ScaleRectToCurrentResolution(texture.pixelInset, scaleMode, correction);
    }

    public static void TransformGuiTexture(GUITexture texture, GUITextureScaleModes scaleMode)
    {
        texture.pixelInset = ScaleRectToCurrentResolution(
            texture.pixelInset, scaleMode, GUITextureCorrections.StandartCorrection);
    }

    public static void TransformGuiTexture(GUITexture texture)
    {
        // Defaults to XProportionally size with StandartCorrection.
        TransformGuiTexture(texture, GUITextureScaleModes.XProportionally);
    }
    
    public static Vector2 Vector2WithInvertedY(Vector2 vector)
    {
        // Flips y between the bottom-left origin of Input and the top-left origin of GUI; y 700 on
        // a 768-high screen becomes 68.
        return new Vector2(vector.x, Screen.height - vector.y);
    }

    public static Rect RectWithInvertedY(Rect rect)
    {
        // Subtracting the height too keeps the rect over the same pixels: (0, 700, 10, 50) on a
        // 768-high screen becomes (0, 18, 10, 50).
        return new Rect(rect.x, Screen.height - rect.y - rect.height, rect.width, rect.height);
    }

    public static Rect RectWithoutResolutionRatioWidth(Rect rect)
    {
        // All four values, y and height included, are divided by the width ratio, mapping screen
        // pixels into the space drawn under SetWidthGUIMatrix.
        return new Rect(rect.x / ResolutionRatioWidth(), rect.y / ResolutionRatioWidth(), 
                        rect.width / ResolutionRatioWidth(), rect.height / ResolutionRatioWidth());
    }

    public static GUITexture GetChildGUITexture(Component component, string childName)
    {
        return component.transform.FindChild(childName).guiTexture;
    }

    /// <summary>
    /// Returns str unchanged when it fits; otherwise returns the longest fitting prefix, shortened
    /// by three characters, with "..." appended.
    /// </summary>
    public static string GetCroppedString(GUIStyle guiStyleLabel, string str, float labelWidth)
    {
        float strWidth = guiStyleLabel.CalcSize(new GUIContent(str)).x;
        if (strWidth <= labelWidth)
        {
            return str;
        }
        var sb = new System.Text.StringBuilder();
        sb.Append(str);
        // The first guess assumes width grows in proportion to length: 40 characters measuring 400
        // in a 200-wide label give 20.
        int croppedStringIndex = (int)(str.Length / (strWidth / labelWidth));
        // If the guess fits, it grows one character at a time while the next prefix still fits;
        // otherwise it shrinks until the prefix fits.
        if (guiStyleLabel.CalcSize(new GUIContent(sb.ToString(0, croppedStringIndex))).x <= labelWidth)
        {
            while (guiStyleLabel.CalcSize(new GUIContent(sb.ToString(0, croppedStringIndex + 1))).x <= labelWidth)
            {
                croppedStringIndex++;
            }
        }
        else
        {
            do
            {
                croppedStringIndex--;
            } while (guiStyleLabel.CalcSize(new GUIContent(sb.ToString(0, croppedStringIndex))).x > labelWidth);
        }
        // At most the first three characters give way to the dots, so a very narrow label gets "...".
        croppedStringIndex = Mathf.Max(0, croppedStringIndex - 3);
        return sb.ToString(0, croppedStringIndex) + "...";
    }

    /// <summary>
    /// Lowers fontSize on the passed style itself, one point at a time, until str fits or the size
    /// is 1. Every user of that style sees the change. Returns true only if it shrank.
    /// </summary>
    public static bool GetCroppedFont(GUIStyle guiStyleLabel, string str, float labelWidth)
    {
        float strWidth = guiStyleLabel.CalcSize(new GUIContent(str)).x;
        if (strWidth <= labelWidth)
        {
            return false;
        }
        // The size always drops at least once, because the width check above has already failed.
        do
        {
            guiStyleLabel.fontSize--;
        } while (guiStyleLabel.fontSize > 1 && guiStyleLabel.CalcSize(new GUIContent(str)).x > labelWidth);
        return true;
    }
    
    public static Vector3 WorldToScreenPoint(string cameraName, Vector3 vector)
    {
        // Uses the first enabled camera whose name matches exactly; with no match the result is
        // Vector3.zero, which callers cannot tell apart from a real point at the screen origin.
        foreach (Camera gameCamera in Camera.allCameras)
        {
            if (gameCamera.name == cameraName)
            {
                return gameCamera.WorldToScreenPoint(vector);
            }
        }
        return Vector3.zero;
    }
}
