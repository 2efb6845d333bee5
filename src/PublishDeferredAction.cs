/// <summary>
/// Deferred action that holds an event to publish and reports its kind as Publish.
/// </summary>
public class PublishDeferredAction : IDeferredAction
{
    public IEvent Event;

    public PublishDeferredAction(IEvent @event)
    {
        Event = @event;
    }

    public DeferredActions ActionType()
    {
        return DeferredActions.Publish;
    }
}
