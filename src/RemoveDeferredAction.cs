/// <summary>
/// Deferred action that holds an EventsBus handler to remove and reports its kind as Remove.
/// </summary>
public class RemoveDeferredAction : IDeferredAction
{
    public EventsBus.Handler HandlerToRemove;

    public RemoveDeferredAction(EventsBus.Handler handlerToRemove)
    {
        HandlerToRemove = handlerToRemove;
    }

    public DeferredActions ActionType()
    {
        return DeferredActions.Remove;
    }
}
