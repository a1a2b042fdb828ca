/*
 * Shows the name of one quality level. When clicked while enabled, it applies that level through
 * the linked QualityDropList.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityButton : MonoBehaviour {

	[SerializeField]
	Button button;
	
	[SerializeField]
	Text label;

	public QualityDropList dropList;

	int _quality;
	public int quality
	{
		get
		{
			return _quality;
		}
		set
		{
			_quality = value;
			// The value must be a valid index into QualitySettings.names.
			label.text = QualitySettings.names[ _quality ];
		}
	}

	void OnEnable()
	{
		button.onClick.AddListener( HandleClick );
	}

	void OnDisable()
	{
		button.onClick.RemoveListener( HandleClick );
	}

	void HandleClick()
	{
		dropList.SetQuality( _quality );
	}

}
