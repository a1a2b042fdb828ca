// Stand-in for the Unity engine's immediate-mode GUI (headless): OnGUI calls record what they draw; buttons and text fields answer the host's clicks and typing.
using System.Collections.Generic;

namespace UnityEngine {
	// Nothing is drawn, so a style holds nothing.
	public class GUIStyle {
		/// <summary>
		/// Any string converts to an empty style, where the engine looks the name up in the current
		/// skin.
		/// </summary>
		public static implicit operator GUIStyle(string str) {
			return new GUIStyle();
		}
	}

	public class GUISkin : ScriptableObject {
		/// <summary>
		/// Every name gives a new empty style, where the engine returns the skin's style of that
		/// name.
		/// </summary>
		public GUIStyle GetStyle(string styleName) {
			return new GUIStyle();
		}
	}

	public class GUIContent {
		internal readonly string text;

		public GUIContent(string text, Texture image) {
			this.text = text;
		}
	}

	public sealed class GUILayoutOption {
	}

	public static class GUI {
		internal static readonly List<(string kind, string text)> drawing = new List<(string kind, string text)>();
		internal static List<(string kind, string text)> lastFrame = new List<(string kind, string text)>();
		internal static string click;
		internal static string typed;

		public static Color color { get; set; }
		public static Color backgroundColor { get; set; }
		public static bool enabled { get; set; } = true;
		public static GUISkin skin { get; set; }
		public static Matrix4x4 matrix { get; set; }

		public static void DrawTexture(Rect position, Texture image) {
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) {
		}

		public static void Box(Rect position, string text, GUIStyle style) {
			if (!string.IsNullOrEmpty(text)) drawing.Add(("box", text));
		}

		// Each OnGUI call starts enabled, as in the engine.
		internal static void ResetGlobalState() {
			enabled = true;
		}

		internal static void EndFrame() {
			lastFrame = new List<(string kind, string text)>(drawing);
			drawing.Clear();
			click = null;
			typed = null;
		}

		internal static void Reset() {
			drawing.Clear();
			lastFrame = new List<(string kind, string text)>();
			click = null;
			typed = null;
			ResetGlobalState();
		}
	}

	public static class GUILayout {
		public static void BeginArea(Rect screenRect) {
		}

		public static void BeginArea(Rect screenRect, GUIStyle style) {
		}

		public static void EndArea() {
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) {
		}

		public static void EndVertical() {
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) {
		}

		public static void EndHorizontal() {
		}

		public static void FlexibleSpace() {
		}

		public static void Space(float pixels) {
		}

		public static void Label(string text, params GUILayoutOption[] options) {
			GUI.drawing.Add(("label", text));
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {
			GUI.drawing.Add(("label", text));
		}

		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			GUI.drawing.Add(("label", content.text));
		}

		public static bool Button(string text, params GUILayoutOption[] options) {
			GUI.drawing.Add(("button", text));
			if (!GUI.enabled || GUI.click != text) return false;
			GUI.click = null;
			return true;
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) {
			return Button(text, options);
		}

		public static string TextField(string text, params GUILayoutOption[] options) {
			if (GUI.enabled && GUI.typed != null) {
				text = GUI.typed;
				GUI.typed = null;
			}
			GUI.drawing.Add(("textfield", text));
			return text;
		}

		/// <summary>
		/// The value comes back unchanged, where the engine returns the position the user dragged
		/// the bar to.
		/// </summary>
		public static float HorizontalScrollbar(float value, float size, float leftValue, float rightValue, params GUILayoutOption[] options) {
			return value;
		}

		public static GUILayoutOption Width(float width) {
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height) {
			return new GUILayoutOption();
		}
	}
}
