/*
 * Selection controller for items that accepts any non-null object.
 */
using UnityEngine;

public class ItemSelectionUIController : SelectionUIController {
	protected override bool CanSelect (GameObject selection)
	{
		return selection != null;
	}
}
