// Part of the EasyTouch and FingerGestures stand-ins: the frame's pointers read from Input. Touches when there are
// any, otherwise the mouse's left button as pointer 0.
using System.Collections.Generic;
using UnityEngine;

internal struct Pointer
{
	public int id;
	public Vector2 position;
	public TouchPhase phase;
	public Pointer(int id, Vector2 position, TouchPhase phase) { this.id = id; this.position = position; this.phase = phase; }
	public bool ended => phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
}

internal static class PointerInput
{
	internal static List<Pointer> Read()
	{
		List<Pointer> list = new List<Pointer>();
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				list.Add(new Pointer(t.fingerId, t.position, t.phase));
			}
			return list;
		}
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0)) list.Add(new Pointer(0, pos, TouchPhase.Began));
		if (Input.GetMouseButtonUp(0)) list.Add(new Pointer(0, pos, TouchPhase.Ended));
		else if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0)) list.Add(new Pointer(0, pos, TouchPhase.Moved));
		return list;
	}
}
