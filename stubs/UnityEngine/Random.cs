// Stand-in for Unity's UnityEngine.Random: one seeded generator, so a run started from the same
// seed (Engine.Reset sets it) draws the same numbers.
namespace UnityEngine
{
	public static class Random
	{
		static int currentSeed;
		static System.Random generator = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; generator = new System.Random(value); }
		}

		// Integers: min included, max excluded; min when max <= min.
		public static int Range(int min, int max)
		{
			return max > min ? generator.Next(min, max) : min;
		}

		// Floats: both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float)(1 << 24));
		}
	}
}
