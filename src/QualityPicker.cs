using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QualityPicker : MonoBehaviour
{
	public UnityEngine.UI.Button leftButton;
	public UnityEngine.UI.Button rightButton;
	public UnityEngine.UI.Text label;

	List<string> _quality;
	int _currentResolution;

	void OnEnable ()
	{
		if(Screen.resolutions.Length == 0)
		{
			this.enabled = false;
			return;
		}
		
		if(_quality == null)
		{
			_quality = new List<string>(QualitySettings.names);
		}
		
		// The initial sync skips expensive changes. Only button presses apply them.
		SetQuality(QualitySettings.GetQualityLevel(), false);
		
		// These listeners are removed in OnDisable, so re-enabling does not register duplicates.
		leftButton.onClick.AddListener(PreviousResolution);
		rightButton.onClick.AddListener(NextResolution);
	}
	
	void OnDisable()
	{
		leftButton.onClick.RemoveListener(PreviousResolution);
		rightButton.onClick.RemoveListener(NextResolution);
	}
	
	void NextResolution()
	{
		SetQuality(_currentResolution+1, true);
	}
	
	void PreviousResolution()
	{
		SetQuality(_currentResolution-1, true);
	}
	
	void SetQuality(int qualityLevel, bool applyExpensiveChanges)
	{
		// Wraps in both directions. With 6 levels, -1 becomes 5 and 6 becomes 0.
		_currentResolution = (qualityLevel % _quality.Count + _quality.Count) % _quality.Count;
		QualitySettings.SetQualityLevel(_currentResolution, applyExpensiveChanges);
		
		label.text = string.Format("{0}",_quality[_currentResolution]);
	}
}
