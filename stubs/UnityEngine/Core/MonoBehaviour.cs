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
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo method = Lifecycle.FindMessage(GetType(), methodName, value);
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			var routine = (IEnumerator)Lifecycle.Invoke(this, method, args);
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) {
			Coroutines.Stop(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine) {
			Coroutines.Stop(this, c => ReferenceEquals(c.root, routine));
		}

		public void StopCoroutine(Coroutine routine) {
			Coroutines.Stop(this, c => ReferenceEquals(c, routine));
		}

		public void StopAllCoroutines() {
			Coroutines.Stop(this, c => true);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
