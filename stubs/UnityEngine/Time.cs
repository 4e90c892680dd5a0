// Stands in for UnityEngine.Time: simulated frames of 1/60 s, scaled by timeScale.
namespace UnityEngine {
	public class Time {
		internal const float Frame = 1f / 60f;
		internal static double t, unscaled;
		static float dt = Frame;

		public static float deltaTime { get { return dt; } }
		public static float fixedDeltaTime { get { return Frame; } }
		/// <summary>
		/// Always 1/60 s; Unity measures real time.
		/// </summary>
		public static float unscaledDeltaTime { get { return Frame; } }
		public static float timeScale { get; set; } = 1f;
		public static float time { get { return (float)t; } }
		public static float realtimeSinceStartup { get { return (float)unscaled; } }
		public static int frameCount { get; private set; }

		internal static void NextFrame () {
			frameCount++;
			dt = Frame * timeScale;
			t += dt;
			unscaled += Frame;
		}

		internal static void Reset () {
			frameCount = 0; t = 0; unscaled = 0; dt = Frame; timeScale = 1f;
		}
	}
}
