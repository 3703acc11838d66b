// Stand-in for UnityEngine.Time: a fixed 1/60 s frame, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		const float kFrame = 1f / 60f;
		static double s_Time;

		public static float timeScale = 1f;
		public static int captureFramerate;

		/// <summary>
		/// Always 1/60 s scaled by timeScale, unlike Unity, which measures frames.
		/// </summary>
		public static float deltaTime { get { return kFrame * timeScale; } }
		public static float time { get { return (float)s_Time; } }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			s_Time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			s_Time = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
