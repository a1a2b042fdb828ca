// Stand-in for the Unity engine's ScriptableObject (headless): data objects outside the scene, created with Awake then OnEnable.
namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			var so = (T)Cloner.New(typeof(T));
			Lifecycle.AwakeAsset(so);
			return so;
		}
	}
}
