// Stand-in for NGUI's scrolling (global namespace): UIScrollView, UICenterOnChild and SpringPanel. The view is moved
// by moving its transform; its rest position (where it started) is the centre of what it shows.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	bool mHasRest;
	Vector3 mRest;

	void Awake() { CaptureRest(); }

	internal Vector3 restPosition { get { CaptureRest(); return mRest; } }

	void CaptureRest()
	{
		if (mHasRest) return;
		mHasRest = true;
		mRest = transform.localPosition;
	}

	// Moves the content back to where it started, stopping any spring.
	public void ResetPosition()
	{
		CaptureRest();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mRest;
	}

	// Widgets have no size here, so the content never lies out of bounds: nothing is moved and false is returned.
	public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UICenterOnChild : MonoBehaviour
{
	const float SpringStrength = 8f;

	// Springs the scroll view above so that the child of this object nearest to the view's centre comes to the centre.
	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null || transform.childCount == 0) return;
		Transform vt = view.transform;
		Vector3 centre = view.restPosition;
		Vector3 best = Vector3.zero;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 offset = InParentSpace(child, vt) - centre;
			offset.z = 0f;
			if (offset.sqrMagnitude < bestDist) { bestDist = offset.sqrMagnitude; best = offset; }
		}
		if (bestDist < float.MaxValue) SpringPanel.Begin(view.gameObject, vt.localPosition - best, SpringStrength);
	}

	// The position of t in the space of view's parent, from the local transforms between them.
	static Vector3 InParentSpace(Transform t, Transform view)
	{
		Vector3 p = Vector3.zero;
		for (Transform x = t; x != null; x = x.parent)
		{
			p = x.localPosition + x.localRotation * Vector3.Scale(x.localScale, p);
			if (x == view) break;
		}
		return p;
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	// Starts (or retargets) the spring on go, moving its local position to pos frame by frame.
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		// NGUI's spring: a lerp of strength/1000 for each millisecond of the frame.
		float dt = Mathf.Min(Time.deltaTime, 1f);
		float k = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), Mathf.Round(dt * 1000f));
		Vector3 after = Vector3.Lerp(transform.localPosition, target, k);
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; }
		transform.localPosition = after;
	}
}
