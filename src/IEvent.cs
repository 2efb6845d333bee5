/// <summary>
/// Marker for everything published on the EventsBus.
/// </summary>
public interface IEvent
{
}
