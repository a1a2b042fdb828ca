using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens. Each runs as a coroutine on one object, "BBJuice", made on first use and kept across
/// scene loads, so a tween outlives the scene object that started it. A tween calls its function
/// with the eased t at once (t = 0), then each frame once its delay is over, and last with exactly
/// 1; its end callback follows. A tween stops early, without its end callback, when StopAll or a
/// newer tween of the same Single tag on the same target stops it, or when its target is a
/// destroyed Object.
/// </summary>
public class BBJuice : MonoBehaviour
{
	public delegate void JuiceFunction(float t);
	public delegate void JuiceCallback(object target);
	public delegate void JuiceAction();

	/// <summary>
	/// A running tween: its target and its Single tag (null when it has none).
	/// </summary>
	public class JuiceEntry
	{
		public object target;
		public string identifier;
		internal bool stopped;
	}

	/// <summary>
	/// How a tween runs; every setter returns the options so calls chain.
	/// </summary>
	public class JuiceOptions
	{
		internal float delay;
		internal Func<float, float> ease = t => t;
		internal string identifier;
		internal JuiceCallback end;
		internal JuiceCallback delayEnd;
		internal JuiceFunction extra;
		internal bool localSpace;
		internal bool unscaledTime;

		/// <summary>
		/// Seconds to wait before the tween starts moving.
		/// </summary>
		public JuiceOptions Delay(float seconds) { delay = seconds; return this; }

		/// <summary>
		/// Starting this tween stops every running tween with the same tag on the same target.
		/// </summary>
		public JuiceOptions Single(string identifier) { this.identifier = identifier; return this; }

		/// <summary>
		/// Called with the target when the tween has finished.
		/// </summary>
		public JuiceOptions CallbackEnd(JuiceCallback callback) { end += callback; return this; }

		/// <summary>
		/// Called with the target when the delay is over and the tween starts moving.
		/// </summary>
		public JuiceOptions CallbackDelay(JuiceCallback callback) { delayEnd += callback; return this; }

		/// <summary>
		/// Another function called with the same eased t as the tween's own.
		/// </summary>
		public JuiceOptions ExtraJuice(JuiceFunction function) { extra += function; return this; }

		/// <summary>
		/// MoveTo/MoveBy/RotateTo/RotateBy work on the local position and rotation.
		/// </summary>
		public JuiceOptions UseLocalSpace() { localSpace = true; return this; }

		/// <summary>
		/// The tween and its delay run on unscaled time, so they go on while the game is paused.
		/// </summary>
		public JuiceOptions UnscaledTime() { unscaledTime = true; return this; }

		public JuiceOptions TweenQuadInOut() { ease = t => t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2) / 2f; return this; }
		public JuiceOptions TweenCubicIn() { ease = t => t * t * t; return this; }
		public JuiceOptions TweenCubicOut() { ease = t => 1f - Mathf.Pow(1f - t, 3); return this; }
		public JuiceOptions TweenCubicInOut() { ease = t => t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3) / 2f; return this; }
		public JuiceOptions TweenCircIn() { ease = t => 1f - Mathf.Sqrt(1f - t * t); return this; }
		public JuiceOptions TweenCircOut() { ease = t => Mathf.Sqrt(1f - (t - 1f) * (t - 1f)); return this; }
		public JuiceOptions TweenCircInOut() { ease = t => t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2)) + 1f) / 2f; return this; }
		public JuiceOptions TweenBackIn() { ease = t => BackC3 * t * t * t - BackC1 * t * t; return this; }
		public JuiceOptions TweenBackOut() { ease = t => 1f + BackC3 * Mathf.Pow(t - 1f, 3) + BackC1 * Mathf.Pow(t - 1f, 2); return this; }
		public JuiceOptions TweenElasticOut() { ease = t => Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * ElasticC4) + 1f; return this; }

		/// <summary>
		/// Eases through the named curve of the project's curve table (Resources/JuiceCurves).
		/// </summary>
		public JuiceOptions TweenAnimationCurve(string curveName) { ease = Curve(curveName).Evaluate; return this; }

		internal float Now { get { return unscaledTime ? Time.unscaledTime : Time.time; } }

		const float BackC1 = 1.70158f;
		const float BackC3 = BackC1 + 1f;
		const float ElasticC4 = 2f * Mathf.PI / 3f;
	}

	/// <summary>
	/// The easing curves named in Resources/JuiceCurves.json: each key is (time, value, in
	/// tangent, out tangent).
	/// </summary>
	public class CurveTable : ScriptableObject
	{
		[Serializable]
		public class NamedCurve
		{
			public string name;
			public List<Vector4> keys;
		}

		public List<NamedCurve> curves;
	}

	static BBJuice _instance;
	static Dictionary<string, AnimationCurve> _curves;

	public static BBJuice Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("BBJuice");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<BBJuice>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// A fresh set of options (linear, no delay, no tag).
	/// </summary>
	public static JuiceOptions Options
	{
		get { return new JuiceOptions(); }
	}

	/// <summary>
	/// The tweens running now, from their start (delay included) until they finish or stop.
	/// </summary>
	public List<JuiceEntry> juices = new List<JuiceEntry>();

	readonly List<KeyValuePair<int, JuiceAction>> _fixedThinks = new List<KeyValuePair<int, JuiceAction>>();

	/// <summary>
	/// Calls function(t) with t eased from 0 to 1 over duration seconds. The returned coroutine
	/// ends when the tween finishes or stops.
	/// </summary>
	public static Coroutine Juice(object target, JuiceFunction function, float duration, JuiceOptions options = null)
	{
		options = options ?? Options;
		if (options.identifier != null)
		{
			StopAll(target, options.identifier);
		}
		BBJuice juice = Instance;
		JuiceEntry entry = new JuiceEntry { target = target, identifier = options.identifier };
		juice.juices.Add(entry);
		return juice.StartCoroutine(juice.Run(entry, function + options.extra, duration, options));
	}

	public static Coroutine MoveTo(GameObject target, Vector3 position, float duration, JuiceOptions options = null)
	{
		options = options ?? Options;
		Transform transform = target.transform;
		bool local = options.localSpace;
		Vector3 from = local ? transform.localPosition : transform.position;
		return Juice(target, t => SetPosition(transform, local, from + (position - from) * t), duration, options);
	}

	public static Coroutine MoveBy(GameObject target, Vector3 offset, float duration, JuiceOptions options = null)
	{
		options = options ?? Options;
		Transform transform = target.transform;
		bool local = options.localSpace;
		Vector3 from = local ? transform.localPosition : transform.position;
		return Juice(target, t => SetPosition(transform, local, from + offset * t), duration, options);
	}

	public static Coroutine RotateTo(GameObject target, Vector3 eulerAngles, float duration, JuiceOptions options = null)
	{
		options = options ?? Options;
		Transform transform = target.transform;
		bool local = options.localSpace;
		Quaternion from = local ? transform.localRotation : transform.rotation;
		Quaternion to = Quaternion.Euler(eulerAngles);
		return Juice(target, t => SetRotation(transform, local, Quaternion.SlerpUnclamped(from, to, t)), duration, options);
	}

	/// <summary>
	/// Turns by rotation on top of the rotation at the start: about world axes, or with
	/// UseLocalSpace about the object's own axes.
	/// </summary>
	public static Coroutine RotateBy(GameObject target, Quaternion rotation, float duration, JuiceOptions options = null)
	{
		options = options ?? Options;
		Transform transform = target.transform;
		bool local = options.localSpace;
		Quaternion from = local ? transform.localRotation : transform.rotation;
		return Juice(target, t =>
		{
			Quaternion turn = Quaternion.SlerpUnclamped(Quaternion.identity, rotation, t);
			SetRotation(transform, local, local ? from * turn : turn * from);
		}, duration, options);
	}

	public static Coroutine ScaleTo(GameObject target, Vector3 scale, float duration, JuiceOptions options = null)
	{
		Transform transform = target.transform;
		Vector3 from = transform.localScale;
		return Juice(target, t => transform.localScale = from + (scale - from) * t, duration, options);
	}

	/// <summary>
	/// Stops the target's running tweens: all of them, or only those with the given tag.
	/// </summary>
	public static void StopAll(object target, string identifier = null)
	{
		if (_instance == null)
		{
			return;
		}
		_instance.juices.RemoveAll(entry =>
		{
			if (!object.ReferenceEquals(entry.target, target) || (identifier != null && entry.identifier != identifier))
			{
				return false;
			}
			entry.stopped = true;
			return true;
		});
	}

	/// <summary>
	/// Calls action once, delay seconds (scaled time) from now.
	/// </summary>
	public static void NextThink(float delay, JuiceAction action)
	{
		Instance.StartCoroutine(Think(delay, action));
	}

	/// <summary>
	/// Calls action in the fixedFrames-th physics step from now.
	/// </summary>
	public static void NextThinkFixed(int fixedFrames, JuiceAction action)
	{
		Instance._fixedThinks.Add(new KeyValuePair<int, JuiceAction>(fixedFrames, action));
	}

	static IEnumerator Think(float delay, JuiceAction action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	void FixedUpdate()
	{
		KeyValuePair<int, JuiceAction>[] thinks = _fixedThinks.ToArray();
		_fixedThinks.Clear();
		foreach (KeyValuePair<int, JuiceAction> think in thinks)
		{
			if (think.Key <= 1)
			{
				think.Value();
			}
			else
			{
				_fixedThinks.Add(new KeyValuePair<int, JuiceAction>(think.Key - 1, think.Value));
			}
		}
	}

	IEnumerator Run(JuiceEntry entry, JuiceFunction function, float duration, JuiceOptions options)
	{
		float start = options.Now + options.delay;
		if (options.delay > 0f)
		{
			// The start state shows through the delay.
			Apply(entry, function, options, 0f);
		}
		while (options.Now < start)
		{
			yield return null;
			if (Stopped(entry))
			{
				yield break;
			}
		}
		if (options.delayEnd != null)
		{
			Guarded(entry, () => options.delayEnd(entry.target));
		}
		while (true)
		{
			float t = duration > 0f ? Mathf.Clamp01((options.Now - start) / duration) : 1f;
			Apply(entry, function, options, t);
			if (t >= 1f || Stopped(entry))
			{
				break;
			}
			yield return null;
			if (Stopped(entry))
			{
				yield break;
			}
		}
		if (entry.stopped)
		{
			yield break;
		}
		juices.Remove(entry);
		if (options.end != null)
		{
			options.end(entry.target);
		}
	}

	void Apply(JuiceEntry entry, JuiceFunction function, JuiceOptions options, float t)
	{
		float eased = t >= 1f ? 1f : options.ease(t);
		Guarded(entry, () => function(eased));
	}

	/// <summary>
	/// A tween whose function or callback throws ends there (the engine logs the exception), and
	/// leaves the list of running tweens.
	/// </summary>
	void Guarded(JuiceEntry entry, Action call)
	{
		try
		{
			call();
		}
		catch
		{
			entry.stopped = true;
			juices.Remove(entry);
			throw;
		}
	}

	/// <summary>
	/// True once the tween was stopped or its target destroyed; a destroyed target's tween leaves
	/// the list here.
	/// </summary>
	bool Stopped(JuiceEntry entry)
	{
		UnityEngine.Object target = entry.target as UnityEngine.Object;
		if (!entry.stopped && !object.ReferenceEquals(target, null) && target == null)
		{
			entry.stopped = true;
			juices.Remove(entry);
		}
		return entry.stopped;
	}

	static void SetPosition(Transform transform, bool local, Vector3 position)
	{
		if (local)
		{
			transform.localPosition = position;
		}
		else
		{
			transform.position = position;
		}
	}

	static void SetRotation(Transform transform, bool local, Quaternion rotation)
	{
		if (local)
		{
			transform.localRotation = rotation;
		}
		else
		{
			transform.rotation = rotation;
		}
	}

	static AnimationCurve Curve(string curveName)
	{
		if (_curves == null)
		{
			_curves = new Dictionary<string, AnimationCurve>();
			foreach (CurveTable.NamedCurve named in Resources.Load<CurveTable>("JuiceCurves").curves)
			{
				_curves[named.name] = new AnimationCurve(named.keys.ConvertAll(k => new Keyframe(k.x, k.y, k.z, k.w)).ToArray());
			}
		}
		return _curves[curveName];
	}
}
