// Stand-in for Unity's UnityEngine.Time: simulated time, a fixed 0.02 s frame scaled by timeScale;
// realtimeSinceStartup counts the unscaled frames (no wall clock, so runs repeat exactly).
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time => (float)Engine.time;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime => (float)Engine.Frame;
		public static float realtimeSinceStartup => (float)Engine.unscaled;
	}
}
