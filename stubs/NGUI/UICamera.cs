// Stand-in for NGUI's UICamera (global namespace): each frame it turns a press and a release of the mouse's left
// button (while useMouse) or of a touch (while useTouch) into OnPress(true), OnPress(false) and OnClick sent to the
// object whose collider was hit by a ray through the Camera on this object, on the layers it draws.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	const int MouseId = -1;

	public bool useMouse = true;
	public bool useTouch = true;

	// The object each pointer (mouse or finger) pressed, until it is released.
	readonly Dictionary<int, GameObject> mPressed = new Dictionary<int, GameObject>();

	void Update()
	{
		if (useMouse)
		{
			if (Input.GetMouseButtonDown(0)) Press(MouseId, Input.mousePosition);
			if (Input.GetMouseButtonUp(0)) Release(MouseId, Input.mousePosition);
		}
		if (useTouch)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Began) Press(t.fingerId, t.position);
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) Release(t.fingerId, t.position);
			}
		}
	}

	GameObject Hit(Vector3 screenPos)
	{
		Camera cam = GetComponent<Camera>();
		if (cam == null) return null;
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit, float.PositiveInfinity, cam.cullingMask))
			return hit.collider.gameObject;
		return null;
	}

	void Press(int id, Vector3 pos)
	{
		GameObject go = Hit(pos);
		if (go == null) return;
		mPressed[id] = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	void Release(int id, Vector3 pos)
	{
		GameObject go;
		if (!mPressed.TryGetValue(id, out go)) return;
		mPressed.Remove(id);
		if (go == null) return;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (Hit(pos) == go) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}
}
