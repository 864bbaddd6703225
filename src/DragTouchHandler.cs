using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The touch handler of every town object that can be dragged (buildings, characters, items,
/// previews): the touchable on the same object follows the pointer over the grid and shows its
/// footprint; a plain click selects the object.
/// </summary>
public class DragTouchHandler : TouchHandler {

	ITouchable touchable;

	protected override ITouchable GetTouchable () {
		touchable = GetComponent<ITouchable>();
		return touchable;
	}

	/// <summary>
	/// Moves the touchable over the point under the pointer, keeping its height, and refreshes the
	/// footprint highlight, which clears itself once the drag stops refreshing it.
	/// </summary>
	public override void HandleDrag (PointerEventData eventData) {
		Transform t = touchable.GetTransform();
		Vector3 point = TouchManager.instance.GetWorldPosition();
		t.position = new Vector3(point.x, t.position.y, point.z);
		TouchManager.instance.HandleHighlights(touchable.GetHighlighted());
	}

	/// <summary>
	/// Buildings and characters go through SelectionManager; items open their own panel.
	/// </summary>
	protected override void SelectObject () {
		if (GetComponent<Item>() != null) {
			SelectionManager.instance.itemSelectionUI.Select(gameObject);
		} else {
			SelectionManager.instance.SelectObject(gameObject);
		}
	}
}
