using System;
using UnityEngine;

namespace Calnevan.Events
{
	/// <summary>
	/// Class EventDispatcher
	/// 
	/// Every class that supports event dispatcher should extends this class.
	/// </summary>
	public class EventDispatcher : MonoBehaviour
	{
		// Delegate EventHandler
		// by default, its dispatch to all registered listener
		public delegate void EventHandler (MonoBehaviour sender, EventArgs args);

		/// <summary>
		/// Dispatches the event to registered listener.
		/// </summary>
		/// <param name="eventHandler">Event handler.</param>
		/// <param name="args">Arguments.</param>
		protected virtual void DispatchEvent (EventHandler eventHandler, EventArgs args)
		{
			// With no subscribers the event field is null, so calling it would throw; in that case
			// the method does nothing.
			if (eventHandler != null)
			{
				if (args == null)
				{
					// Listeners always receive a non-null args object, so they never need to check
					// it for null.
					args = EventArgs.Empty;
				}

				eventHandler(this, args);
			}
		}
	}
}
