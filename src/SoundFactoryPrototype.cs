using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sound of the project's sound table (Resources/SoundTable.json): its clips, played in turn
/// (the cycle) when there are several, its volume, the range its pitch is picked from, and how
/// long its clips run (the project has no audio files, so a clip is made that long).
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

	[NonSerialized]
	int _cycle;

	/// <summary>
	/// The next play starts again from the first clip.
	/// </summary>
	public void ResetCycle()
	{
		_cycle = 0;
	}

	internal AudioClip NextClip()
	{
		string clipName = clips[_cycle];
		_cycle = (_cycle + 1) % clips.Count;
		return AudioClip.Create(clipName, Mathf.CeilToInt(length * SampleRate), 1, SampleRate, false);
	}

	internal float PickPitch()
	{
		return pitchMin == pitchMax ? pitchMin : UnityEngine.Random.Range(pitchMin, pitchMax);
	}

	const int SampleRate = 44100;
}
