using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A screen-space lens flare: blobs laid out along the line through the screen centre, each with
/// its own size, place on that line, rotation and tint; size and FlareColor act on the whole flare.
/// Nothing is drawn headless, so the component holds the values its animators write.
/// </summary>
public class bbFlare : MonoBehaviour
{
	[System.Serializable]
	public class Blob
	{
		public float screenSize = 1f;
		public float screenPosition;
		/// <summary>Rotation in degrees.</summary>
		public float angle;
		public Color color = Color.white;
	}

	public List<Blob> blobs = new List<Blob>();
	public float size = 1f;
	public Color FlareColor { get; set; }
}
