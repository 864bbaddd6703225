/*
 * Singleton that raycasts the grid layer each frame while no selection UI is active and the
 * primary button is held, recording the world point and the grid tile under the pointer.
 * HandleHighlights marks a set of tiles as all valid or all invalid.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
	public static TouchManager instance;

	public ITouchable selected;

	public LayerMask gridLayer;

	Vector3 currentPosition;
	GridLocation currentGridLocation;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	void Update()
	{
		if (SelectionManager.instance.currentSelectionUI == null && Input.GetMouseButton(0)) {
			RaycastHit hit;
			var ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (ray, out hit, Mathf.Infinity, gridLayer)) {
				currentPosition = hit.point;
				SetCurrentGridLocation(hit.transform.GetComponent<GridLocation>());
			}
		}
	}

	public Vector3 GetWorldPosition()
	{
		return currentPosition;
	}

	public GridLocation GetGridLocation()
	{
		return currentGridLocation;
	}

	private void SetCurrentGridLocation(GridLocation location)
	{
		// A hit without a GridLocation keeps the last tile, and only Reset clears it.
		if (location != null && location != currentGridLocation) {
			currentGridLocation = location;
		}
	}

	public void Reset()
	{
		currentGridLocation = null;
	}

	public void HandleHighlights(GridLocation[] currentHighlight)
	{
		var highlight = currentHighlight;
		// A null array is treated as empty, so no tile changes.
		if (highlight == null)
			highlight = new GridLocation[0];

		var state = GridHighlight.DisplayState.Highlight;
		foreach (var h in highlight) {
			// A single tile occupied by anything but the selected touchable makes the whole set
			// invalid. The casts compare plain references, so the selected object's own tiles stay
			// valid.
			if (h.Occupier != null && (object)h.Occupier != (object)selected) {
				state = GridHighlight.DisplayState.Invalid;
				break;
			}
		}

		foreach(var h in highlight) {
			h.GetComponent<GridHighlight>().SetState (state);
		}
	}
}
