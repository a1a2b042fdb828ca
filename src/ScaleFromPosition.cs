/*
 * Each frame scales by the reference's local y: y on Y and 1/y on X and Z, e.g. y = 2 gives (0.5,
 * 2, 0.5).
 */
using UnityEngine;

public class ScaleFromPosition : MonoBehaviour
{
	public Transform referenceTransform;

	private void Update()
	{
		float y = referenceTransform.localPosition.y;
		base.transform.localScale = new Vector3(1f / y, y, 1f / y);
	}
}
