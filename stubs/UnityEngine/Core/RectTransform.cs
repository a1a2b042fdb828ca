// Stand-in for the Unity engine's RectTransform (headless): anchors, pivot and size as plain values, the rect computed from them and the parent's rect.
namespace UnityEngine {
	public sealed class RectTransform : Transform {
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		internal override void CopyFrom(Transform source) {
			base.CopyFrom(source);
			if (source is RectTransform r) {
				anchorMin = r.anchorMin;
				anchorMax = r.anchorMax;
				pivot = r.pivot;
				sizeDelta = r.sizeDelta;
			}
		}

		public Rect rect {
			get {
				float w = sizeDelta.x, h = sizeDelta.y;
				if (parentT is RectTransform p) {
					Rect pr = p.rect;
					w += pr.width * (anchorMax.x - anchorMin.x);
					h += pr.height * (anchorMax.y - anchorMin.y);
				}
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}
	}
}
