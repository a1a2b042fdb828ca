// Stand-in for the Unity engine's Object (headless): names, instance ids, the engine's fake null once destroyed, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum HideFlags {
		DontSaveInEditor = 4,
		HideAndDontSave = 61
	}

	public class Object {
		static int nextId;

		internal string m_Name = "";
		internal int instanceId = ++nextId;
		internal bool destroyed;
		internal bool destroying;

		/// <summary>
		/// These flags are only stored here, while in the engine they hide an object and keep it
		/// out of saved scenes.
		/// </summary>
		public HideFlags hideFlags { get; set; }

		public string name {
			get { return this is Component c && c.go is not null ? c.go.m_Name : m_Name; }
			set {
				if (this is Component c && c.go is not null) c.go.m_Name = value;
				else m_Name = value;
			}
		}

		internal void Init() {
			instanceId = ++nextId;
			m_Name = "";
		}

		internal Object ShallowClone() {
			var copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextId;
			copy.destroyed = false;
			copy.destroying = false;
			return copy;
		}

		static bool IsNull(Object o) {
			return o is null || o.destroyed;
		}

		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !(x == y);
		}

		public static implicit operator bool(Object exists) {
			return !IsNull(exists);
		}

		public override bool Equals(object other) {
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() {
			return instanceId;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Cloner.Clone(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Cloner.Clone(original, parent);
		}

		public static void Destroy(Object obj) {
			Lifecycle.DestroyLater(obj);
		}

		public static void DestroyImmediate(Object obj) {
			Lifecycle.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (go is null) return;
			if (go.transform.parentT is not null) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroy = true;
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Object o in Lifecycle.FindLive(type)) return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>(Lifecycle.FindLive(type));
			var result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}
}
