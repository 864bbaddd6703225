using UnityEngine;

/// <summary>
/// The panel shown over an object whose painting is locked; its button opens the store.
/// </summary>
public class PaintLockUIController : SelectionUIController {
	protected override bool CanSelect (GameObject selection)
	{
		return selection != null;
	}

	public override bool HasPointsVisible ()
	{
		return false;
	}

	public void OpenStore ()
	{
		DemoManager.instance.DisplayBuyPanel ();
	}
}
