/*
 * Declares the option sets for placing a GUI texture: nine anchors, five position modes, three
 * scale modes and three correction levels.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public enum GUITextureAnchors
{
    LeftBottom,
    LeftCenter,
    LeftTop,
    MidTop,
    MidCenter,
    MidBottom,
    RightTop,
    RightCenter,
    RightBottom
}

public enum GUITexturePositionModes
{
    ParentOrScale,
    Scale,
    XProportionally,
    YProportionally,
    XYProportionally
}

public enum GUITextureScaleModes
{
    XProportionally,
    YProportionally,
    XYProportionally
}

public enum GUITextureCorrections
{
    ZeroCorrection,
    StandartCorrection,
    DoubleCorrection
}

/// <summary>
/// With no access modifier this struct is internal, pairing a Rect with an int.
/// </summary>
struct NumberInfo
{
    public Rect Rect;
    public int Number;
}
