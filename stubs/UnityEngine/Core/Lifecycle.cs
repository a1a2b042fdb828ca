// Stand-in for the Unity engine's object registry and script callbacks (headless): Awake/OnEnable/OnDisable/OnDestroy in step with active and enabled state, deferred builds, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Lifecycle {
		internal enum Msg { Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static GameObject constructingOwner;
		static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
		static int deferDepth;

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Messages(Type type) {
			if (!messages.TryGetValue(type, out MethodInfo[] found)) {
				var names = (Msg[])Enum.GetValues(typeof(Msg));
				found = new MethodInfo[names.Length];
				foreach (Msg m in names) {
					Type[] parameters = m == Msg.OnLevelWasLoaded ? new[] { typeof(int) } : Type.EmptyTypes;
					found[(int)m] = FindMethod(type, m.ToString(), parameters);
				}
				messages[type] = found;
			}
			return found;
		}

		static MethodInfo FindMethod(Type type, string name, Type[] parameters) {
			for (; type != null && type != typeof(Object); type = type.BaseType) {
				MethodInfo method = type.GetMethod(name, Declared, null, parameters, null);
				if (method != null) return method;
			}
			return null;
		}

		// A message by name, sent without a value: a method without parameters, else one whose single parameter takes null.
		internal static MethodInfo FindMessage(Type type, string name) {
			MethodInfo one = null;
			for (; type != null && type != typeof(Object); type = type.BaseType) {
				foreach (MethodInfo method in type.GetMethods(Declared)) {
					if (method.Name != name) continue;
					ParameterInfo[] ps = method.GetParameters();
					if (ps.Length == 0) return method;
					if (ps.Length == 1 && one == null && (!ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null)) one = method;
				}
			}
			return one;
		}

		internal static object SendTo(object target, MethodInfo method) {
			return Invoke(target, method, method.GetParameters().Length == 0 ? null : new object[1]);
		}

		internal static object Invoke(object target, MethodInfo method, object[] args) {
			try {
				return method.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static object Call(object target, Msg msg, params object[] args) {
			MethodInfo method = Messages(target.GetType())[(int)msg];
			return method == null ? null : Invoke(target, method, args.Length == 0 ? null : args);
		}

		internal static bool Has(object target, Msg msg) {
			return Messages(target.GetType())[(int)msg] != null;
		}

		internal static void Register(MonoBehaviour b) {
			behaviours.Add(b);
			Sync(b);
		}

		internal static void Sync(MonoBehaviour b) {
			if (b.destroyed || b.destroying) return;
			bool active = b.go.LiveActive;
			bool wantEnabled = active && b.enabledFlag;
			if (deferDepth > 0) {
				if (active && (!b.awoken || wantEnabled && !b.enableCalled) && !b.queued) {
					b.queued = true;
					deferred.Add(b);
				}
			} else if (active && !b.awoken) {
				b.awoken = true;
				Call(b, Msg.Awake);
				if (b.destroyed || b.destroying) return;
				wantEnabled = b.go.LiveActive && b.enabledFlag;
			}
			if (wantEnabled && !b.enableCalled && deferDepth == 0) {
				b.enableCalled = true;
				Call(b, Msg.OnEnable);
			} else if (!wantEnabled && b.enableCalled) {
				b.enableCalled = false;
				Call(b, Msg.OnDisable);
			}
		}

		internal static void BeginDefer() {
			deferDepth++;
		}

		internal static void EndDefer() {
			if (--deferDepth > 0) return;
			while (deferred.Count > 0) {
				MonoBehaviour[] batch = deferred.ToArray();
				deferred.Clear();
				foreach (MonoBehaviour b in batch) {
					b.queued = false;
					Sync(b);
				}
			}
		}

		internal static void HierarchyChanged(GameObject go, bool was) {
			bool now = go.LiveActive;
			if (was == now) return;
			foreach (GameObject g in Subtree(go)) {
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour b)) continue;
					if (!now) Coroutines.Stop(b, _ => true);
					Sync(b);
				}
			}
		}

		static List<GameObject> Subtree(GameObject go) {
			var list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++) {
				foreach (Transform child in list[i].t.children) list.Add(child.go);
			}
			return list;
		}

		internal static List<Object> FindLive(Type type) {
			var found = new List<Object>();
			foreach (GameObject g in objects) {
				if (!g.LiveActive) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.components) {
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found;
		}

		internal static IEnumerable<GameObject> Roots() {
			return objects.FindAll(g => !g.destroyed && g.t.parentT is null && !g.asset);
		}

		internal static bool Deliver(GameObject go, string name) {
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				MethodInfo method = FindMessage(b.GetType(), name);
				if (method == null) continue;
				received = true;
				// A message that returns an enumerator starts it as a coroutine, as the engine does.
				if (SendTo(b, method) is IEnumerator routine) b.StartCoroutine(routine);
			}
			return received;
		}

		internal static void AwakeAsset(ScriptableObject so) {
			Call(so, Msg.Awake);
			Call(so, Msg.OnEnable);
		}

		internal static void DestroyLater(Object obj) {
			if (obj is null || obj.destroyed) return;
			pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj is null || obj.destroyed || obj.destroying) return;
			switch (obj) {
				case GameObject g:
					DestroyGameObject(g);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				// A component that another one needs through RequireComponent is removed anyway
				// here; Unity refuses to remove it and logs an error.
				case Component c:
					c.destroying = true;
					if (c is MonoBehaviour b) {
						Shutdown(b);
						if (b.awoken) Call(b, Msg.OnDestroy);
					}
					c.go.components.RemoveAt(c.go.components.FindIndex(x => ReferenceEquals(x, c)));
					c.destroyed = true;
					break;
				case ScriptableObject so:
					so.destroying = true;
					Call(so, Msg.OnDisable);
					Call(so, Msg.OnDestroy);
					so.destroyed = true;
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void Shutdown(MonoBehaviour b) {
			Coroutines.Stop(b, _ => true);
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, Msg.OnDisable);
		}

		static void DestroyGameObject(GameObject go) {
			List<GameObject> all = Subtree(go);
			var scripts = new List<MonoBehaviour>();
			foreach (GameObject g in all) {
				g.destroying = true;
				foreach (Component c in g.components) {
					if (c is MonoBehaviour b) scripts.Add(b);
				}
			}
			foreach (MonoBehaviour b in scripts) Shutdown(b);
			foreach (MonoBehaviour b in scripts) {
				if (b.awoken) Call(b, Msg.OnDestroy);
			}
			Transform parent = go.t.parentT;
			if (parent is not null) {
				parent.children.RemoveAt(parent.children.FindIndex(x => ReferenceEquals(x, go.t)));
				go.t.parentT = null;
			}
			foreach (GameObject g in all) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
		}

		internal static void FlushDestroys() {
			while (pendingDestroy.Count > 0) {
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void StartPass() {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.destroyed || !b.enableCalled || b.started) continue;
				b.started = true;
				if (Call(b, Msg.Start) is IEnumerator routine && b.go.LiveActive) Coroutines.Start(b, routine, "Start");
			}
		}

		internal static void RunPass(Msg msg, Action before = null) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.destroyed || !b.enableCalled || !b.started || !Has(b, msg)) continue;
				before?.Invoke();
				Call(b, msg);
			}
		}

		internal static void SendLevelLoaded(int index) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.destroyed && b.go.LiveActive) Call(b, Msg.OnLevelWasLoaded, index);
			}
		}

		internal static void Compact() {
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		// As the engine quits: the live scripts are disabled, then destroyed, before everything goes.
		internal static void Reset() {
			List<MonoBehaviour> live = behaviours.FindAll(b => !b.destroyed && !b.destroying);
			foreach (MonoBehaviour b in live) Shutdown(b);
			foreach (MonoBehaviour b in live) {
				if (b.awoken) Call(b, Msg.OnDestroy);
			}
			foreach (GameObject g in objects) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			deferred.Clear();
			pendingDestroy.Clear();
			deferDepth = 0;
			constructingOwner = null;
		}
	}
}
