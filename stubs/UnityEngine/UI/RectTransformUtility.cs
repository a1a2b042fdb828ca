// Stand-in for the Unity engine's RectTransformUtility (headless): screen points mapped through the camera onto a rect's plane.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// From the screen point along the camera's ray (no camera: a screen-space overlay, the point itself looking
		// down +z) to the rect's plane, then into the rect's local space. False when the ray misses the plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
			var plane = new Plane(rect.rotation * Vector3.back, rect.position);
			float enter;
			if (!plane.Raycast(ray, out enter))
				return false;
			localPoint = rect.InverseTransformPoint(ray.GetPoint(enter));
			return true;
		}
	}
}
