// Stand-in for UnityEngine.Time: values set by EngineHost's player loop.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; }
		public static float fixedTime { get; internal set; }
		public static float timeScale { get; set; }
		/// <summary>
		/// This value changes only when code sets it here, unlike Unity, where it follows the real
		/// clock.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		static Time()
		{
			reset();
		}

		internal static void reset()
		{
			time = deltaTime = fixedTime = realtimeSinceStartup = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
