/// <summary>
/// Lists five spawn reasons: water, eater, saw, teleport or other, numbered zero to four.
/// </summary>
public enum SpawnReason
{
    Water,
    Eater,
    Saw,
    Teleport,
    Other
}
