// Stand-in for the Unity engine's Material, MaterialPropertyBlock and Shader (headless): properties kept by name, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		// No shader sources exist headless: every name finds a shader, the same one each time.
		public static Shader Find(string name)
		{
			Shader shader;
			if (!found.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				found[name] = shader;
			}
			return shader;
		}

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
		public static float GetGlobalFloat(string name) { return Get<float>(globals, name); }
		public static Color GetGlobalColor(string name) { return Get<Color>(globals, name); }
		public static Texture GetGlobalTexture(string name) { return Get<Texture>(globals, name); }

		internal static T Get<T>(Dictionary<string, object> values, string name)
		{
			object value;
			if (values.TryGetValue(name, out value) && value is T)
			{
				return (T)value;
			}
			if (typeof(T) == typeof(Color) && value is Vector4)
			{
				return (T)(object)(Color)(Vector4)value;
			}
			if (typeof(T) == typeof(Vector4) && value is Color)
			{
				return (T)(object)(Vector4)(Color)value;
			}
			return default(T);
		}
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] int m_RenderQueue = -1;
		// Replaced on each change, never written in place, so copies never share later changes.
		Dictionary<string, object> m_Properties = new Dictionary<string, object>();
		internal Renderer instanceOwner;

		// A placeholder for art that has no file.
		public Material()
		{
		}

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			m_Shader = source.m_Shader;
			m_RenderQueue = source.m_RenderQueue;
			m_Properties = source.m_Properties;
			name = source.name;
		}

		public Shader shader { get { return m_Shader; } set { m_Shader = value; } }

		// The shader's queue (Geometry, 2000) unless set.
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }

		public int passCount { get { return 1; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Shader.Get<Vector2>(m_Properties, "_MainTex_Offset"); } set { Set("_MainTex_Offset", value); } }

		// Without shader sources, a material has the properties that were set on it (or on the one it copies).
		public bool HasProperty(string propertyName) { return m_Properties.ContainsKey(propertyName); }

		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetColor(string name, Color value) { Set(name, value); }
		public void SetVector(string name, Vector4 value) { Set(name, value); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public float GetFloat(string name) { return Shader.Get<float>(m_Properties, name); }
		public Color GetColor(string name) { return Shader.Get<Color>(m_Properties, name); }
		public Vector4 GetVector(string name) { return Shader.Get<Vector4>(m_Properties, name); }
		public Texture GetTexture(string name) { return Shader.Get<Texture>(m_Properties, name); }

		public bool SetPass(int pass) { return pass >= 0 && pass < passCount; }

		void Set(string name, object value)
		{
			Dictionary<string, object> properties = new Dictionary<string, object>(m_Properties);
			properties[name] = value;
			m_Properties = properties;
		}
	}

	public class MaterialPropertyBlock
	{
		internal Dictionary<string, object> values = new Dictionary<string, object>();

		public bool isEmpty { get { return values.Count == 0; } }

		public void SetColor(string name, Color value) { values[name] = value; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public Color GetColor(string name) { return Shader.Get<Color>(values, name); }
		public float GetFloat(string name) { return Shader.Get<float>(values, name); }
		public void Clear() { values.Clear(); }
	}
}
