// Stand-in for the Unity engine's AnimationCurve, Keyframe, Gradient and its keys (headless): evaluated as the engine does.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The engine's WrapMode also has Default, Once and ClampForever. Only these two exist here,
	/// and Evaluate clamps for any other value.
	/// </summary>
	public enum WrapMode
	{
		Loop = 2,
		PingPong = 4
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Keys;

		// The keys sorted by time.
		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys = keys.OrderBy(k => k.time).ToArray();
		}

		public WrapMode preWrapMode;
		public WrapMode postWrapMode;

		// Clamped before the first and after the last key; cubic Hermite between keys from their tangents.
		public float Evaluate(float time)
		{
			Keyframe[] k = m_Keys;
			if (k.Length == 0)
			{
				return 0f;
			}
			float span = k[k.Length - 1].time - k[0].time;
			WrapMode wrap = time < k[0].time ? preWrapMode : postWrapMode;
			if (span > 0f && (wrap == WrapMode.Loop || wrap == WrapMode.PingPong))
			{
				float turns = (time - k[0].time) / span;
				float at = turns - Mathf.Floor(turns);
				if (wrap == WrapMode.PingPong && ((int)Mathf.Floor(turns) & 1) != 0)
				{
					at = 1f - at;
				}
				time = k[0].time + at * span;
			}
			if (time <= k[0].time)
			{
				return k[0].value;
			}
			if (time >= k[k.Length - 1].time)
			{
				return k[k.Length - 1].value;
			}
			int i = 0;
			while (time > k[i + 1].time)
			{
				i++;
			}
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0f)
			{
				return b.value;
			}
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
			{
				return a.value;
			}
			float s = (time - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value
				+ (s3 - 2f * s2 + s) * dt * a.outTangent
				+ (-2f * s3 + 3f * s2) * b.value
				+ (s3 - s2) * dt * b.inTangent;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		// Colour and alpha blend linearly between their keys and hold beyond the ends.
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			GradientColorKey[] ck = m_ColorKeys;
			if (ck.Length > 0)
			{
				int i = 0;
				while (i < ck.Length - 1 && time > ck[i + 1].time)
				{
					i++;
				}
				if (time <= ck[0].time || i == ck.Length - 1)
				{
					c = time <= ck[0].time ? ck[0].color : ck[i].color;
				}
				else
				{
					c = Color.Lerp(ck[i].color, ck[i + 1].color, (time - ck[i].time) / (ck[i + 1].time - ck[i].time));
				}
			}
			float alpha = 1f;
			GradientAlphaKey[] ak = m_AlphaKeys;
			if (ak.Length > 0)
			{
				int i = 0;
				while (i < ak.Length - 1 && time > ak[i + 1].time)
				{
					i++;
				}
				if (time <= ak[0].time || i == ak.Length - 1)
				{
					alpha = time <= ak[0].time ? ak[0].alpha : ak[i].alpha;
				}
				else
				{
					alpha = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, (time - ak[i].time) / (ak[i + 1].time - ak[i].time));
				}
			}
			c.a = alpha;
			return c;
		}
	}
}
