// Stand-in for the Unity engine's Resources and TextAsset (headless): assets read from the Resources folder next to the program; .json files fill ScriptableObjects; art without a file is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public class TextAsset : Object {
		readonly string m_Text;

		internal TextAsset(string name, string text) {
			m_Name = name;
			m_Text = text;
		}

		public string text {
			get { return m_Text; }
		}
	}

	public static class Resources {
		/// <summary>
		/// Only these four extensions load as a TextAsset in this stub, while Unity also imports
		/// .html, .htm, .yaml, .fnt and .json files as TextAssets.
		/// </summary>
		static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".bytes" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static Dictionary<string, Type> scriptableTypes;

		static string Root {
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object {
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance) {
			foreach (string file in Files(path)) {
				Object asset = Asset(file, systemTypeInstance);
				if (asset is not null) return asset;
			}
			// When no file gives an asset, any other concrete asset type gets a blank, cached
			// instance named after the path in this stub, where Unity returns null.
			return Placeholder(path, systemTypeInstance);
		}

		public static Object[] LoadAll(string path) {
			string folder = Path.Combine(Root, path);
			var files = new List<string>(Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : Files(path));
			files.Sort(StringComparer.Ordinal);
			var assets = new List<Object>();
			foreach (string file in files) {
				Object asset = Asset(file, typeof(Object));
				if (asset is not null) assets.Add(asset);
			}
			return assets.ToArray();
		}

		static List<string> Files(string path) {
			var found = new List<string>();
			string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(folder)) return found;
			foreach (string candidate in Directory.GetFiles(folder)) {
				string stem = Path.GetFileNameWithoutExtension(candidate);
				if (stem == file) found.Insert(0, candidate);
				else if (string.Equals(stem, file, StringComparison.OrdinalIgnoreCase)) found.Add(candidate);
			}
			return found;
		}

		static Object Asset(string file, Type type) {
			string extension = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			if (Array.IndexOf(textExtensions, extension) >= 0) {
				if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
				return Cached(file, () => new TextAsset(name, File.ReadAllText(file)));
			}
			// A .json file here becomes a ScriptableObject and is never returned as a TextAsset,
			// whereas Unity imports .json files as TextAssets.
			if (extension != ".json") return null;
			bool asked = typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && !type.IsAbstract;
			Type concrete = asked ? type : ScriptableType(name);
			if (concrete == null || !type.IsAssignableFrom(concrete)) return null;
			return Cached(file + "|" + concrete.FullName, () => {
				using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file));
				ScriptableObject so = Json.NewScriptable(concrete, document.RootElement);
				so.m_Name = name;
				return so;
			});
		}

		static Object Placeholder(string path, Type type) {
			if (type == typeof(Object) || type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)
				|| typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(TextAsset)) return null;
			return Cached("placeholder|" + path + "|" + type.FullName, () => {
				var art = (Object)Cloner.New(type);
				art.m_Name = Path.GetFileName(path);
				return art;
			});
		}

		static Object Cached(string key, Func<Object> create) {
			if (!loaded.TryGetValue(key, out Object asset)) {
				asset = create();
				loaded[key] = asset;
			}
			return asset;
		}

		static Type ScriptableType(string name) {
			if (scriptableTypes == null || !scriptableTypes.ContainsKey(name)) {
				scriptableTypes = new Dictionary<string, Type>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] types;
					try {
						types = assembly.GetTypes();
					} catch (ReflectionTypeLoadException e) {
						types = e.Types;
					}
					foreach (Type t in types) {
						if (t != null && !t.IsAbstract && typeof(ScriptableObject).IsAssignableFrom(t)) scriptableTypes.TryAdd(t.Name, t);
					}
				}
			}
			scriptableTypes.TryGetValue(name, out Type found);
			return found;
		}

		internal static void Reset() {
			loaded.Clear();
			scriptableTypes = null;
		}

		static class Json {
			internal static ScriptableObject NewScriptable(Type type, JsonElement element) {
				var so = (ScriptableObject)Cloner.New(type);
				Fill(so, element);
				Lifecycle.AwakeAsset(so);
				return so;
			}

			static void Fill(object target, JsonElement element) {
				Type type = target.GetType();
				foreach (JsonProperty p in element.EnumerateObject()) {
					FieldInfo field = Array.Find(Cloner.SerializedFields(type), f => f.Name == p.Name);
					if (field != null) field.SetValue(target, Value(p.Value, field.FieldType));
				}
			}

			static object Value(JsonElement e, Type type) {
				if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
				if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
				if (type == typeof(bool)) return e.GetBoolean();
				if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
				if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
				if (typeof(Object).IsAssignableFrom(type)) {
					if (e.ValueKind == JsonValueKind.String) return Load(e.GetString(), type);
					if (e.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(type)) return NewScriptable(type, e);
					return null;
				}
				if (type.IsArray) {
					Type elementType = type.GetElementType();
					Array array = Array.CreateInstance(elementType, e.GetArrayLength());
					int i = 0;
					foreach (JsonElement item in e.EnumerateArray()) array.SetValue(Value(item, elementType), i++);
					return array;
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
					var list = (IList)Activator.CreateInstance(type);
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item, type.GetGenericArguments()[0]));
					return list;
				}
				if (e.ValueKind != JsonValueKind.Object) return null;
				object instance = Cloner.New(type);
				Fill(instance, e);
				return instance;
			}
		}
	}
}
