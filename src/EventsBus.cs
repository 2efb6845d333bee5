using System;
using System.Collections.Generic;

/// <summary>
/// The game's event bus. Handlers run in the order they were added for the event's type. A Publish
/// or RemoveEventListener asked while handlers run is deferred until the current dispatch ends; a
/// handler added during a dispatch is first called by the next Publish.
/// </summary>
public static class EventsBus
{
    public delegate void Handler(IEvent @event);

    private static readonly Dictionary<Type, List<Handler>> _handlers = new Dictionary<Type, List<Handler>>();
    private static readonly Queue<IDeferredAction> _deferredActions = new Queue<IDeferredAction>();
    private static bool _isDispatching;

    public static void AddEventListener(Type eventType, Handler handler)
    {
        List<Handler> handlers;
        if (!_handlers.TryGetValue(eventType, out handlers))
            _handlers.Add(eventType, handlers = new List<Handler>());
        handlers.Add(handler);
    }

    public static void RemoveEventListener(Handler handler)
    {
        if (_isDispatching)
            _deferredActions.Enqueue(new RemoveDeferredAction(handler));
        else
            Remove(handler);
    }

    public static void Publish(IEvent @event)
    {
        _deferredActions.Enqueue(new PublishDeferredAction(@event));
        if (_isDispatching)
            return;

        _isDispatching = true;
        try
        {
            while (_deferredActions.Count > 0)
            {
                var action = _deferredActions.Dequeue();
                if (action.ActionType() == DeferredActions.Publish)
                    Dispatch(((PublishDeferredAction)action).Event);
                else
                    Remove(((RemoveDeferredAction)action).HandlerToRemove);
            }
        }
        finally
        {
            _isDispatching = false;
        }
    }

    public static void Clear()
    {
        _handlers.Clear();
        _deferredActions.Clear();
    }

    private static void Dispatch(IEvent @event)
    {
        List<Handler> handlers;
        if (!_handlers.TryGetValue(@event.GetType(), out handlers))
            return;
        // A snapshot, so handlers added meanwhile wait for the next Publish.
        foreach (var handler in handlers.ToArray())
            handler(@event);
    }

    private static void Remove(Handler handler)
    {
        foreach (var handlers in _handlers.Values)
            handlers.RemoveAll(h => h == handler);
    }
}
