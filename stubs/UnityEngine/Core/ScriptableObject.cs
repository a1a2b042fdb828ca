// Stand-in for the Unity engine's ScriptableObject (headless): data objects outside the scene, created with Awake then OnEnable.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Cloner.New(type);
			Lifecycle.AwakeAsset(so);
			return so;
		}
	}
}
