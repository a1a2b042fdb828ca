// Stand-in for the Unity engine's UI graphics (headless): Graphic, MaskableGraphic, Text, Image and RawImage hold what they would draw.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		// The nearest canvas up the hierarchy.
		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		// Nothing is drawn, so there is no mesh or material to rebuild.
		public virtual void SetAllDirty()
		{
		}

		// As the engine: every raycast filter from here up to the root must accept the point.
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			if (!IsActive())
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (ICanvasRaycastFilter filter in t.GetComponents<ICanvasRaycastFilter>())
				{
					if (!filter.IsRaycastLocationValid(sp, eventCamera))
						return false;
				}
			}
			return true;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;

		TextGenerator m_LayoutGenerator;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }

		// Layout units per screen pixel: the canvas's scale factor.
		public float pixelsPerUnit
		{
			get
			{
				Canvas localCanvas = canvas;
				return localCanvas != null ? localCanvas.scaleFactor : 1f;
			}
		}

		public TextGenerator cachedTextGeneratorForLayout
		{
			get { return m_LayoutGenerator ?? (m_LayoutGenerator = new TextGenerator()); }
		}

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			var settings = new TextGenerationSettings();
			settings.generationExtents = extents;
			settings.textAnchor = m_Alignment;
			settings.scaleFactor = pixelsPerUnit;
			return settings;
		}

		public virtual float preferredWidth
		{
			get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; }
		}
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class RawImage : MaskableGraphic
	{
	}
}
