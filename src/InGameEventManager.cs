/*
 * Keeps one multicast Action<object> for each InGameEvents value in a static dictionary, combining
 * and removing delegates as listeners subscribe and unsubscribe.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Event bus: SendEvent calls every listener subscribed to that event with the data sent.
/// </summary>
public static class InGameEventManager
{
	private static readonly Dictionary<InGameEvents, Action<object>> listeners = new Dictionary<InGameEvents, Action<object>>();

	public static void Subsribe(InGameEvents gameEvent, Action<object> listener)
	{
		listeners.TryGetValue(gameEvent, out Action<object> current);
		// current may be null, and null + listener gives listener; adding the same listener twice
		// makes it run twice.
		listeners[gameEvent] = current + listener;
	}

	public static void Unsubsribe(InGameEvents gameEvent, Action<object> listener)
	{
		if (listeners.TryGetValue(gameEvent, out Action<object> current))
			listeners[gameEvent] = current - listener;
	}

	public static void SendEvent(InGameEvents gameEvent, object data = null)
	{
		if (listeners.TryGetValue(gameEvent, out Action<object> current) && current != null)
			current(data);
	}
}
