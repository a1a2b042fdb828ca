// Stand-in for the Unity engine's GameObject (headless): active state, tag, components, messages by method name.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform t;
		internal bool activeSelfFlag = true;
		internal bool asset;
		internal bool dontDestroy;
		string m_Tag = "Untagged";

		public GameObject(string name) : this(typeof(Transform), name) {
		}

		internal GameObject(Type transformType, string name) {
			m_Name = name;
			t = (Transform)Create(transformType);
			Lifecycle.objects.Add(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public Transform transform {
			get { return t; }
		}

		/// <summary>
		/// Any string is accepted as a tag here, while the engine logs an error for a tag not
		/// defined in the project's tag list.
		/// </summary>
		public string tag {
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public bool activeSelf {
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy {
			get {
				for (GameObject g = this; ; g = g.t.parentT.go) {
					if (!g.activeSelfFlag) return false;
					if (g.t.parentT is null) return true;
				}
			}
		}

		internal bool Live {
			get {
				for (GameObject g = this; ; g = g.t.parentT.go) {
					if (g.destroyed || g.destroying) return false;
					if (g.t.parentT is null) return !g.asset;
				}
			}
		}

		internal bool LiveActive {
			get { return Live && activeInHierarchy; }
		}

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			bool was = LiveActive;
			activeSelfFlag = value;
			Lifecycle.HierarchyChanged(this, was);
		}

		public bool CompareTag(string tag) {
			return m_Tag == tag;
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here, while the engine throws for a
		/// tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var found = new List<GameObject>();
			foreach (GameObject g in Lifecycle.objects) {
				if (g.m_Tag == tag && g.LiveActive) found.Add(g);
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			return Add(componentType, true);
		}

		internal Component Add(Type type, bool requirements) {
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) {
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type)) {
				if (type == typeof(RectTransform) && !(t is RectTransform)) ((Transform)Create(type)).TakeOver(t);
				return t;
			}
			if (requirements) {
				foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
					if (GetComponent(req.m_Type0) == null) Add(req.m_Type0, true);
				}
			}
			Component c = Create(type);
			if (c is MonoBehaviour mb) Lifecycle.Register(mb);
			return c;
		}

		Component Create(Type type) {
			GameObject previous = Lifecycle.constructingOwner;
			Lifecycle.constructingOwner = this;
			Component c;
			try {
				c = (Component)Activator.CreateInstance(type, true);
			} finally {
				Lifecycle.constructingOwner = previous;
			}
			components.Add(c);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found) return found;
			}
			return default;
		}

		public T[] GetComponents<T>() {
			var found = new List<T>();
			foreach (Component c in components) {
				if (c is T x) found.Add(x);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() {
			if (!activeInHierarchy) return default;
			T found = GetComponent<T>();
			if (found is not null) return found;
			foreach (Transform child in t.children) {
				found = child.go.GetComponentInChildren<T>();
				if (found is not null) return found;
			}
			return default;
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents<T>());
			foreach (Transform child in t.children) child.go.CollectInChildren(found, includeInactive);
		}

		public T GetComponentInParent<T>() {
			for (Transform p = t; p is not null; p = p.parentT) {
				if (!p.go.activeInHierarchy) continue;
				T found = p.go.GetComponent<T>();
				if (found is not null) return found;
			}
			return default;
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			bool received = activeInHierarchy && Lifecycle.Deliver(this, methodName);
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
