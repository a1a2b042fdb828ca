using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sound of the project's sound table (Resources/SoundTable.json): its clips, played in turn
/// (the cycle) when there are several, its volume, the range its pitch is picked from, its group,
/// and how long its clips run (a clip file that is present gives its own length instead).
/// </summary>
[Serializable]
public class SoundFactoryPrototype
{
	public string name;
	public List<string> clips = new List<string>();
	public float volume = 1f;
	public float pitchMin = 1f;
	public float pitchMax = 1f;
	public float length;
	public string group = string.Empty;

	[NonSerialized]
	int _cycle;
	[NonSerialized]
	Dictionary<string, AudioClip> _loaded;

	/// <summary>
	/// The next play starts again from the first clip.
	/// </summary>
	public void ResetCycle()
	{
		_cycle = 0;
	}

	internal AudioClip NextClip()
	{
		string clipName = clips[_cycle % clips.Count];
		_cycle = (_cycle + 1) % clips.Count;
		if (_loaded == null)
		{
			_loaded = new Dictionary<string, AudioClip>();
		}
		AudioClip clip;
		if (!_loaded.TryGetValue(clipName, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>(clipName);
			if ((clip == null || clip.length <= 0f) && length > 0f)
			{
				clip = AudioClip.Create(clipName, Mathf.CeilToInt(length * SampleRate), 1, SampleRate, false);
			}
			_loaded[clipName] = clip;
		}
		return clip;
	}

	internal float PickPitch()
	{
		return pitchMin == pitchMax ? pitchMin : UnityEngine.Random.Range(pitchMin, pitchMax);
	}

	const int SampleRate = 44100;
}
