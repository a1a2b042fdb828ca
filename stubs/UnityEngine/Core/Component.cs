// Stand-in for the Unity engine's Component and Behaviour (headless): the owner GameObject, component lookup, the enabled flag.
using System;

namespace UnityEngine {
	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class Component : Object {
		internal GameObject go;

		public Component() {
			go = Lifecycle.constructingOwner;
		}

		public GameObject gameObject {
			get { return go; }
		}

		public Transform transform {
			get { return go?.transform; }
		}

		public string tag {
			get { return go.tag; }
			set { go.tag = value; }
		}

		public bool CompareTag(string tag) {
			return go.CompareTag(tag);
		}

		public Component GetComponent(Type type) {
			return go.GetComponent(type);
		}

		public T GetComponent<T>() {
			return go.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() {
			return go.GetComponentInParent<T>();
		}
	}

	public class Behaviour : Component {
		internal bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) Lifecycle.Sync(mb);
			}
		}

		public bool isActiveAndEnabled {
			get { return enabledFlag && !destroyed && go is not null && go.activeInHierarchy; }
		}
	}
}
