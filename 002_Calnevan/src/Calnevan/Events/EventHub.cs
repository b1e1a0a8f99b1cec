using System;
using System.Collections.Generic;
using UnityEngine;
using Calnevan.Utils;

namespace Calnevan.Events
{
	/// <summary>
	/// EventHub
	/// 
    /// A publish-subscribe mechanism - a singleton. Any event related code,
    /// can register itself to the eventhub and listen to eventhub. Eventhub would
    /// invoke HandleEvent provided by {@code IEventListener} to notify the event to
    /// the registered listeners.
	/// </summary>
	public class EventHub
	{
        /// <summary>
        /// Static table, so registrations last across scene loads; listeners must unregister or
        /// they stay referenced.
        /// </summary>
        private static Dictionary<string, List<IEventListener>> s_EventListenerTable = new Dictionary<string, List<IEventListener>>();

        /// <summary>
        /// Registers listener to event key.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="listener">Listener.</param>
        public static void RegisterEvent(string key, IEventListener listener)
        {
            // A new key gets an empty list the first time a listener registers for it.
            if (!s_EventListenerTable.ContainsKey(key))
            {
                s_EventListenerTable.Add(key, new List<IEventListener>());
            }

            // Duplicate registrations are not checked, so a listener added twice is notified twice
            // per dispatch.
            s_EventListenerTable[key].Add(listener);
        }

        /// <summary>
        /// Unregisters listener to corresponding event
        /// </summary>
        /// <param name="key">Key of event to unregister</param>
        /// <param name="listener">Registered listener</param>
        public static void UnregisterEvent(string key, IEventListener listener)
        {
            List<IEventListener> listenerList = null;
            if (s_EventListenerTable.TryGetValue(key, out listenerList))
            {
                // Removes only one occurrence, and leaves an empty list in place under the key.
                listenerList.Remove(listener);
            }
        }

        private static int GetTotalNumberOfEventListeners()
        {
            int count = 0;

            foreach (KeyValuePair<string, List<IEventListener>> pair in s_EventListenerTable)
            {
                count = count + pair.Value.Count;
            }

            return count;
        }

		/// <summary>
		/// Dispatches the event to all registered listeners
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="key">Key.</param>
		/// <param name="args">Arguments.</param>
        public static void DispatchEvent(object sender, string key, EventArgs args)
        {
            List<IEventListener> listenerList = null;
            if (s_EventListenerTable.TryGetValue(key, out listenerList))
            {
                // A copy is enumerated, so a listener may register or unregister on the same key from
                // inside HandleEvent; the change holds from the next dispatch.
                foreach (IEventListener listener in listenerList.ToArray())
                {
                    listener.HandleEvent(sender, key, args);
                }
            }
        }
    }
}
