// Stand-in for the Unity engine's UnityEvents (headless): runtime listeners only; persistent (inspector) listeners are not modelled.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Runtime listeners are not serialized (the field is readonly), so a cloned event starts without them (as in the engine).
		readonly List<Delegate> _calls = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			if (call != null)
				_calls.Add(call);
		}

		// Every registration of that target and method goes, as in the engine.
		protected void RemoveCall(Delegate call)
		{
			_calls.RemoveAll(c => c.Equals(call));
		}

		public void RemoveAllListeners()
		{
			_calls.Clear();
		}

		// A snapshot: listeners added or removed while invoking take effect on the next Invoke.
		protected Delegate[] GetCalls()
		{
			return _calls.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction call)
		{
			RemoveCall(call);
		}

		public void Invoke()
		{
			foreach (Delegate call in GetCalls())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			AddCall(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			RemoveCall(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in GetCalls())
				((UnityAction<T0>)call)(arg0);
		}
	}
}
