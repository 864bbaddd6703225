// Stand-in for Unity's UnityEngine.Time (Unity engine clock), moved on by EngineHost.Frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, realNow;
		internal static float dt = 1f / 60f;
		internal static bool inFixed;
		static float scale = 1f;

		public static float time { get { return (float)(inFixed ? fixedNow : now); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
		public static float realtimeSinceStartup { get { return (float)realNow; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }

		/// <summary>Scales the game clock; 0 pauses time, Update still runs.</summary>
		public static float timeScale
		{
			get { return scale; }
			set { if (value < 0f) Debug.LogError("Time.timeScale is out of range; it must be 0 or more."); else scale = value; }
		}

		internal static void Reset()
		{
			now = fixedNow = realNow = 0; dt = 1f / 60f; inFixed = false; scale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
		}
	}
}
