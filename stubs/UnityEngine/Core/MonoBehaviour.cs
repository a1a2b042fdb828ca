// Stand-in for the Unity engine's MonoBehaviour (headless): the script lifecycle flags and the coroutine calls.
using System.Collections;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool enableCalled;
		internal bool started;
		internal bool queued;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo method = Lifecycle.FindMessage(GetType(), methodName);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)Lifecycle.SendTo(this, method);
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) {
			Coroutines.Stop(this, c => c.methodName == methodName);
		}

		public void StopAllCoroutines() {
			Coroutines.Stop(this, _ => true);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
