// Stand-in for the Messenger plug-in: a string-keyed event hub (AddListener, Broadcast, Cleanup).
using System;
using System.Collections.Generic;

public delegate void Callback<T>(T arg1);

public static class Messenger {
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener<T>(string eventType, Callback<T> handler) {
		eventTable.TryGetValue(eventType, out Delegate d);
		eventTable[eventType] = Delegate.Combine(d, handler);
	}

	// A broadcast that nobody listens to goes nowhere.
	public static void Broadcast<T>(string eventType, T arg1) {
		if (eventTable.TryGetValue(eventType, out Delegate d))
			(d as Callback<T>)?.Invoke(arg1);
	}

	// Drops every listener, as at a scene change.
	public static void Cleanup() {
		eventTable.Clear();
	}
}
