// Stand-in for UnityEngine.Random: a seedable xorshift128 generator (same seed, same sequence).
namespace UnityEngine {
	public static class Random {
		static uint s0, s1, s2, s3;

		static Random () {
			InitState(System.Environment.TickCount);
		}

		public static void InitState (int seed) {
			uint x = (uint)seed;
			s0 = x;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
			for (int i = 0; i < 8; i++) Next();
		}

		static uint Next () {
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		static float Value () {
			return (Next() & 0x7FFFFFu) / (float)0x7FFFFF;
		}

		public static float Range (float minInclusive, float maxInclusive) {
			return minInclusive + (maxInclusive - minInclusive) * Value();
		}

		public static int Range (int minInclusive, int maxExclusive) {
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(Next() % (uint)((long)maxExclusive - minInclusive)));
			return (int)(minInclusive - (long)(Next() % (uint)((long)minInclusive - maxExclusive)));
		}
	}
}
