/*
 * Lock badge over demo-locked content. It disables its target's collider or button and opens the
 * buy panel on click, and on DemoUnlocked it restores the target and removes itself. A world
 * target is followed each frame at an offset, while a button target becomes the badge's parent.
 * The badge also destroys itself once its target is gone.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnlockDemoButton : MonoBehaviour, IPointerClickHandler, IDragHandler {
	GameObject target;
	Vector3 offset;

	void Update() {
		if(target == null) {
			Destroy (gameObject);
		} else {
			transform.position = target.transform.position + offset;
		}
	}

	public void SetTarget(GameObject target, Vector3 offset) {
		this.target = target;
		this.offset = offset;
		DemoManager.instance.DemoUnlocked += UnlockPreview;
		// Turning off the first child collider leaves the badge to catch clicks.
		target.GetComponentInChildren<Collider> ().enabled = false;
	}

	public void SetTarget(GridTypeDataButton dataButton) {
		target = dataButton.gameObject;
		DemoManager.instance.DemoUnlocked += UnlockPreview;
		target.GetComponent<Button> ().interactable = false;
		transform.SetParent (target.transform, true);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		DemoManager.instance.DisplayBuyPanel();
	}

	public void OnDrag(PointerEventData eventData) {
		if(target.GetComponent<PreviewObject>() != null) {
			// Drags over a preview target move the preview scrollbar in the opposite direction.
			PreviewCanvas.instance.MoveScrollbar (eventData.delta * -1f);
		}
	}

	public void UnlockPreview() {
		if(target != null) {
			if(target.GetComponent<PreviewObject>() != null ) {
				target.GetComponentInChildren<Collider>().enabled = true;
			} else {
				target.GetComponent<Button> ().interactable = true;
			}
		}
		// The badge is destroyed even without a target, and OnDestroy then unsubscribes.
		Destroy (gameObject);
	}

	void OnDestroy() {
		//make sure we lose our reference to destroyed objects
		if (DemoManager.instance != null) {
			// Unsubscribing keeps DemoUnlocked from calling a destroyed badge.
			DemoManager.instance.DemoUnlocked -= UnlockPreview;
		}
	}
}
