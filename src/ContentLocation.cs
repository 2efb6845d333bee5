/// <summary>
/// Names two content locations, Internal and External, numbered zero and one.
/// </summary>
public enum ContentLocation
{
    Internal,
    External
}
