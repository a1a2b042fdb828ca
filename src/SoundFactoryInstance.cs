using System;
using UnityEngine;

/// <summary>
/// One play of a sound, on a pooled AudioSource. Once the sound has stopped the instance lets go
/// of the source (which may play other sounds), and setting its volume does nothing more.
/// </summary>
public class SoundFactoryInstance
{
	internal AudioSource source;
	internal AudioClip clip;
	internal float baseVolume;
	internal float pitch;
	internal Action<SoundFactoryInstance> onComplete;
	float _volume = 1f;

	/// <summary>
	/// How long the clip plays at the instance's pitch.
	/// </summary>
	public float length
	{
		get { return clip == null ? 0f : clip.length / Mathf.Abs(pitch); }
	}

	/// <summary>
	/// The volume relative to the sound's own (1 plays it as the table sets it).
	/// </summary>
	public float Volume
	{
		get { return _volume; }
		set
		{
			_volume = value;
			if (source != null)
			{
				source.volume = baseVolume * value;
			}
		}
	}

	internal void SetPitch(float value)
	{
		pitch = value;
		if (source != null)
		{
			source.pitch = value;
		}
	}
}
