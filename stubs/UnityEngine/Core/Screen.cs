// Stand-in for the Unity engine's Screen, Resolution, SleepTimeout and Cursor (headless): a 1280x720 desktop window whose size and mode the game can change.
namespace UnityEngine {
	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		/// <summary>
		/// This stub offers a fixed set of five sizes at 60 Hz, whereas Unity lists the modes the
		/// display supports.
		/// </summary>
		static readonly int[,] sizes = { { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
		static Resolution current;

		static Screen() {
			Reset();
		}

		public static int width {
			get { return current.width; }
		}

		public static int height {
			get { return current.height; }
		}

		public static bool fullScreen { get; set; }

		public static int sleepTimeout { get; set; }

		public static Resolution currentResolution {
			get { return current; }
		}

		public static Resolution[] resolutions {
			get {
				var list = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = 60 };
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen) {
			SetResolution(width, height, fullscreen, 0);
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : current.refreshRate };
			fullScreen = fullscreen;
		}

		internal static void Reset() {
			current = new Resolution { width = 1280, height = 720, refreshRate = 60 };
			fullScreen = false;
		}
	}

	public enum CursorMode {
		Auto = 0
	}

	public static class Cursor {
		public static bool visible { get; set; } = true;

		/// <summary>
		/// Does nothing in this stub, whereas Unity changes the cursor image.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
		}
	}
}
