// Stand-in for the Unity engine's Time (headless): a fixed frame time per loop frame, scaled and unscaled clocks, the fixed step.
namespace UnityEngine {
	public static class Time {
		internal const float FixedStep = 0.02f;
		internal static double now;
		internal static double unscaledNow;
		internal static double fixedPending;
		internal static bool inFixedStep;
		static float delta;
		static float unscaledDelta;
		static int frames;

		public static float time {
			get { return (float)now; }
		}

		public static float deltaTime {
			get { return inFixedStep ? FixedStep : delta; }
		}

		public static float unscaledDeltaTime {
			get { return unscaledDelta; }
		}

		public static float unscaledTime {
			get { return (float)unscaledNow; }
		}

		public static float realtimeSinceStartup {
			// Advances only once per frame along with the unscaled clock here, whereas Unity reads
			// the real clock, so its value changes within a frame.
			get { return (float)unscaledNow; }
		}

		public static float timeScale { get; set; } = 1f;

		public static int captureFramerate { get; set; }

		public static int frameCount {
			get { return frames; }
		}

		internal static void BeginFrame(float frameTime) {
			float dt = captureFramerate > 0 ? 1f / captureFramerate : frameTime;
			frames++;
			unscaledNow += dt;
			unscaledDelta = dt;
			delta = dt * timeScale;
			now += delta;
			fixedPending += delta;
		}

		internal static void Reset() {
			now = unscaledNow = fixedPending = 0;
			delta = unscaledDelta = 0f;
			frames = 0;
			inFixedStep = false;
			timeScale = 1f;
			captureFramerate = 0;
		}
	}
}
