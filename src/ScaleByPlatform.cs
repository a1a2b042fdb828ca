/*
 * On Awake, sets a uniform local scale: mobileScale when GameController.isMobile is set, otherwise
 * desktopScale.
 */
using UnityEngine;

public class ScaleByPlatform : MonoBehaviour
{
	public float desktopScale = 1f;

	public float mobileScale = 1.5f;

	public float Scale => GameController.isMobile ? mobileScale : desktopScale;

	private void Awake()
	{
		base.transform.localScale = Vector3.one * Scale;
	}
}
