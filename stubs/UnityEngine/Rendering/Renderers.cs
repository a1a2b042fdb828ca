// Stand-in for the Unity engine's Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer, MeshFilter and TextMesh (headless): values held, nothing drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		MaterialPropertyBlock m_PropertyBlock;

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
				else
				{
					m_Materials = (Material[])m_Materials.Clone();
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
			m_Materials = (Material[])m_Materials.Clone();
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
			dest.Clear();
			if (m_PropertyBlock != null)
			{
				foreach (var pair in m_PropertyBlock.values)
				{
					dest.values[pair.Key] = pair.Value;
				}
			}
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_PropertyBlock = null;
			if (properties != null)
			{
				m_PropertyBlock = new MaterialPropertyBlock();
				foreach (var pair in properties.values)
				{
					m_PropertyBlock.values[pair.Key] = pair.Value;
				}
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = new Vector3[0];

		public int positionCount { get { return m_Positions.Length; } }

		public void SetVertexCount(int count)
		{
			Vector3[] positions = new Vector3[count];
			Array.Copy(m_Positions, positions, Math.Min(count, m_Positions.Length));
			m_Positions = positions;
		}

		public void SetPosition(int index, Vector3 position)
		{
			Vector3[] positions = (Vector3[])m_Positions.Clone();
			positions[index] = position;
			m_Positions = positions;
		}

		public Vector3 GetPosition(int index)
		{
			return m_Positions[index];
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		Mesh m_Instance;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		// The first read gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (m_Mesh != null && m_Mesh != m_Instance)
				{
					Mesh copy = new Mesh();
					copy.vertices = m_Mesh.vertices;
					copy.uv = m_Mesh.uv;
					copy.colors = m_Mesh.colors;
					copy.triangles = m_Mesh.triangles;
					copy.bounds = m_Mesh.bounds;
					copy.name = m_Mesh.name + " Instance";
					m_Mesh = m_Instance = copy;
				}
				return m_Mesh;
			}
			set { m_Mesh = m_Instance = value; }
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		[SerializeField] string m_Text = "Hello World";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize;
		[SerializeField] float m_CharacterSize = 1f;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] TextAnchor m_Anchor = TextAnchor.UpperLeft;

		public string text { get { return m_Text; } set { m_Text = value; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
		public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }

		// The text block in local space: a line is a tenth of the font size (14 when unset) times characterSize
		// high, a character half that wide; placed around the origin by the anchor.
		internal Bounds LocalBounds()
		{
			string[] lines = (m_Text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			float em = (m_FontSize > 0 ? m_FontSize : 14) * 0.1f * m_CharacterSize;
			float w = longest * em * TextGenerator.Advance;
			float h = lines.Length * em * m_LineSpacing;
			int column = (int)m_Anchor % 3, row = (int)m_Anchor / 3;
			Vector3 center = new Vector3(w * (0.5f - column * 0.5f), h * (row * 0.5f - 0.5f), 0f);
			return new Bounds(center, new Vector3(w, h, 0f));
		}
	}
}
