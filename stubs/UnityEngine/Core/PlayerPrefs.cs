// Stand-in for the Unity engine's PlayerPrefs (headless): typed key/value pairs kept in a file (env PLAYERPREFS, default ./game.prefs), written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string FilePath {
			get {
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS");
				return string.IsNullOrEmpty(path) ? "game.prefs" : path;
			}
		}

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					string path = FilePath;
					values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		/// <summary>
		/// Each change is written to the file at once, where the engine keeps changes in memory
		/// until Save or quit.
		/// </summary>
		static void Set(string key, string kind, string value) {
			Values[key] = kind + value;
			Save();
		}

		static bool TryGet(string key, string kind, out string value) {
			value = null;
			if (!Values.TryGetValue(key, out string stored) || !stored.StartsWith(kind, StringComparison.Ordinal)) return false;
			value = stored.Substring(kind.Length);
			return true;
		}

		public static bool HasKey(string key) {
			return Values.ContainsKey(key);
		}

		public static void Save() {
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
		}

		public static int GetInt(string key, int defaultValue) {
			return TryGet(key, "i:", out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Set(key, "i:", value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key) {
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue) {
			return TryGet(key, "f:", out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetFloat(string key, float value) {
			Set(key, "f:", value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue) {
			return TryGet(key, "s:", out string v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) {
			Set(key, "s:", value);
		}

		internal static void Reset() {
			values = null;
		}
	}
}
