// Stand-in for the Unity engine's Random (headless): the engine's xorshift128 generator with a saveable state.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			int s0;
			int s1;
			int s2;
			int s3;

			internal State(uint a, uint b, uint c, uint d)
			{
				s0 = (int)a;
				s1 = (int)b;
				s2 = (int)c;
				s3 = (int)d;
			}

			internal uint A { get { return (uint)s0; } }
			internal uint B { get { return (uint)s1; } }
			internal uint C { get { return (uint)s2; } }
			internal uint D { get { return (uint)s3; } }
		}

		static uint x, y, z, w;

		// Seeded from the clock at start-up, as a player is.
		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static void InitState(int seed)
		{
			x = (uint)seed;
			y = x * 1812433253u + 1u;
			z = y * 1812433253u + 1u;
			w = z * 1812433253u + 1u;
		}

		public static State state
		{
			get { return new State(x, y, z, w); }
			set
			{
				x = value.A;
				y = value.B;
				z = value.C;
				w = value.D;
			}
		}

		// Reading gives the first word of the current state (it moves as numbers are drawn); writing re-seeds.
		public static int seed
		{
			get { return (int)x; }
			set { InitState(value); }
		}

		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			w = w ^ (w >> 19) ^ t ^ (t >> 8);
			return w;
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
