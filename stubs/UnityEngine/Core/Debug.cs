// Stand-in for the Unity engine's Debug (headless): log lines on standard output, each also raised through Application.logMessageReceived.
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool developerConsoleVisible { get; set; }

		public static void Log(object message) {
			Write(LogType.Log, "", Text(message), "");
		}

		public static void LogFormat(string format, params object[] args) {
			Log(string.Format(format, args));
		}

		public static void LogWarning(object message) {
			Write(LogType.Warning, "Warning: ", Text(message), "");
		}

		/// <summary>
		/// The context is ignored; Unity links the message to that object in the Console.
		/// </summary>
		public static void LogWarningFormat(Object context, string format, params object[] args) {
			LogWarning(string.Format(format, args));
		}

		public static void LogError(object message) {
			Write(LogType.Error, "Error: ", Text(message), "");
		}

		public static void LogException(Exception exception) {
			Write(LogType.Exception, "Exception: ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}

		static string Text(object message) {
			return message == null ? "Null" : message.ToString();
		}

		static void Write(LogType type, string prefix, string text, string stackTrace) {
			Console.Out.WriteLine(prefix + text);
			if (stackTrace.Length > 0) Console.Out.WriteLine(stackTrace);
			Application.RaiseLog(text, stackTrace, type);
		}
	}
}
