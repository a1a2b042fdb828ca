using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sound of the project's sound table (Resources/SoundTable.json): its clips, played in turn
/// (the cycle) when there are several, its volume, the range its pitch is picked from, its group,
/// and how long its clips run (the project has no audio files, so the length stands in for them).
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
			// The project has no audio files: a length in the table makes a clip that long, and
			// without one the clip comes from Resources.
			clip = length > 0f
				? AudioClip.Create(clipName, Mathf.CeilToInt(length * SampleRate), 1, SampleRate, false)
				: Resources.Load<AudioClip>(clipName);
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
