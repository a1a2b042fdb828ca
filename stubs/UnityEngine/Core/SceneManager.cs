// Stand-in for the Unity engine's SceneManager (headless): the build list the host registers; a load replaces the scene at the start of the next frame, an async load waits for allowSceneActivation.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		static int pending = -1;
		internal static int current = -1;

		public static void LoadScene(string sceneName) {
			int index = Known(sceneName);
			if (index >= 0) pending = index;
		}

		public static void LoadScene(int sceneBuildIndex) {
			if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) {
				Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex + ".");
				return;
			}
			pending = sceneBuildIndex;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			int index = Known(sceneName);
			if (index < 0) return null;
			var operation = new AsyncOperation { sceneIndex = index };
			loading.Add(operation);
			return operation;
		}

		internal static int IndexOf(string sceneName) {
			return scenes.FindIndex(s => s.Key == sceneName);
		}

		static int Known(string sceneName) {
			int index = IndexOf(sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			return index;
		}

		internal static void Step() {
			if (pending >= 0) {
				int index = pending;
				pending = -1;
				LoadNow(index, true);
			}
			foreach (AsyncOperation operation in loading.ToArray()) {
				if (operation.progress >= 0.9f && operation.allowSceneActivation) {
					loading.Remove(operation);
					LoadNow(operation.sceneIndex, true);
					operation.progress = 1f;
					operation.isDone = true;
				} else {
					// Progress here rises by a fixed 0.3 per Step and stops at 0.9 until
					// activation is allowed, whereas Unity's progress follows the real load.
					operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
				}
			}
		}

		internal static void LoadNow(int index, bool levelWasLoaded) {
			foreach (GameObject root in Lifecycle.Roots()) {
				if (!root.dontDestroy) Lifecycle.DestroyNow(root);
			}
			Lifecycle.Compact();
			current = index;
			Lifecycle.BeginDefer();
			try {
				scenes[index].Value();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				Lifecycle.EndDefer();
			}
			if (levelWasLoaded) Lifecycle.SendLevelLoaded(index);
		}

		internal static void Reset() {
			scenes.Clear();
			loading.Clear();
			pending = -1;
			current = -1;
		}
	}
}
