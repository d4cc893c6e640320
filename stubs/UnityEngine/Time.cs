// Plain stand-in for the Unity engine (UnityEngine.Time), written for this project's scripts; not Unity's code.

namespace UnityEngine {
	public static class Time {
		internal static double timeD, fixedTimeD, realD;
		internal static float dt, unscaledDt;
		internal static bool inFixed;

		public static float time { get { return (float)(inFixed ? fixedTimeD : timeD); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
		public static float unscaledDeltaTime { get { return unscaledDt; } }
		public static float fixedTime { get { return (float)fixedTimeD; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)realD; } }
		public static int frameCount { get; internal set; }

		public static float timeScale { get; set; } = 1;

		/// <summary>
		/// Not Unity API: puts every clock, the frame count, timeScale and fixedDeltaTime back to
		/// their start values.
		/// </summary>
		internal static void Reset() {
			timeD = fixedTimeD = realD = 0;
			dt = unscaledDt = 0;
			inFixed = false;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
