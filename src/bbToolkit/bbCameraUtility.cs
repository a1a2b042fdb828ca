using UnityEngine;

namespace bbToolkit
{
	public static class bbCameraUtility
	{
		/// <summary>
		/// Where the pointer's ray from the main camera meets the plane through the origin with the
		/// given normal. False when there is no main camera, or the ray is parallel to the plane or
		/// points away from it.
		/// </summary>
		public static bool MouseOnPlane(out Vector3 point, Vector3 planeNormal)
		{
			point = Vector3.zero;
			Camera camera = Camera.main;
			if (camera == null)
			{
				return false;
			}
			Ray ray = camera.ScreenPointToRay(UserInput.Position());
			float facing = Vector3.Dot(ray.direction, planeNormal);
			if (Mathf.Abs(facing) < 1e-6f)
			{
				return false;
			}
			float distance = -Vector3.Dot(ray.origin, planeNormal) / facing;
			if (distance < 0f)
			{
				return false;
			}
			point = ray.origin + ray.direction * distance;
			return true;
		}
	}
}
