// Stand-in for the Unity engine's player loop (headless): the host's handle to register scenes, boot, run frames, build prefabs, feed input and read the immediate-mode GUI.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class EngineLoop {
		public static float FrameTime { get; set; } = 1f / 60f;

		public static bool QuitRequested {
			get { return Application.quitRequested; }
		}

		public static string CurrentScene {
			get { return SceneManager.current >= 0 ? SceneManager.scenes[SceneManager.current].Key : ""; }
		}

		public static int CurrentSceneIndex {
			get { return SceneManager.current; }
		}

		public static IReadOnlyList<(string kind, string text)> GuiItems {
			get { return GUI.lastFrame; }
		}

		public static void RegisterScene(string name, Action build) {
			SceneManager.scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void Boot() {
			if (SceneManager.scenes.Count == 0) {
				Debug.LogError("No scene registered: nothing to boot.");
				return;
			}
			SceneManager.LoadNow(0, false);
		}

		public static void Frame() {
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			SceneManager.Step();
			Lifecycle.StartPass();
			while (Time.fixedPending >= Time.FixedStep - 1e-6) {
				Time.fixedPending -= Time.FixedStep;
				Time.inFixedStep = true;
				Lifecycle.RunPass(Lifecycle.Msg.FixedUpdate);
				Time.inFixedStep = false;
			}
			Lifecycle.RunPass(Lifecycle.Msg.Update);
			Coroutines.ResumeAfterUpdate();
			ClipPlayback.Step();
			Lifecycle.RunPass(Lifecycle.Msg.LateUpdate);
			// OnGUI runs once per frame here; Unity calls it several times a frame, at least once
			// for layout and once for repaint.
			Lifecycle.RunPass(Lifecycle.Msg.OnGUI, GUI.ResetGlobalState);
			GUI.EndFrame();
			Lifecycle.FlushDestroys();
			Lifecycle.Compact();
			Coroutines.Compact();
		}

		public static void Run(int frames) {
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		public static GameObject CreatePrefab(string name) {
			var prefab = new GameObject(name);
			prefab.asset = true;
			return prefab;
		}

		public static IEnumerable<GameObject> Roots() {
			return Lifecycle.Roots();
		}

		public static void PressKey(KeyCode key) {
			Input.Press(key);
		}

		public static void ReleaseKey(KeyCode key) {
			Input.Release(key);
		}

		public static void SetMousePosition(Vector3 position) {
			Input.SetPointer(position);
		}

		public static void PressMouse(int button) {
			Input.Press(KeyCode.Mouse0 + button);
		}

		public static void ReleaseMouse(int button) {
			Input.Release(KeyCode.Mouse0 + button);
		}

		public static void ClickGui(string label) {
			GUI.click = label;
		}

		public static void TypeGui(string text) {
			GUI.typed = text;
		}

		public static void Reset() {
			Lifecycle.Reset();
			Coroutines.Reset();
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Application.Reset();
			FrameTime = 1f / 60f;
		}
	}
}
