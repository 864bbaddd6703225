// Stand-in host for the Unity engine (host-side only, not a Unity API): what the editor, a scene file or a device does —
// reset the world, run frames, press keys, move the pointer, touch, tilt, and set platform, bundle id, layers, screen, scenes.
using System;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Raised at the end of Reset so stand-ins with static state (events, tweens, billing) clear themselves.</summary>
		internal static event Action Resetting;

		/// <summary>A clean world: no objects, time 0, scale 1, no input, a new empty persistentDataPath and PlayerPrefs,
		/// default platform and identifier, built-in layer names, Random seeded, no level loaded, no URL opened.</summary>
		public static void Reset()
		{
			World.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			LayerMask.ResetNames();
			Random.InitState(0);
			string old = Application.persistentDataPath;
			if (old.Length > 0 && Directory.Exists(old) && Directory.GetFileSystemEntries(old).Length == 0) Directory.Delete(old);
			SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "unity-standin", Guid.NewGuid().ToString("N")));
			Resetting?.Invoke();
		}

		/// <summary>One frame: time moves on by deltaTime * timeScale; Start; FixedUpdate steps with the physics step; Update;
		/// coroutines; LateUpdate; OnGUI; end-of-frame coroutines; pending destroys; the frame's input edges are cleared.</summary>
		public static void Frame(float deltaTime = 1f / 60f) { World.Frame(deltaTime); }

		public static void Frames(int count, float deltaTime = 1f / 60f) { for (int i = 0; i < count; i++) World.Frame(deltaTime); }

		/// <summary>As many frames of deltaTime as make up the given (unscaled) seconds.</summary>
		public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
		{
			Frames((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);
		}

		public static void KeyDown(KeyCode key) { Input.Press(key); }
		public static void KeyUp(KeyCode key) { Input.Release(key); }
		public static void MouseDown(Vector2 position, int button = 0) { Input.mouse = position; Input.Press(KeyCode.Mouse0 + button); }
		public static void MouseMove(Vector2 position) { Input.mouse = position; }
		public static void MouseUp(int button = 0) { Input.Release(KeyCode.Mouse0 + button); }

		/// <summary>The touches of the next frame; after it, Began/Moved ones rest as Stationary and Ended/Canceled ones go.</summary>
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetAcceleration(Vector3 acceleration) { Input.accel = acceleration; }

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
		public static void SetIdentifier(string identifier) { Application.identifier = identifier; }
		public static void NameLayer(int layer, string name) { LayerMask.names[layer] = name; }
		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetBuildScenes(params string[] names) { Application.buildScenes = (string[])names.Clone(); }

		/// <summary>The last address given to Application.OpenURL (null when none).</summary>
		public static string OpenedURL { get { return Application.url; } }

		/// <summary>Points persistentDataPath (and PlayerPrefs) at a folder, e.g. an earlier run's, to read back what it saved.</summary>
		public static void SetPersistentDataPath(string path)
		{
			Directory.CreateDirectory(path);
			Application.dataPath = path;
			PlayerPrefs.Forget();
		}

		/// <summary>The app going to the background (true) or coming back (false): OnApplicationPause to every awake component.</summary>
		public static void ApplicationPause(bool paused) { World.SendToAll("OnApplicationPause", paused); }
	}
}
