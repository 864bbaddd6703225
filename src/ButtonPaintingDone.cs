using UnityEngine;

/// <summary>
/// The painting screen's done button. Its click starts the reveal; the panel switch comes after it,
/// from FingerPainting (no reveal model, or the end of the reveal) or from SimpleSpawner.
/// </summary>
public class ButtonPaintingDone : NGUISwitchMenu
{
	protected override void OnClick ()
	{
		TypedSingleton<FingerPainting>.Instance.OnClickMagic (this);
	}
}
