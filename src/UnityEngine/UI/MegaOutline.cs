using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Mega Outline", 16)]
	public class MegaOutline : Shadow {
		[SerializeField]
		float _offset = 0.0f;

		[SerializeField]
		float _distance = 0.0f;

		[SerializeField]
		int _steps = 8;

		protected MegaOutline()
		{
		}

		/// <summary>
		/// Draws _steps copies of the mesh around a circle of radius _distance, starting at angle
		/// _offset and shifted by effectDistance.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;

			if (!IsActive())
				return;

			var output = new List<UIVertex> ();
			vh.GetUIVertexStream(output);

			var start = 0;
			var end = output.Count;
			// With the default 8 steps, copies are spaced 45 degrees apart.
			var ang = 2f * Mathf.PI / _steps;
			var ofs = _offset;

			for (int index = 0; index < _steps; index++)
			{
				// Each pass moves the vertices still in place (the mesh at first, then the copy the
				// pass before appended) and appends an unmoved copy, so every copy is offset from
				// the original at its own angle: 8 steps give 9 times the original vertices.
				ApplyShadow(output, effectColor, start, output.Count, _distance * Mathf.Cos( ofs ) + effectDistance.x, _distance * Mathf.Sin( ofs ) + effectDistance.y);

				start = end;
				end = output.Count;
				ofs += ang;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}
}
