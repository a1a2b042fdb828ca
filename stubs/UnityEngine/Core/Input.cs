// Stand-in for the Unity engine's Input (headless): keys, mouse buttons and pointer position fed by the host between frames; a desktop without touch or joysticks.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> fedHeld = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> fedDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> fedUp = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static Vector3 pointer;

		public static bool anyKey {
			get { return held.Count > 0; }
		}

		public static bool anyKeyDown {
			get { return down.Count > 0; }
		}

		public static Vector3 mousePosition {
			get { return pointer; }
		}

		public static bool GetKey(KeyCode key) {
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key) {
			return up.Contains(key);
		}

		public static bool GetMouseButton(int button) {
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button) {
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button) {
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		// The input manager's buttons the game asks for: "Fire1" (left control or the left mouse button) and the build's "Reset Camera" (C).
		static bool Button(HashSet<KeyCode> keys, string buttonName) {
			switch (buttonName) {
				case "Fire1": return keys.Contains(KeyCode.LeftControl) || keys.Contains(KeyCode.Mouse0);
				case "Reset Camera": return keys.Contains(KeyCode.C);
				// An unknown button name answers false here, where the engine throws for a button
				// not set up in the input manager.
				default: return false;
			}
		}

		public static bool GetButtonDown(string buttonName) {
			return Button(down, buttonName);
		}

		public static bool GetButtonUp(string buttonName) {
			return Button(up, buttonName);
		}

		/// <summary>
		/// Axes jump straight to -1, 0 or 1 with no smoothing, and an unknown name gives 0, while
		/// the engine eases toward the target and throws for an axis it lacks.
		/// </summary>
		public static float GetAxis(string axisName) {
			switch (axisName) {
				case "Horizontal": return Axis(KeyCode.LeftArrow, KeyCode.A, KeyCode.RightArrow, KeyCode.D);
				case "Vertical": return Axis(KeyCode.DownArrow, KeyCode.S, KeyCode.UpArrow, KeyCode.W);
				default: return 0f;
			}
		}

		static float Axis(KeyCode negative, KeyCode negativeAlt, KeyCode positive, KeyCode positiveAlt) {
			float value = 0f;
			if (held.Contains(negative) || held.Contains(negativeAlt)) value -= 1f;
			if (held.Contains(positive) || held.Contains(positiveAlt)) value += 1f;
			return value;
		}

		public static string[] GetJoystickNames() {
			return new string[0];
		}

		public static void ResetInputAxes() {
			held.Clear();
			down.Clear();
			up.Clear();
		}

		internal static void Press(KeyCode key) {
			if (fedHeld.Add(key)) fedDown.Add(key);
		}

		internal static void Release(KeyCode key) {
			if (fedHeld.Remove(key)) fedUp.Add(key);
		}

		internal static void SetPointer(Vector3 position) {
			pointer = position;
		}

		internal static void BeginFrame() {
			Replace(held, fedHeld);
			Replace(down, fedDown);
			Replace(up, fedUp);
			fedDown.Clear();
			fedUp.Clear();
		}

		static void Replace(HashSet<KeyCode> target, HashSet<KeyCode> source) {
			target.Clear();
			target.UnionWith(source);
		}

		internal static void Reset() {
			foreach (HashSet<KeyCode> set in new[] { fedHeld, fedDown, fedUp, held, down, up }) set.Clear();
			pointer = Vector3.zero;
		}
	}
}
