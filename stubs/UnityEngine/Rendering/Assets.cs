// Stand-in for the Unity engine's Mesh, Sprite, Font, Flare, TextGenerator and TextGenerationSettings (headless): art held as data.
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }
		public int[] triangles { get; set; }

		public int vertexCount { get { return vertices.Length; } }

		// The box around the vertices.
		public Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(vertexCount > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
				foreach (Vector3 v in vertices)
				{
					b.Encapsulate(v);
				}
				return b;
			}
		}
	}

	public class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;

		// A placeholder sprite stands on a blank texture of its own name.
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D();
					m_Texture.name = name;
				}
				return m_Texture;
			}
		}
	}

	public class Font : Object
	{
		[SerializeField] Material m_Material;

		// A placeholder font draws with a blank material of its own name.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
					m_Material.name = name;
				}
				return m_Material;
			}
		}
	}

	public class Flare : Object
	{
	}

	public struct TextGenerationSettings
	{
		public int fontSize;
		public float scaleFactor;
		public TextAnchor textAnchor;
		public Vector2 generationExtents;
	}

	public class TextGenerator
	{
		// No glyph metrics headless: every character advances half the font size (14 when unset).
		internal const float Advance = 0.5f;

		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			int longest = (str ?? string.Empty).Split('\n').Max(l => l.Length);
			float size = settings.fontSize > 0 ? settings.fontSize : 14;
			float scale = settings.scaleFactor > 0f ? settings.scaleFactor : 1f;
			return longest * size * Advance * scale;
		}
	}
}
