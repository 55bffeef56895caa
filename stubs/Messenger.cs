// Stand-in for the static Messenger (event names to listeners): AddListener, RemoveListener,
// Broadcast and Cleanup.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);

public static class Messenger {
	static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
	public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
	public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
	public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }

	static void Add(string eventType, Delegate handler) {
		Delegate d;
		eventTable.TryGetValue(eventType, out d);
		if(d != null && d.GetType() != handler.GetType())
			throw new InvalidOperationException("Listener for " + eventType + " has the wrong signature");
		eventTable[eventType] = Delegate.Combine(d, handler);
	}
	static void Remove(string eventType, Delegate handler) {
		Delegate d;
		if(!eventTable.TryGetValue(eventType, out d)) return;
		d = Delegate.Remove(d, handler);
		if(d == null) eventTable.Remove(eventType); else eventTable[eventType] = d;
	}

	public static void Broadcast(string eventType) {
		Delegate d;
		if(eventTable.TryGetValue(eventType, out d)) ((Callback)d)();
	}
	public static void Broadcast<T>(string eventType, T arg1) {
		Delegate d;
		if(eventTable.TryGetValue(eventType, out d)) ((Callback<T>)d)(arg1);
	}

	/// <summary>Removes every listener.</summary>
	public static void Cleanup() { eventTable.Clear(); }
}
