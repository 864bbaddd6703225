/*
 * Selection controller for characters. Each time its object is enabled with a selection and the
 * cooldown has run out, it rolls for points on the selected Character.
 */
using UnityEngine;

public class CharacterSelectionUIController : SelectionUIController {
	float cooldown;
	public float cooldownOnClick = 1f;

	protected override void Update() {
		base.Update ();
		cooldown -= Time.deltaTime;
	}

	void OnEnable() {
		// The base Select stores Selection before activating the object, so this sees the newly
		// selected character.
		if(Selection != null && cooldown <= 0) {
			PointManager.instance.RollForPoints(Selection.GetComponent<Character>());
			cooldown = cooldownOnClick;
		}
	}

	protected override bool CanSelect (GameObject selection)
	{
		return selection != null;
	}
}
