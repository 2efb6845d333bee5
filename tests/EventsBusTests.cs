/*
 * Tests the event bus: handlers registered for an event type run in the order they were added and
 * only for that type, and Clear drops them all. Publishes, removals and additions requested inside
 * a handler are held until the running dispatch ends.
 */
using System.Collections.Generic;
using Xunit;

public class EventsBusTests : GameTest
{
    [Fact]
    public void Handlers_of_the_event_type_run_in_order_and_Clear_drops_them()
    {
        var calls = new List<string>();
        EventsBus.AddEventListener(typeof(StarGainedEvent), e => calls.Add("first"));
        EventsBus.AddEventListener(typeof(StarGainedEvent), e => calls.Add("second"));
        EventsBus.AddEventListener(typeof(LevelFinishedEvent), e => calls.Add("finish"));

        EventsBus.Publish(new StarGainedEvent());
        Assert.Equal(new[] { "first", "second" }, calls);

        EventsBus.Clear();
        // Nothing runs after Clear, so the count stays at the two calls from before.
        EventsBus.Publish(new StarGainedEvent());
        Assert.Equal(2, calls.Count);
    }

    [Fact]
    public void Publish_and_remove_asked_during_a_dispatch_wait_for_it_to_end()
    {
        var calls = new List<string>();
        EventsBus.Handler second = e => calls.Add("second");
        EventsBus.AddEventListener(typeof(StarGainedEvent), e =>
        {
            calls.Add("first");
            EventsBus.Publish(new LevelFinishedEvent());
            EventsBus.RemoveEventListener(second);
            EventsBus.AddEventListener(typeof(StarGainedEvent), late => calls.Add("late"));
        });
        EventsBus.AddEventListener(typeof(StarGainedEvent), second);
        EventsBus.AddEventListener(typeof(LevelFinishedEvent), e => calls.Add("finish"));

        EventsBus.Publish(new StarGainedEvent());
        // The handler removed mid-dispatch still runs, and "finish" comes after it because the
        // nested publish waits for the StarGained dispatch to end.
        Assert.Equal(new[] { "first", "second", "finish" }, calls);

        calls.Clear();
        // A lambda that was never registered is passed here; the later assert shows the registered
        // handlers are untouched.
        EventsBus.RemoveEventListener(e => { });
        EventsBus.Publish(new StarGainedEvent());
        // The first handler publishes again, so "finish" still comes last. The removed handler is
        // gone, and the one added during the earlier dispatch now runs.
        Assert.Equal(new[] { "first", "late", "finish" }, calls);
    }
}
