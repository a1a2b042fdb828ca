/*
 * Lists each supported screen resolution in a Dropdown, labelled through _pattern, and switches to
 * the one picked. Option indices match _resolutions, so a dropdown value indexes that list
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResolutionDropList : MonoBehaviour {

	Dropdown _dropdown;
	List<Resolution> _resolutions;

	[SerializeField]
	string _pattern = "{0}x{1}@{2}hz";

	void Awake()
	{
		_dropdown = GetComponent<Dropdown>();
		_resolutions = new List<Resolution>( Screen.resolutions );

		foreach( var resolution in _resolutions )
		{
			// With the default pattern, a width of 1920, height of 1080 and rate of 60 read
			// "1920x1080@60hz".
			_dropdown.options.Add( new Dropdown.OptionData( ToString( resolution, _pattern ) ) );
		}
	}

	void OnEnable()
	{
		// Selects the entry that matches the current resolution in width, height and refresh rate.
		// This happens before the listener exists, so nothing is applied again. FindIndex gives -1
		// when no entry matches.
		_dropdown.value = _resolutions.FindIndex( delegate(Resolution res) {
			return Compare (Screen.currentResolution, res);
		});

		_dropdown.onValueChanged.AddListener( HandleValueChanged );
	}

	bool Compare( Resolution res1, Resolution res2 )
	{
		return res1.width == res2.width && res1.height == res2.height && res1.refreshRate == res2.refreshRate;
	}

	void OnDisable()
	{
		_dropdown.onValueChanged.RemoveListener( HandleValueChanged );
	}

	void HandleValueChanged( int value )
	{
		Debug.developerConsoleVisible = true;
		Debug.LogFormat(">>>>>>>>> {0}", _dropdown.value );
		SetResolution( _resolutions[value]);
	}

	public void SetResolution( Resolution resolution )
	{
		// Keeps the present fullscreen state.
		Screen.SetResolution( resolution.width, resolution.height, Screen.fullScreen, resolution.refreshRate );
	}

	static string ToString( Resolution resolution, string pattern )
	{
		return string.Format( pattern, resolution.width, resolution.height, resolution.refreshRate );
	}
}
