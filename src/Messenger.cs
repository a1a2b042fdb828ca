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
		public bool removed;
	}

	/// <summary>
	/// Listeners by message type (a Type key) or by signal (an int key).
	/// </summary>
	static readonly Dictionary<object, List<Listener>> _listeners = new Dictionary<object, List<Listener>>();

	/// <summary>
	/// The same name always gives the same number (FNV-1a of its characters).
	/// </summary>
	public static int SignalHash(string signalName)
	{
		unchecked
		{
			uint hash = 2166136261;
			foreach (char c in signalName)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int)hash;
		}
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
		Deliver(signal, new MessageSignal(signal));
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
		if (!_listeners.TryGetValue(key, out list))
		{
			return;
		}
		int index = list.FindIndex(l => l.handler.Equals(handler));
		if (index >= 0)
		{
			list[index].removed = true;
			list.RemoveAt(index);
		}
	}

	/// <summary>
	/// Goes through the listeners as they were when delivery began: one removed during delivery
	/// is not called once removed, one added during delivery first hears the next message. A
	/// listener whose object has been destroyed is dropped instead of called.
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
			if (listener.removed)
			{
				continue;
			}
			UnityEngine.Object owner = listener.handler.Target as UnityEngine.Object;
			if (!object.ReferenceEquals(owner, null) && owner == null)
			{
				Remove(key, listener.handler);
				continue;
			}
			listener.invoke(message);
		}
	}
}
