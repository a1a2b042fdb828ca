using System;
using System.Collections.Generic;

/// <summary>
/// Listeners of typed messages (Message.SendMessage) and of signals (Post), called at once, in
/// priority order (higher first; equal priorities in the order they were added).
/// </summary>
public static class Messenger
{
	class Listener
	{
		public Delegate handler;
		public Action<object> invoke;
		public int priority;
	}

	/// <summary>
	/// Listeners by message type (a Type key) or by signal (an int key).
	/// </summary>
	static readonly Dictionary<object, List<Listener>> _listeners = new Dictionary<object, List<Listener>>();

	/// <summary>
	/// The same name gives the same number for as long as the program runs.
	/// </summary>
	public static int SignalHash(string signalName)
	{
		return signalName.GetHashCode();
	}

	public static void AddListener<T>(Action<T> handler) where T : Message
	{
		AddListener<T>(handler, 0);
	}

	/// <summary>
	/// A handler already listening for T is not added again.
	/// </summary>
	public static void AddListener<T>(Action<T> handler, int priority) where T : Message
	{
		Add(typeof(T), handler, message => handler((T)message), priority);
	}

	public static void RemoveListener<T>(Action<T> handler) where T : Message
	{
		Remove(typeof(T), handler);
	}

	public static void AddListener(int signal, Action<MessageSignal> handler)
	{
		Add(signal, handler, message => handler((MessageSignal)message), 0);
	}

	public static void RemoveListener(int signal, Action<MessageSignal> handler)
	{
		Remove(signal, handler);
	}

	public static void Post(int signal)
	{
		Deliver(signal, new MessageSignal());
	}

	static void Add(object key, Delegate handler, Action<object> invoke, int priority)
	{
		List<Listener> list;
		if (!_listeners.TryGetValue(key, out list))
		{
			list = new List<Listener>();
			_listeners.Add(key, list);
		}
		if (list.Exists(l => l.handler.Equals(handler)))
		{
			return;
		}
		int index = list.FindIndex(l => l.priority < priority);
		list.Insert(index < 0 ? list.Count : index, new Listener { handler = handler, invoke = invoke, priority = priority });
	}

	static void Remove(object key, Delegate handler)
	{
		List<Listener> list;
		if (_listeners.TryGetValue(key, out list))
		{
			list.RemoveAll(l => l.handler.Equals(handler));
		}
	}

	/// <summary>
	/// Goes through the listeners as they were when delivery began: one removed during delivery
	/// is not called once removed, one added during delivery first hears the next message.
	/// </summary>
	internal static void Deliver(object key, object message)
	{
		List<Listener> list;
		if (!_listeners.TryGetValue(key, out list))
		{
			return;
		}
		foreach (Listener listener in list.ToArray())
		{
			if (list.Contains(listener))
			{
				listener.invoke(message);
			}
		}
	}
}
