/*
 * Shows PointManager's level. The fill bar shows the fractional part of the animated current value
 * as progress within the level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDisplay : ValueDisplay {
	public Image perLevelFill;
	public float baseX = 600f;

	protected override void Awake ()
	{
		float x = perLevelFill.GetComponent<RectTransform> ().sizeDelta.x;
		base.Awake ();
	}

	protected override void RegisterListener ()
	{
		PointManager.ChangedLevel += HandleChange;
	}

	protected override float GetTargetValue ()
	{
		return PointManager.instance.level;
	}

	protected override void UpdateDisplayForCurrent ()
	{
		Vector2 sizeDelta = perLevelFill.GetComponent<RectTransform> ().sizeDelta;
		// For example, a current of 3.25 with baseX 600 gives a width of 150.
		sizeDelta.x = baseX * (current % 1);
		perLevelFill.GetComponent<RectTransform> ().sizeDelta = sizeDelta;
	}
}
