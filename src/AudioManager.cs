/*
 * At start, each channel's saved PlayerPrefs value is applied to its mixer parameter after the
 * linear-to-dB conversion. The value is keyed by the mixer parameter name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {

	[SerializeField]
	private List<AudioChannel> channels = new List<AudioChannel>();

	private void Start()
	{
		channels.ForEach(c => c.Update());
	}

	[Serializable]
	public class AudioChannel
	{
		public AudioMixer audioMixer;

		public string parameter = string.Empty;
		public float defaultValue;

		public void Update()
		{
			// A missing key is first written with the default, so later reads find it.
			if (!PlayerPrefs.HasKey(parameter)) PlayerPrefs.SetFloat(parameter, defaultValue);
			SetLinearVolume(PlayerPrefs.GetFloat(parameter, defaultValue));
		}

		void SetLinearVolume(float volume)
		{
			audioMixer.SetFloat(parameter, bbMath.VolumeToDB(volume));
		}
	}
}
