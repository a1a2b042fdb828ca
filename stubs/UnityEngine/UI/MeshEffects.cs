// Stand-in for the Unity engine's UI vertex data and mesh effects (headless): UIVertex, VertexHelper, BaseMeshEffect and Shadow with real list operations.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	// The engine's colour here is a Color (it converts to and from Color32).
	public struct UIVertex
	{
		public Vector3 position;
		public Color color;
		public Vector2 uv1;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public int currentVertCount
		{
			get { return m_Vertices.Count; }
		}

		public void Clear()
		{
			m_Vertices.Clear();
			m_Indices.Clear();
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = m_Vertices[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			m_Vertices[i] = vertex;
		}

		// One vertex per triangle corner, in index order.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int index in m_Indices)
				stream.Add(m_Vertices[index]);
		}

		// Replaces the mesh with the stream: every three vertices make a triangle.
		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			if (verts == null)
				return;
			Clear();
			for (int i = 0; i < verts.Count; i++)
			{
				m_Vertices.Add(verts[i]);
				m_Indices.Add(i);
			}
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }

		// For each vertex in [start, end): a copy is appended, and the vertex itself becomes the shadow, moved by
		// (x, y) and coloured (its alpha scaled by the original's alpha), so the shadow is drawn first.
		protected void ApplyShadow(List<UIVertex> verts, Color color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; ++i)
			{
				UIVertex vertex = verts[i];
				verts.Add(vertex);
				Vector3 position = vertex.position;
				position.x += x;
				position.y += y;
				vertex.position = position;
				Color newColor = color;
				newColor.a *= verts[i].color.a;
				vertex.color = newColor;
				verts[i] = vertex;
			}
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			var output = new List<UIVertex>();
			vh.GetUIVertexStream(output);
			ApplyShadow(output, effectColor, 0, output.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}
}
