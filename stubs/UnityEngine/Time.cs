// Stand-in for UnityEngine.Time (Unity 5.x): the player loop advances it by a fixed frame step, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		static float sTimeScale = 1.0f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value; }
		}

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			deltaTime = step * sTimeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}
	}
}
