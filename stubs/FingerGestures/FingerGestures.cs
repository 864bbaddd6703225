// Stand-in for FingerGestures 1.x global events (global namespace). The FingerGestures component in the scene turns
// the frame's touches (or the mouse, as finger 0) into per-finger down/move/up/tap events and, for a single finger,
// tap and drag begin/move/end events.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerMoveEventHandler OnFingerMove;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerTapEventHandler OnFingerTap;
	public static event TapEventHandler OnTap;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;

	// A finger that moves further than this (pixels) drags instead of tapping; a tap is also no longer than TapTime.
	const float MoveThreshold = 5f;
	const float TapTime = 0.5f;

	class Finger { public Vector2 start, last; public float startTime; public bool moved, dragging; }

	static FingerGestures instance;
	readonly Dictionary<int, Finger> mFingers = new Dictionary<int, Finger>();

	void Update()
	{
		// One component drives the events, however many the scene holds.
		if (instance == null) instance = this;
		if (instance != this) return;
		foreach (Pointer p in PointerInput.Read())
		{
			Finger f;
			if (p.phase == TouchPhase.Began)
			{
				mFingers[p.id] = new Finger { start = p.position, last = p.position, startTime = Time.time };
				OnFingerDown?.Invoke(p.id, p.position);
				continue;
			}
			if (!mFingers.TryGetValue(p.id, out f)) continue;
			bool single = mFingers.Count == 1;
			if (p.ended)
			{
				mFingers.Remove(p.id);
				float held = Time.time - f.startTime;
				OnFingerUp?.Invoke(p.id, p.position, held);
				if (f.dragging) OnDragEnd?.Invoke(p.position);
				else if (!f.moved && (p.position - f.start).magnitude <= MoveThreshold && held <= TapTime)
				{
					OnFingerTap?.Invoke(p.id, p.position);
					if (single) OnTap?.Invoke(p.position);
				}
				continue;
			}
			if (p.position == f.last) continue;
			Vector2 delta = p.position - f.last;
			f.last = p.position;
			OnFingerMove?.Invoke(p.id, p.position);
			if (!f.moved && (p.position - f.start).magnitude > MoveThreshold)
			{
				f.moved = true;
				if (single)
				{
					f.dragging = true;
					OnDragBegin?.Invoke(p.position, f.start);
				}
			}
			if (f.dragging) OnDragMove?.Invoke(p.position, delta);
		}
	}

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register() => EngineHost.Resetting += () =>
	{
		instance = null; OnFingerDown = null; OnFingerMove = null; OnFingerUp = null; OnFingerTap = null;
		OnTap = null; OnDragBegin = null; OnDragMove = null; OnDragEnd = null;
	};
}
