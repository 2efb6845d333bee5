/// <summary>
/// Names two deferred action kinds, Remove and Publish, which IDeferredAction reports.
/// </summary>
public enum DeferredActions
{
    Remove,
    Publish
}
