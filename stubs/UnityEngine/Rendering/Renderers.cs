// Stand-in for the Unity engine's Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, MeshFilter and TextMesh (headless): values held, nothing drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps each renderer's materials and property block as data and draws nothing; reading
	/// material or materials swaps in a copy owned by this renderer, and bounds takes a TextMesh's
	/// estimated text box, else a MeshFilter's mesh, else a unit cube, through the transform.
	/// </summary>
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		Dictionary<string, object> m_PropertyBlock = new Dictionary<string, object>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
				{
					m_Materials = new Material[1];
				}
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// The first read gives this renderer its own copy of the shared material (named "... (Instance)"), kept from then on.
		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set
			{
				sharedMaterial = value;
				if (value != null)
				{
					value.instanceOwner = this;
				}
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_Materials.Length];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = Instance(i);
				}
				return result;
			}
			set
			{
				sharedMaterials = value;
				foreach (Material m in m_Materials)
				{
					if (m != null)
					{
						m.instanceOwner = this;
					}
				}
			}
		}

		Material Instance(int index)
		{
			Material m = m_Materials[index];
			if (m == null || m.instanceOwner == this)
			{
				return m;
			}
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.instanceOwner = this;
			m_Materials[index] = copy;
			return copy;
		}

		// World box around the drawn shape: the text of a TextMesh, else the MeshFilter's mesh, else a unit cube,
		// through the transform.
		public Bounds bounds
		{
			get
			{
				Bounds local = new Bounds(Vector3.zero, Vector3.one);
				TextMesh text = GetComponent<TextMesh>();
				MeshFilter filter = GetComponent<MeshFilter>();
				if (text != null)
				{
					local = text.LocalBounds();
				}
				else if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0)
				{
					local = filter.sharedMesh.bounds;
				}
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return world;
			}
		}

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.values = new Dictionary<string, object>(m_PropertyBlock);
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_PropertyBlock = new Dictionary<string, object>(properties.values);
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			Array.Resize(ref m_Positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_Positions[index] = position;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "Hello World";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] Color m_Color = Color.white;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }

		// The text block in local space: a line is a tenth of the font size (14 when unset) times characterSize
		// high, a character half that wide; anchored at its upper left corner.
		internal Bounds LocalBounds()
		{
			string[] lines = (m_Text ?? string.Empty).Split('\n');
			// Text size here comes from the font size alone (14 when it is 0), unlike Unity, which
			// measures the font's own glyphs.
			float em = (m_FontSize > 0 ? m_FontSize : 14) * 0.1f * m_CharacterSize;
			float w = lines.Max(l => l.Length) * em * TextGenerator.Advance;
			float h = lines.Length * em;
			return new Bounds(new Vector3(w * 0.5f, h * -0.5f, 0f), new Vector3(w, h, 0f));
		}
	}
}
