using System;

using UnityEngine;
using Object = UnityEngine.Object;

// Flags for tile info
[Flags]
public enum tk2dTileFlags
{
    None = 0,
    // leave some space for game specific flags
    FlipX = 1 << 24,
    FlipY = 1 << 25,
    /// <summary>
    /// FlipX, FlipY and Rot90 use separate bits 24 to 26, so they combine freely with |.
    /// </summary>
    Rot90 = 1 << 26,
}
