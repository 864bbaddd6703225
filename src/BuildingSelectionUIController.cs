/*
 * Selection controller for buildings: it rotates the selected building and, at most once per
 * cooldownOnClick seconds, calls PointManager's RollForPoints on it. Preview objects can't be
 * selected.
 */
using UnityEngine;

public class BuildingSelectionUIController : SelectionUIController {
	float cooldown;
	public float cooldownOnClick = 1f;

	protected override void Update()
	{
		base.Update ();
		// The countdown has no floor, so any value at or below zero lets the next rotation roll
		// again.
		cooldown -= Time.deltaTime;
	}

	public void RotateSelection(float rotation) {
		if(Selection != null) {
			Selection.GetComponent<BuildingObject>().Rotate (rotation, true);
			if(cooldown <= 0) {
				PointManager.instance.RollForPoints(Selection.GetComponent<BuildingObject>());
				cooldown = cooldownOnClick;
			}
		}
	}

	protected override bool CanSelect (GameObject selection)
	{
		return selection != null && !PreviewManager.instance.IsPreviewObject (selection);
	}
}
