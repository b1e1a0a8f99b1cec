using System;

namespace Calnevan.Events
{
    /// <summary>
    /// Receives the events that EventHub dispatches for the keys it registered.
    /// </summary>
    public interface IEventListener
    {
        void HandleEvent(object sender, string key, EventArgs args);
    }
}
