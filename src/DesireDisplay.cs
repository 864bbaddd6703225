/*
 * Shows desire number num of the selected character as an icon and a bar scaled to its level.
 * While enabled, a coroutine re-reads the desires every three seconds and hides the children when
 * the character has too few. Update redraws the stored desire every frame, so the bar follows
 * changes between polls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DesireDisplay : MonoBehaviour {
	public const float MAX_WIDTH = 100f;
	public Image slider;
	public Image icon;
	public int num;

	DesireIndicator desireIndicator;
	Desire desire;
	bool displaying = false;

	void OnEnable() {
		StartCoroutine (ManageDesires ());
	}

	void OnDisable() {
		displaying = false;
	}

	void Update() {
		if(desire != null) {
			DisplayDesire(desire);
		}
	}

	void UpdateDesire() {
		Desire[] desires = SelectionManager.instance.characterSelectionUI.Selection.GetComponent<CharacterAI>().desires;
		// The length must exceed num; for example, two desires cover only num 0 and 1.
		if (desires.Length > num) {
			SetChildrenActive (true);
			DisplayDesire (desires [num]);
		} else {
			SetChildrenActive(false);
		}
	}

	public void DisplayDesire(Desire desire) {
		icon.sprite = CharacterConfig.instance.desireIndicators [desire.type].icon;
		this.desire = desire;
		SetWidth (desire.currentDesire);
	}

	void SetWidth(float desireAmount) {
		Vector2 newSize = slider.GetComponent<RectTransform> ().sizeDelta;
		// The width is proportional: a desire at half of Desire.MAX_DESIRE gives 50 of MAX_WIDTH
		// 100.
		newSize.x = (desireAmount / Desire.MAX_DESIRE) * MAX_WIDTH;
		slider.GetComponent<RectTransform> ().sizeDelta = newSize;
	}

	void SetChildrenActive(bool toEnable) {
		slider.gameObject.SetActive (toEnable);
		icon.gameObject.SetActive (toEnable);
	}

	IEnumerator ManageDesires() {
		displaying = true;
		// The loop ends once the character selection clears or OnDisable clears displaying.
		while(SelectionManager.instance.characterSelectionUI.Selection != null && displaying) {
			UpdateDesire ();
			yield return new WaitForSeconds (3f);
		}
		displaying = false;
	}
}
