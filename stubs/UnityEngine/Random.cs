// Stands in for UnityEngine.Random: a seeded generator, so runs repeat; EngineHost.Reset reseeds it.
namespace UnityEngine
{
	public static class Random
	{
		internal const int DEFAULT_SEED = 1;

		private static System.Random s_random = new System.Random(DEFAULT_SEED);

		// Between 0 and 1.
		public static float value
		{
			get { return (float)s_random.NextDouble(); }
		}

		// A point inside the circle of radius 1, spread evenly over its area.
		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * Mathf.PI * 2f;
				float distance = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;
			}
		}

		public static void InitState(int seed)
		{
			s_random = new System.Random(seed);
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// min included, max excluded; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max <= min ? min : s_random.Next(min, max);
		}
	}
}
