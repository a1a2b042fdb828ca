// Stand-in for the Unity engine's Application (headless): a desktop player that is playing; Quit ends the host loop, OpenURL logs the address.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum LogType {
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static bool quitRequested;

		public static bool isPlaying {
			get { return true; }
		}

		public static bool isEditor {
			get { return false; }
		}

		// The desktop player of the system the host runs on.
		public static RuntimePlatform platform {
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}

		public static bool isMobilePlatform {
			get { return false; }
		}

		public static bool isWebPlayer {
			get { return false; }
		}

		/// <summary>
		/// The host program's folder; a Unity player gives its data folder here.
		/// </summary>
		public static string dataPath {
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		public static string absoluteURL {
			get { return ""; }
		}

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// Only logs; Unity opens the address in the system's browser.
		/// </summary>
		public static void OpenURL(string url) {
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Only sets a flag the host loop stops on; Unity closes the player.
		/// </summary>
		public static void Quit() {
			quitRequested = true;
		}

		public static void LoadLevel(string name) {
			SceneManager.LoadScene(name);
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) {
			return SceneManager.IndexOf(levelName) >= 0;
		}

		public static void CaptureScreenshot(string filename, int superSize) {
			Debug.Log("CaptureScreenshot: " + filename);
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type) {
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset() {
			logMessageReceived = null;
			quitRequested = false;
			targetFrameRate = -1;
		}
	}
}
