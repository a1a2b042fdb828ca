using UnityEngine;

/// <summary>
/// Maths helpers. The Lerp overloads do not clamp t, so overshooting easings (back, elastic)
/// carry past the end values.
/// </summary>
public static class bbMath
{
	/// <summary>
	/// Linear volume (0 to 1) to mixer decibels: 1 is 0 dB, 0.5 about -6 dB; silence and anything
	/// below -80 dB give the mixer's floor of -80 dB.
	/// </summary>
	public static float VolumeToDB(float volume)
	{
		if (volume <= 0f)
		{
			return -80f;
		}
		return Mathf.Max(-80f, 20f * (float)System.Math.Log10(volume));
	}

	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}

	public static Vector2 Lerp(Vector2 from, Vector2 to, float t)
	{
		return new Vector2(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t);
	}

	public static Color Lerp(Color from, Color to, float t)
	{
		return new Color(
			from.r + (to.r - from.r) * t,
			from.g + (to.g - from.g) * t,
			from.b + (to.b - from.b) * t,
			from.a + (to.a - from.a) * t);
	}
}
