// Stand-in for Unity's Random: only the members the game calls, reproducible from a seed.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random(0);

		// The host seeds the generator; runs with the same seed give the same numbers.
		public static void InitState(int seed) { s_Rng = new System.Random(seed); }

		// A number in [0, 1], both ends included.
		public static float value { get { return (float)(s_Rng.Next() / (double)(int.MaxValue - 1)); } }

		// min included, max excluded; min when the range is empty.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Rng.Next(min, max);
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
