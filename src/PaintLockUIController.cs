using UnityEngine;

/// <summary>
/// The panel shown over an object whose painting is locked.
/// </summary>
public class PaintLockUIController : SelectionUIController {
	protected override bool CanSelect (GameObject selection)
	{
		return selection != null;
	}
}
