// Stand-in for the Unity engine's Random (headless): the engine's xorshift128 generator with a saveable state.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint x, y, z, w;
		}

		static State s;

		// Seeded from the clock at start-up, as a player is.
		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			s.x = (uint)seed;
			s.y = s.x * 1812433253u + 1u;
			s.z = s.y * 1812433253u + 1u;
			s.w = s.z * 1812433253u + 1u;
		}

		public static State state { get { return s; } set { s = value; } }

		// Reading gives the first word of the current state (it moves as numbers are drawn); writing re-seeds.
		public static int seed { get { return (int)s.x; } set { InitState(value); } }

		static uint Next()
		{
			uint t = s.x ^ (s.x << 11);
			s.x = s.y;
			s.y = s.z;
			s.z = s.w;
			s.w = s.w ^ (s.w >> 19) ^ t ^ (t >> 8);
			return s.w;
		}

		// In [0, 1], both ends included.
		public static float value { get { return (Next() & 0x007FFFFFu) * (1f / 8388607f); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded (min when they are equal).
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + (long)(Next() % (uint)((long)max - min)));
			}
			if (min > max)
			{
				return (int)(min - (long)(Next() % (uint)((long)min - max)));
			}
			return min;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float zz = Range(-1f, 1f);
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(1f - zz * zz);
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), zz);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
			}
		}
	}
}
