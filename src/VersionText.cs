/*
 * Each time it is enabled, writes the bundle version into a Text, using the Text on the same
 * object when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {

	public Text versionText;

	void Reset()
	{
		versionText = GetComponent<Text>();
	}

	void OnEnable()
	{
		if ( versionText == null )
		{
			versionText = GetComponent<Text>();
		}

		if (versionText != null) {
			versionText.text = VersionInfo.BundleVersion;
		}
	}
}
