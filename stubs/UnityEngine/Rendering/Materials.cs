// Stand-in for the Unity engine's Material, MaterialPropertyBlock and Shader (headless): properties kept by name, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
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

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
	}

	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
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
			m_Properties = source.m_Properties;
			name = source.name;
		}

		public Color color { get { return Get<Color>("_Color"); } set { Set("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get<Vector2>("_MainTex_Offset"); } set { Set("_MainTex_Offset", value); } }

		// Without shader sources, a material has the properties that were set on it (or on the one it copies).
		public bool HasProperty(string propertyName) { return m_Properties.ContainsKey(propertyName); }

		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetVector(string name, Vector4 value) { Set(name, value); }
		public void SetTexture(string name, Texture value) { Set(name, value); }
		public Texture GetTexture(string name) { return Get<Texture>(name); }

		public bool SetPass(int pass) { return pass == 0; }

		T Get<T>(string name)
		{
			object value;
			return m_Properties.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}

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

		public void SetColor(string name, Color value) { values[name] = value; }
	}
}
