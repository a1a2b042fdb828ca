/*
 * Lets the player step through the named quality levels with two buttons, wrapping around at
 * either end, and shows the current level's name. It disables itself when no screen resolutions
 * are reported.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QualityPicker : MonoBehaviour
{
	public UnityEngine.UI.Button leftButton;
	public UnityEngine.UI.Button rightButton;
	public UnityEngine.UI.Text label;

	List<string> _quality;
	int _currentQuality;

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
		
		// The initial sync passes false, so enabling the picker applies no expensive changes.
		SetQuality(QualitySettings.GetQualityLevel(), false);
		
		leftButton.onClick.AddListener(PreviousQuality);
		rightButton.onClick.AddListener(NextQuality);
	}
	
	void OnDisable()
	{
		leftButton.onClick.RemoveListener(PreviousQuality);
		rightButton.onClick.RemoveListener(NextQuality);
	}
	
	void NextQuality()
	{
		SetQuality(_currentQuality+1, true);
	}
	
	void PreviousQuality()
	{
		SetQuality(_currentQuality-1, true);
	}
	
	void SetQuality(int qualityLevel, bool applyExpensiveChanges)
	{
		// Wraps into range even for negative input: with 6 levels, -1 becomes ((-1 % 6) + 6) % 6 =
		// 5, and 6 becomes 0.
		_currentQuality = (qualityLevel % _quality.Count + _quality.Count) % _quality.Count;
		QualitySettings.SetQualityLevel(_currentQuality, applyExpensiveChanges);
		
		label.text = string.Format("{0}",_quality[_currentQuality]);
	}
}
