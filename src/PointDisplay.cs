/*
 * Shows PointManager's points, refreshed through the ChangedPoints event.
 */
using UnityEngine;

public class PointDisplay : ValueDisplay {
	protected override void RegisterListener ()
	{
		PointManager.ChangedPoints += HandleChange;
	}

	protected override float GetTargetValue ()
	{
		return PointManager.instance.points;
	}
}
