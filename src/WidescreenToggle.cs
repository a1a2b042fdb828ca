/*
 * Mirrors the widescreen preference in a Toggle on the same object and writes changes back to
 * Widescreen.Wide.
 */
using UnityEngine;
using UnityEngine.UI;

public class WidescreenToggle : MonoBehaviour {
    Toggle _toggle;

    void OnEnable() {
        if (_toggle == null) {
            _toggle = GetComponent<Toggle>();
        }
        // Set before the listener is added, so syncing the toggle does not write the preference
        // back.
        _toggle.isOn = Widescreen.Wide;
        _toggle.onValueChanged.AddListener(ToggleWidescreen);
    }

    void OnDisable() {
        // Removing the listener keeps a re-enable from registering it twice.
        _toggle.onValueChanged.RemoveListener(ToggleWidescreen);
    }


    void ToggleWidescreen(bool value) {
        Widescreen.Wide = value;
    }
}
