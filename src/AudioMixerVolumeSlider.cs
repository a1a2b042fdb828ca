/*
 * Binds a UI slider to an exposed mixer parameter. On enable it loads the saved value, or
 * _default, sets the slider range, applies the value to the mixer and starts listening. Each
 * change then updates the mixer and saves the value to PlayerPrefs under the parameter name.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class AudioMixerVolumeSlider : MonoBehaviour
{
	[SerializeField] private Slider _slider;

	[SerializeField] private float _default;
	[SerializeField] private float _maxRange = 1f;

	[SerializeField] private AudioMixer _audioMixer;
	[SerializeField] private float _minRange = 0f;

	[SerializeField]
	private string _parameter = string.Empty;

	private void OnEnable()
	{
		Validate();

		_slider.value = PlayerPrefs.GetFloat(_parameter, _default);
		SetLinearVolume(_slider.value);
		// Removed again in OnDisable, so repeated enable cycles do not stack listeners.
		_slider.onValueChanged.AddListener(SlideVolume);
	}

	private void OnDisable()
	{
		_slider.onValueChanged.RemoveListener(SlideVolume);
	}

	private void SlideVolume(float value)
	{
		SetLinearVolume(value);
		PlayerPrefs.SetFloat(_parameter, value);
	}

	private void Validate()
	{
		if (_slider == null) _slider = GetComponent<Slider>();

		// The range defaults to 0 to 1: the slider value is a linear volume, passed through the same
		// linear-to-dB conversion.
		_slider.minValue = _minRange;
		_slider.maxValue = _maxRange;
	}

	private void SetLinearVolume(float volume)
	{
		_audioMixer.SetFloat(_parameter, bbMath.VolumeToDB(volume));
	}
}
