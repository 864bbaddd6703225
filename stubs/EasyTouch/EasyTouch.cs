// Stand-in for EasyTouch (global namespace). The EasyTouch component in the scene follows the first finger (or the
// mouse) and raises its static events: On_SimpleTap for a short press and release without movement, On_DragStart
// once the finger moves beyond a few pixels, On_Drag for each move, On_DragEnd on release. The gesture's pickObject
// is the object under the finger when it went down, found by a raycast through the scene's cameras.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public delegate void DragStartHandler(Gesture gesture);
	public delegate void DragHandler(Gesture gesture);
	public delegate void DragEndHandler(Gesture gesture);
	public delegate void SimpleTapHandler(Gesture gesture);

	public static event DragStartHandler On_DragStart;
	public static event DragHandler On_Drag;
	public static event DragEndHandler On_DragEnd;
	public static event SimpleTapHandler On_SimpleTap;

	const float DragThreshold = 10f;
	const float LongTapTime = 1f;

	static EasyTouch instance;
	int mFinger = -1;
	bool mDragging;
	float mStartTime;
	Vector2 mStart, mLast;
	GameObject mPick;

	void Update()
	{
		// One component drives the events, however many the scene holds.
		if (instance == null) instance = this;
		if (instance != this) return;
		foreach (Pointer p in PointerInput.Read())
		{
			if (p.phase == TouchPhase.Began)
			{
				if (mFinger >= 0) continue;
				mFinger = p.id;
				mStart = mLast = p.position;
				mStartTime = Time.time;
				mDragging = false;
				mPick = Pick(p.position);
				continue;
			}
			if (p.id != mFinger) continue;
			Gesture g = new Gesture { position = p.position, startPosition = mStart, deltaPosition = p.position - mLast, pickObject = mPick };
			mLast = p.position;
			if (p.ended)
			{
				mFinger = -1;
				if (mDragging) On_DragEnd?.Invoke(g);
				else if ((p.position - mStart).magnitude <= DragThreshold && Time.time - mStartTime < LongTapTime) On_SimpleTap?.Invoke(g);
				continue;
			}
			if (!mDragging && (p.position - mStart).magnitude > DragThreshold)
			{
				mDragging = true;
				On_DragStart?.Invoke(g);
			}
			if (mDragging && g.deltaPosition != Vector2.zero) On_Drag?.Invoke(g);
		}
	}

	// The nearest object hit through the enabled cameras, the one drawn on top (highest depth) first.
	static GameObject Pick(Vector2 pos)
	{
		List<Camera> cams = new List<Camera>(Camera.allCameras);
		cams.Sort((a, b) => b.depth.CompareTo(a.depth));
		foreach (Camera cam in cams)
		{
			RaycastHit hit;
			if (cam.enabled && Physics.Raycast(cam.ScreenPointToRay(pos), out hit, float.PositiveInfinity, cam.cullingMask))
				return hit.collider.gameObject;
		}
		return null;
	}

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register() => EngineHost.Resetting += () => { instance = null; On_DragStart = null; On_Drag = null; On_DragEnd = null; On_SimpleTap = null; };
}

public class Gesture
{
	public Vector2 position;
	public Vector2 startPosition;
	public Vector2 deltaPosition;
	public GameObject pickObject;

	// The position as a fraction of the screen's size.
	public Vector2 NormalizedPosition() { return new Vector2(position.x / Screen.width, position.y / Screen.height); }
}
