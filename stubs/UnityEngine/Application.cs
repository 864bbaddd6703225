// Stand-in for Unity's UnityEngine.Application, RuntimePlatform, SystemLanguage, Screen, ScreenOrientation and SystemInfo
// (Unity engine player settings). Platform, bundle id, screen size and build scenes come from the host (EngineHost);
// levels are plain: loading one only records its name and index, no scene files exist and the world stays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Spanish = 34 }

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }

	public static class Application
	{
		internal const RuntimePlatform DefaultPlatform = RuntimePlatform.LinuxPlayer;
		internal const string DefaultIdentifier = "com.DefaultCompany.Game";
		internal static string dataPath = "", url, level = "";
		internal static int levelIndex = -1;
		internal static string[] buildScenes = new string[0];
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

		public static string persistentDataPath { get { return dataPath; } }
		public static RuntimePlatform platform { get; internal set; } = DefaultPlatform;
		public static string identifier { get; internal set; } = DefaultIdentifier;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } } // the stand-in's device
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName { get { return level; } }
		public static int loadedLevel { get { return levelIndex; } }

		/// <summary>Kept as the last URL opened (EngineHost.OpenedURL); nothing is launched.</summary>
		public static void OpenURL(string address) { url = address; }

		public static void LoadLevel(int index)
		{
			if (index < 0) { Debug.LogError("Application.LoadLevel: index " + index + " is out of range"); return; }
			levelIndex = index; level = index < buildScenes.Length ? buildScenes[index] : "";
		}

		public static void LoadLevel(string name) { levelIndex = Array.IndexOf(buildScenes, name); level = name; }

		/// <summary>Ready on the next frame: progress 0.9 while allowSceneActivation is false, then done.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { levelName = name, startFrame = Time.frameCount };
			loads.Add(op);
			return op;
		}

		/// <summary>Moves the pending loads on; called by the frame loop before the scripts run.</summary>
		internal static void AdvanceLoads()
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				if (Time.frameCount <= op.startFrame) continue;
				op.progress = 0.9f;
				if (!op.allowSceneActivation) continue;
				LoadLevel(op.levelName);
				op.progress = 1f; op.done = true;
				loads.Remove(op);
			}
		}

		internal static void Reset()
		{
			platform = DefaultPlatform; identifier = DefaultIdentifier;
			targetFrameRate = -1; url = null; level = ""; levelIndex = -1; buildScenes = new string[0]; loads.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; } = true;
		public static bool autorotateToPortraitUpsideDown { get; set; } = true;
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;

		internal static void Reset()
		{
			width = 1024; height = 768; orientation = ScreenOrientation.LandscapeLeft;
			autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
		}
	}

	public static class SystemInfo
	{
		/// <summary>The memory this machine makes available, in megabytes.</summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}
}
