using UnityEngine;

/// <summary>
/// The painting screen's done button. Its click starts the reveal; the panel switch comes after it,
/// from FingerPainting (no reveal model, or the end of the reveal) or from SimpleSpawner.
/// </summary>
public class ButtonPaintingDone : NGUISwitchMenu
{
	public bool withTransition = true;

	protected override void OnClick ()
	{
		if (withTransition)
			TypedSingleton<FingerPainting>.Instance.OnClickMagic (this);
		else
			TypedSingleton<FingerPainting>.Instance.OnClickMagicNoTransition (this);
	}
}
