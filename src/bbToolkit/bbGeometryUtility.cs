using UnityEngine;

namespace bbToolkit
{
	public static class bbGeometryUtility
	{
		/// <summary>
		/// Squared distance between two points seen from above (height ignored).
		/// </summary>
		public static float SqrDistanceXZ(Vector3 a, Vector3 b)
		{
			float dx = a.x - b.x;
			float dz = a.z - b.z;
			return dx * dx + dz * dz;
		}
	}
}
