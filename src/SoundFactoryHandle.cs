using System;
using UnityEngine;

/// <summary>
/// A sound fetched from the SoundFactory, set up and played through chained calls. A handle
/// without a prototype (an unknown name, or the "DUMMY" handle) is valid to use and does nothing.
/// </summary>
public class SoundFactoryHandle
{
	public SoundFactoryInstance instance;

	public SoundFactoryHandle(SoundFactoryPrototype prototype, string name, string group)
	{
		if (prototype != null)
		{
			instance = SoundFactory.Fetch(prototype);
		}
	}

	/// <summary>
	/// How long the sound plays at its pitch; 0 without a sound.
	/// </summary>
	public float LengthFromPitch
	{
		get { return instance == null ? 0f : instance.length; }
	}

	/// <summary>
	/// True when the handle has a sound to play.
	/// </summary>
	public bool Valid()
	{
		return instance != null;
	}

	public SoundFactoryHandle SetPosition(Vector3 position)
	{
		if (Live)
		{
			instance.source.transform.position = position;
		}
		return this;
	}

	/// <summary>
	/// Places the sound at position in the audio listener's own space (x to its right, y up,
	/// z ahead).
	/// </summary>
	public SoundFactoryHandle SetPositionToListener(Vector3 position)
	{
		AudioListener listener = UnityEngine.Object.FindObjectOfType<AudioListener>();
		return SetPosition(listener == null ? position : listener.transform.TransformPoint(position));
	}

	/// <summary>
	/// The sound follows the transform (and ends with it).
	/// </summary>
	public SoundFactoryHandle SetTransform(Transform transform)
	{
		if (Live)
		{
			instance.source.transform.SetParent(transform);
			instance.source.transform.localPosition = Vector3.zero;
		}
		return this;
	}

	/// <summary>
	/// Scales the sound's own pitch.
	/// </summary>
	public SoundFactoryHandle SetPitch(float pitch)
	{
		if (instance != null)
		{
			instance.SetPitch(instance.pitch * pitch);
		}
		return this;
	}

	/// <summary>
	/// The volume relative to the sound's own.
	/// </summary>
	public SoundFactoryHandle SetVolume(float volume)
	{
		if (instance != null)
		{
			instance.Volume = volume;
		}
		return this;
	}

	public SoundFactoryHandle Play()
	{
		return Play(0f);
	}

	/// <summary>
	/// Starts the sound after delay seconds.
	/// </summary>
	public SoundFactoryHandle Play(float delay)
	{
		if (Live)
		{
			SoundFactory.Play(instance, false, delay);
		}
		return this;
	}

	public SoundFactoryHandle PlayLoop()
	{
		if (Live)
		{
			SoundFactory.Play(instance, true, 0f);
		}
		return this;
	}

	/// <summary>
	/// Takes the relative volume to targetVolume over duration seconds; a later fade replaces this
	/// one.
	/// </summary>
	public SoundFactoryHandle Fade(float targetVolume, float duration)
	{
		if (instance != null)
		{
			SoundFactoryInstance faded = instance;
			float from = faded.Volume;
			BBJuice.Juice(faded, t => faded.Volume = bbMath.Lerp(from, targetVolume, t), duration, BBJuice.Options.Single("fade"));
		}
		return this;
	}

	/// <summary>
	/// Called with the instance when the sound stops playing.
	/// </summary>
	public SoundFactoryHandle OnComplete(Action<SoundFactoryInstance> callback)
	{
		if (instance != null)
		{
			instance.onComplete += callback;
		}
		return this;
	}

	bool Live
	{
		get { return instance != null && instance.source != null; }
	}
}
