/*
 * While held, springs the scroll view one unit per frame along direction until xLimit. On release
 * it recenters on a child if the view has a UICenterOnChild.
 */
using UnityEngine;

public class ScrollViewButton : MonoBehaviour {

	public UIScrollView scrollview;
	public int direction = 1;
	public float strength = 10;

	bool isPressed;
	public float xLimit;
	void OnPress(bool pressed)
	{
		isPressed = pressed;
		if(!pressed)
		{
			UICenterOnChild centerOnChild = scrollview.GetComponentInChildren<UICenterOnChild>();
			if(centerOnChild)
			{
				centerOnChild.Recenter();
			}
		}

	}

	void Update()
	{
		// For a positive direction, pressing stops once local x reaches xLimit; for a negative
		// one, once x falls to xLimit or below.
		if (scrollview.transform.localPosition.x >= xLimit && direction > 0)
		{
			isPressed = false;
		}
		if(scrollview.transform.localPosition.x <= xLimit &&direction < 0)
		{
			isPressed = false;
		}
		if(isPressed)
		{
			scrollview.RestrictWithinBounds(true);
			// Each frame aims one unit past the current position, so the motion lasts only as long
			// as isPressed.
			SpringPanel.Begin(scrollview.gameObject,scrollview.transform.localPosition + Vector3.right * direction, strength);
			
		}
	}
}
