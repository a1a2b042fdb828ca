// Stand-in for the Unity engine's QualitySettings (headless): the default quality levels and the current one.
namespace UnityEngine {
	public static class QualitySettings {
		static readonly string[] levels = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int current = levels.Length - 1;

		public static string[] names {
			get { return (string[])levels.Clone(); }
		}

		public static int GetQualityLevel() {
			return current;
		}

		public static void SetQualityLevel(int index) {
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			current = Mathf.Clamp(index, 0, levels.Length - 1);
		}

		internal static void Reset() {
			current = levels.Length - 1;
		}
	}
}
