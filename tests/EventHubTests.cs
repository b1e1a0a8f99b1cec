/*
 * Exercises the static EventHub. A listener registered under a key gets the sender, key and args
 * of each dispatch until it is unregistered. A listener that unregisters itself while being called
 * does not stop the others from hearing that event. A dispatch to a key nobody registered does not
 * throw. All tests share the hub, so each test uses its own key.
 */
using System;
using Calnevan.Events;
using Xunit;

public class EventHubTests
{
    class Listener : IEventListener
    {
        public int Calls; public object Sender; public string Key; public EventArgs Args;
        public void HandleEvent(object sender, string key, EventArgs args) { Calls++; Sender = sender; Key = key; Args = args; }
    }

    [Fact]
    public void RegisteredListenerGetsEventsUntilUnregistered()
    {
        var l = new Listener(); var sender = new object(); var args = new EventArgs();
        EventHub.RegisterEvent("hub.test.a", l);
        EventHub.DispatchEvent(sender, "hub.test.a", args);
        Assert.Equal((1, sender, "hub.test.a", args), (l.Calls, l.Sender, l.Key, l.Args));
        EventHub.UnregisterEvent("hub.test.a", l);
        EventHub.DispatchEvent(sender, "hub.test.a", args);
        Assert.Equal(1, l.Calls);
    }

    class Leaver : IEventListener
    {
        public int Calls;
        /// <summary>
        /// Removing itself from inside HandleEvent changes the key's listener set while the hub is
        /// still dispatching to it.
        /// </summary>
        public void HandleEvent(object sender, string key, EventArgs args) { Calls++; EventHub.UnregisterEvent(key, this); }
    }

    [Fact]
    public void ListenerThatUnregistersItselfDuringDispatchLetsTheOthersHearIt()
    {
        var leaver = new Leaver(); var l = new Listener();
        EventHub.RegisterEvent("hub.test.b", leaver);
        EventHub.RegisterEvent("hub.test.b", l);
        EventHub.DispatchEvent(this, "hub.test.b", EventArgs.Empty);
        EventHub.DispatchEvent(this, "hub.test.b", EventArgs.Empty);
        // The leaver heard only the first dispatch and l heard both, so the self-removal took
        // effect for the second dispatch without making l miss the first.
        Assert.Equal((1, 2), (leaver.Calls, l.Calls));
    }

    [Fact]
    public void DispatchWithoutListenerIsQuiet()
    {
        // This passes as long as no exception is thrown.
        EventHub.DispatchEvent(this, "hub.test.nobody", EventArgs.Empty);
    }
}
