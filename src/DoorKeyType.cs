/// <summary>
/// Lists three door key colours, Violet, Blue and Green, numbered zero to two.
/// </summary>
public enum DoorKeyType
{
    Violet,
    Blue,
    Green
}
