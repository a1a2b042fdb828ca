// Stand-in for the Unity engine's ScrollRect (headless): the horizontal scroll position computed from, and applied to, the content's place in the viewport.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		// 0 with the content's left edge at the view's left edge, 1 with its right edge at the view's right edge.
		public float horizontalNormalizedPosition
		{
			get
			{
				Bounds view = ViewBounds();
				Bounds content = ContentBounds();
				if (content.size.x <= view.size.x || Mathf.Approximately(content.size.x, view.size.x))
					return view.min.x > content.min.x ? 1f : 0f;
				return (view.min.x - content.min.x) / (content.size.x - view.size.x);
			}
			set
			{
				if (m_Content == null)
					return;
				Bounds view = ViewBounds();
				Bounds content = ContentBounds();
				float hiddenLength = content.size.x - view.size.x;
				float contentMin = view.min.x - value * hiddenLength;
				Vector3 localPosition = m_Content.localPosition;
				float newX = localPosition.x + contentMin - content.min.x;
				if (Mathf.Abs(localPosition.x - newX) > 0.01f)
				{
					localPosition.x = newX;
					m_Content.localPosition = localPosition;
				}
			}
		}

		// The scroll rect's own rect is the view.
		Bounds ViewBounds()
		{
			Rect rect = ((RectTransform)transform).rect;
			return new Bounds(rect.center, rect.size);
		}

		// Around the content's corners, in the view's local space.
		Bounds ContentBounds()
		{
			if (m_Content == null)
				return new Bounds(Vector3.zero, Vector3.zero);
			var viewRect = (RectTransform)transform;
			Rect rect = m_Content.rect;
			var bounds = new Bounds(viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.xMin, rect.yMin, 0f))), Vector3.zero);
			bounds.Encapsulate(viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.xMin, rect.yMax, 0f))));
			bounds.Encapsulate(viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.xMax, rect.yMax, 0f))));
			bounds.Encapsulate(viewRect.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.xMax, rect.yMin, 0f))));
			return bounds;
		}
	}
}
