using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sounds of the project's sound table (Resources/SoundTable.json) by name. Each play
/// gets a pooled AudioSource on an object under "SoundFactory", a scene object made when first
/// needed, so sounds end with their scene (or, after SetTransform, with the transform they
/// follow). A sound goes back to the pool when it stops playing.
/// </summary>
public static class SoundFactory
{
	/// <summary>
	/// The sound table: Resources/SoundTable.json.
	/// </summary>
	public class Table : ScriptableObject
	{
		public List<SoundFactoryPrototype> prototypes;
	}

	static Dictionary<string, SoundFactoryPrototype> _prototypes;
	static readonly HashSet<string> _unknown = new HashSet<string>();
	static readonly List<SoundFactoryInstance> _playing = new List<SoundFactoryInstance>();
	static readonly Stack<AudioSource> _free = new Stack<AudioSource>();
	static Transform _root;
	static bool _mute;

	/// <summary>
	/// Silences every sound, playing or to come.
	/// </summary>
	public static bool Mute
	{
		get { return _mute; }
		set
		{
			_mute = value;
			foreach (SoundFactoryInstance playing in _playing)
			{
				if (playing.source != null)
				{
					playing.source.mute = value;
				}
			}
		}
	}

	/// <summary>
	/// Null for a name the table does not have.
	/// </summary>
	public static SoundFactoryPrototype GetPrototype(string prototypeName)
	{
		if (_prototypes == null)
		{
			_prototypes = new Dictionary<string, SoundFactoryPrototype>();
			foreach (SoundFactoryPrototype prototype in Resources.Load<Table>("SoundTable").prototypes)
			{
				_prototypes[prototype.name] = prototype;
			}
		}
		SoundFactoryPrototype found;
		_prototypes.TryGetValue(prototypeName, out found);
		return found;
	}

	/// <summary>
	/// A handle for a new play of the named sound; for a name the table does not have, a handle
	/// that does nothing (with a warning, once per name).
	/// </summary>
	public static SoundFactoryHandle Prefetch(string prototypeName)
	{
		SoundFactoryPrototype prototype = GetPrototype(prototypeName);
		if (prototype == null && !string.IsNullOrEmpty(prototypeName) && _unknown.Add(prototypeName))
		{
			Debug.LogWarning("SoundFactory: no sound named '" + prototypeName + "'");
		}
		return new SoundFactoryHandle(prototype, prototypeName, string.Empty);
	}

	internal static SoundFactoryInstance Fetch(SoundFactoryPrototype prototype)
	{
		if (_root == null)
		{
			_root = new GameObject("SoundFactory").transform;
		}
		AudioSource source = null;
		while (source == null && _free.Count > 0)
		{
			source = _free.Pop();
		}
		if (source == null)
		{
			source = new GameObject("Sound").AddComponent<AudioSource>();
		}
		source.transform.SetParent(_root);
		source.transform.localPosition = Vector3.zero;

		SoundFactoryInstance instance = new SoundFactoryInstance();
		instance.source = source;
		instance.clip = prototype.NextClip();
		instance.baseVolume = prototype.volume;
		source.clip = instance.clip;
		source.loop = false;
		source.mute = _mute;
		instance.Volume = 1f;
		instance.SetPitch(prototype.PickPitch());
		source.gameObject.name = prototype.name;
		return instance;
	}

	internal static void Play(SoundFactoryInstance instance, bool loop, float delay)
	{
		AudioSource source = instance.source;
		source.loop = loop;
		source.PlayDelayed(delay);
		if (!_playing.Contains(instance))
		{
			_playing.Add(instance);
			BBJuice.Instance.StartCoroutine(Watch(instance));
		}
	}

	/// <summary>
	/// Waits for the sound to stop (a delayed sound plays from its request on), then frees its
	/// source and calls its OnComplete callbacks. A sound whose object was destroyed just ends.
	/// </summary>
	static IEnumerator Watch(SoundFactoryInstance instance)
	{
		AudioSource source = instance.source;
		do
		{
			yield return null;
		}
		while (source != null && source.isPlaying);
		_playing.Remove(instance);
		instance.source = null;
		if (source == null)
		{
			yield break;
		}
		source.Stop();
		source.clip = null;
		if (_root != null)
		{
			source.transform.SetParent(_root);
			_free.Push(source);
		}
		else
		{
			Object.Destroy(source.gameObject);
		}
		if (instance.onComplete != null)
		{
			instance.onComplete(instance);
		}
	}
}
