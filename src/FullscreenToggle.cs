/*
 * Keeps a UI toggle and the fullscreen setting in step.
 */
using UnityEngine;
using UnityEngine.UI;
public class FullscreenToggle : MonoBehaviour {
	
	public Toggle toggleButton;

	void OnEnable () {
		// Set before subscribing so the initial sync doesn't call ToggleFullscreen.
		toggleButton.isOn = Screen.fullScreen;
		toggleButton.onValueChanged.AddListener( ToggleFullscreen );
	}
	
	void OnDisable () {
		toggleButton.onValueChanged.RemoveListener( ToggleFullscreen );
	}
	
	void ToggleFullscreen ( bool value ) {
		Screen.fullScreen = value;
	}
}
