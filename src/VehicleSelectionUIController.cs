/*
 * Lets any existing object be selected; only a null selection is refused.
 */
using UnityEngine;

public class VehicleSelectionUIController : SelectionUIController {
	protected override bool CanSelect (GameObject selection)
	{
		return selection != null;
	}
}
