using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A ground-painting button. A click makes it the painting controller's selected button, unless a
/// demo lock has made its Button not interactable.
/// </summary>
[RequireComponent(typeof(Button))]
public class GridTypeDataButton : MonoBehaviour, IPointerClickHandler {

	public Image icon;
	public GameObject selectedMarker;

	GridTypeData data;

	/// <summary>
	/// Null data hides the button. In demo, types that are not free get a lock overlay.
	/// </summary>
	public void SetGridTypeData (GridTypeData data) {
		this.data = data;
		gameObject.SetActive(data != null);
		if (data == null) {
			return;
		}
		if (icon != null) {
			icon.sprite = data.icon;
		}
		if (!data.freeInDemo && DemoManager.instance != null && DemoManager.instance.InDemo()) {
			DemoManager.instance.CreateLockObject(this);
		}
	}

	public void Select () {
		if (selectedMarker != null) {
			selectedMarker.SetActive(true);
		}
	}

	public void Deselect () {
		if (selectedMarker != null) {
			selectedMarker.SetActive(false);
		}
	}

	/// <summary>
	/// Picks one of the type's looks; all looks of a type share its gridType.
	/// </summary>
	public GridTypeDataChoice GetChoice () {
		return data.choices[Random.Range(0, data.choices.Length)];
	}

	public GameObject GetDataParticlePrefab () {
		return data.particlePrefab;
	}

	public void OnPointerClick (PointerEventData eventData) {
		if (GetComponent<Button>().interactable) {
			GetComponentInParent<GroundPaintingUIController>().SelectButton(this);
		}
	}
}
