// Stand-in for UnityEngine.Random (Unity engine): a seedable xorshift128 generator, seeded the same on every run.
namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static int seedValue;
		static Random() { InitState(0); }

		public static void InitState(int seed)
		{
			seedValue = seed;
			s0 = (uint)seed; s1 = s0 * 1812433253u + 1u; s2 = s1 * 1812433253u + 1u; s3 = s2 * 1812433253u + 1u;
		}
		public static int seed { get { return seedValue; } set { InitState(value); } }

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// A float in [0, 1], both ends included.
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		// An int in [min, max); min when the range is empty.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + (Next() % (uint)((long)max - min)));
			return (int)(min - (Next() % (uint)((long)min - max)));
		}
	}
}
