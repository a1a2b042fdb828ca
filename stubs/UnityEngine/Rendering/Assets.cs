// Stand-in for the Unity engine's Mesh, Sprite, Font, Flare, TextGenerator and TextGenerationSettings (headless): art held as data.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		// Arrays are copied in and out, as the engine does, so a copy made by Instantiate never shares changes.
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] Vector2[] m_UV = new Vector2[0];
		[SerializeField] Color[] m_Colors = new Color[0];
		[SerializeField] int[] m_Triangles = new int[0];
		[SerializeField] Bounds m_Bounds;

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set
			{
				m_Vertices = Copy(value);
				RecalculateBounds();
			}
		}

		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = Copy(value); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }

		public int[] triangles
		{
			get { return (int[])m_Triangles.Clone(); }
			set
			{
				m_Triangles = Copy(value);
				RecalculateBounds();
			}
		}

		public int vertexCount { get { return m_Vertices.Length; } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
			for (int i = 1; i < m_Vertices.Length; i++)
			{
				b.Encapsulate(m_Vertices[i]);
			}
			m_Bounds = b;
		}

		static T[] Copy<T>(T[] value)
		{
			return value == null ? new T[0] : (T[])value.Clone();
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
			set { m_Material = value; }
		}
	}

	public class Flare : Object
	{
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public bool richText;
		public float scaleFactor;
		public TextAnchor textAnchor;
		public Vector2 generationExtents;
		public Vector2 pivot;
	}

	public class TextGenerator
	{
		// No glyph metrics headless: every character advances half the font size (14 when unset).
		internal const float Advance = 0.5f;

		public float GetPreferredWidth(string str, TextGenerationSettings settings)
		{
			int longest = 0;
			foreach (string line in (str ?? string.Empty).Split('\n'))
			{
				longest = Math.Max(longest, line.Length);
			}
			float size = settings.fontSize > 0 ? settings.fontSize : 14;
			float scale = settings.scaleFactor > 0f ? settings.scaleFactor : 1f;
			return longest * size * Advance * scale;
		}
	}
}
