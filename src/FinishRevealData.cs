/*
 * Holds cameras, colouring info, the calling ButtonPaintingDone and the prior mouse and touch
 * flags together.
 */
using TouchScript.Behaviors;
using UnityEngine;

public struct FinishRevealData {
	public Camera c;
	public UICamera uiCamera;
	public ColouringManager.ColouringInfo colouringInfo;
	public ButtonPaintingDone caller;
	public bool prevUseMouseValue;
	public bool prevUseTouchValue;
}
