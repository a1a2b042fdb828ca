/*
 * Fills a Dropdown with the quality level names in order, so an option's index equals its quality
 * level. It applies and broadcasts whichever level is picked or passed to SetQuality.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityDropList : MonoBehaviour {

	Dropdown _dropdown;

	void Awake()
	{
		_dropdown = GetComponent<Dropdown>();
		_dropdown.options.Clear();
		
		for( int index = 0; index < QualitySettings.names.Length; index++ )
		{
			_dropdown.options.Add( new Dropdown.OptionData(QualitySettings.names[index]) );
		}
		
		_dropdown.value = QualitySettings.GetQualityLevel();
		
	}

	void OnEnable()
	{
		// Synced before the listener is added, so this assignment does not apply the level a
		// second time.
		_dropdown.value = QualitySettings.GetQualityLevel();
		_dropdown.onValueChanged.AddListener( HandleValueChanged );
	}

	void OnDisable()
	{
		_dropdown.onValueChanged.RemoveListener( HandleValueChanged );
	}

	void HandleValueChanged( int index )
	{
		SetQuality( index );
	}

	public void SetQuality( int quality )
	{
		QualitySettings.SetQualityLevel( quality );

		MessageSetQuality.Send( quality );
	}
}
