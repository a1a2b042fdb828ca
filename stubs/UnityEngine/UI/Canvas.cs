// Stand-in for the Unity engine's Canvas, CanvasGroup and raycast filter (headless): a root canvas in a screen-space mode is placed over the screen; the groups gate interaction.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		[SerializeField] RenderMode m_RenderMode;
		[SerializeField] Camera m_Camera;
		[SerializeField] float m_PlaneDistance = 100f;
		[SerializeField] float m_ScaleFactor = 1f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; PlaceOnScreen(); } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; PlaceOnScreen(); } }
		public float scaleFactor { get { return m_ScaleFactor; } }

		// As the engine drives a root canvas (no canvas above it, whatever else it sits under) in a screen-space
		// mode: its rect covers the screen in pixels (overlay, or a camera mode without a camera), or the camera's
		// view at the plane distance in front of it.
		internal void PlaceOnScreen()
		{
			var rectTransform = transform as RectTransform;
			if (m_RenderMode == RenderMode.WorldSpace || rectTransform == null || (rectTransform.parent != null && rectTransform.parent.GetComponentInParent<Canvas>() != null))
				return;
			Camera cam = m_RenderMode == RenderMode.ScreenSpaceCamera ? m_Camera : null;
			rectTransform.pivot = new Vector2(0.5f, 0.5f);
			if (cam == null)
			{
				rectTransform.sizeDelta = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
				rectTransform.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
				rectTransform.rotation = Quaternion.identity;
				rectTransform.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
				return;
			}
			Rect pixels = cam.pixelRect;
			Vector3 center = cam.ScreenToWorldPoint(new Vector3(pixels.center.x, pixels.center.y, m_PlaneDistance));
			Vector3 left = cam.ScreenToWorldPoint(new Vector3(pixels.xMin, pixels.center.y, m_PlaneDistance));
			Vector3 right = cam.ScreenToWorldPoint(new Vector3(pixels.xMax, pixels.center.y, m_PlaneDistance));
			float perPixel = (right - left).magnitude / pixels.width;
			rectTransform.sizeDelta = new Vector2(pixels.width / m_ScaleFactor, pixels.height / m_ScaleFactor);
			rectTransform.position = center;
			rectTransform.rotation = cam.transform.rotation;
			float scale = perPixel * m_ScaleFactor;
			rectTransform.localScale = new Vector3(scale, scale, scale);
		}
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}
}
