// Stand-in for Unity's UnityEngine.Input, KeyCode, Touch and TouchPhase (Unity engine input): the state is set by the host
// (EngineHost.KeyDown, MouseDown, SetTouches, ...); the "Down"/"Up" edges hold only during the next frame run.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		/// <summary>
		/// Only these keys are defined, with Unity's numbers; the other mouse buttons are reached
		/// by arithmetic, as Mouse0 + 1 for the right button in GetMouseButton.
		/// </summary>
		None = 0, Escape = 27, Space = 32, R = 114, LeftControl = 306, Mouse0 = 323
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId; this.position = position; this.phase = phase; deltaPosition = Vector2.zero; tapCount = 1;
		}
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), downNext = new HashSet<KeyCode>(), upNext = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static Vector3 mouse, accel;
		internal static Touch[] touchList = new Touch[0];

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get { return accel; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		internal static void Press(KeyCode k) { if (held.Add(k)) downNext.Add(k); }
		internal static void Release(KeyCode k) { if (held.Remove(k)) upNext.Add(k); }

		/// <summary>Frame start: the edges pressed since the last frame become this frame's edges.</summary>
		internal static void BeginFrame()
		{
			down = new HashSet<KeyCode>(downNext); up = new HashSet<KeyCode>(upNext);
			downNext.Clear(); upNext.Clear();
		}

		/// <summary>Frame end: edges cleared; began/moved touches rest, ended ones go.</summary>
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			var rest = new List<Touch>();
			foreach (Touch t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
				Touch r = t; r.phase = TouchPhase.Stationary; r.deltaPosition = Vector2.zero; rest.Add(r);
			}
			touchList = rest.ToArray();
		}

		internal static void SetTouches(Touch[] next)
		{
			next = (Touch[])(next ?? new Touch[0]).Clone();
			for (int i = 0; i < next.Length; i++)
				foreach (Touch old in touchList)
					if (old.fingerId == next[i].fingerId && next[i].deltaPosition == Vector2.zero) next[i].deltaPosition = next[i].position - old.position;
			touchList = next;
		}

		internal static void Reset()
		{
			held.Clear(); downNext.Clear(); upNext.Clear(); down.Clear(); up.Clear();
			mouse = accel = Vector3.zero; touchList = new Touch[0];
		}
	}
}
