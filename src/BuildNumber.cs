/*
 * Each time it is enabled, it writes "Build #" and GameController.BuildNumber into the assigned
 * label; with no label assigned, nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildNumber : MonoBehaviour {

	[SerializeField]
	private Text _label;

	private void OnEnable()
	{
		Set(GameController.BuildNumber);
	}

	void Set(string buildNumber)
	{
		if (_label != null)
		{
			_label.text = "Build #" + buildNumber;
		}
	}
}
