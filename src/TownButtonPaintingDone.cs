/*
 * On click, stops painting with 3 and tells FingerPainting that the drawing is complete.
 */
using UnityEngine;

public class TownButtonPaintingDone : NGUISwitchMenu
{
	protected override void OnClick()
	{
		PaintableManager.instance.StopPainting (3);
		TypedSingleton<FingerPainting>.Instance.OnDrawingComplete ();
	}
}
