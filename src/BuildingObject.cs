using UnityEngine;

/// <summary>
/// A building on the town grid. It holds the cells of its footprint; a drag picks it up and the
/// drop places it on the cells under the pointer, or sends it back.
/// </summary>
public class BuildingObject : MonoBehaviour, ITouchable {

	/// <summary>
	/// The cells it covers, as offsets from the cell under the pointer, before rotation.
	/// </summary>
	public Vector2[] footprint = new Vector2[] { Vector2.zero };
	public float rotationSpeed = 360f;

	public float targetRotation;
	public bool placedBefore;

	GridLocation[] gridLocations = new GridLocation[0];
	Vector3 pickupPosition;

	public bool pickedUp { get; set; }

	void Update () {
		// Turns toward the target yaw each frame.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0f, targetRotation, 0f), rotationSpeed * Time.deltaTime);
	}

	public GridLocation[] GetGridLocation () {
		return gridLocations;
	}

	/// <summary>
	/// Called by GridManager once the cells are granted: frees the old cells, claims the new ones
	/// and stands on their middle. The first placement of a new building sets off fireworks.
	/// </summary>
	public void Place (GridLocation[] cells) {
		foreach (GridLocation cell in gridLocations) {
			if (cell != null && cell.Occupier == this) {
				cell.Occupier = null;
			}
		}
		Vector3 centre = Vector3.zero;
		foreach (GridLocation cell in cells) {
			cell.Occupier = this;
			centre += cell.transform.position;
		}
		gridLocations = cells;
		centre = centre / cells.Length;
		transform.position = new Vector3(centre.x, transform.position.y, centre.z);
		if (!placedBefore) {
			placedBefore = true;
			ParticleManager.instance.PlaceNewBuilding(this);
		}
	}

	/// <summary>
	/// Adds to the target yaw. With reclaim set, a placed building takes the cells of its turned
	/// footprint; when they are not free it keeps its old cells and yaw.
	/// </summary>
	public void Rotate (float rotation, bool reclaim) {
		targetRotation += rotation;
		if (reclaim && gridLocations.Length > 0
			&& !GridManager.instance.AttemptPlaceGridObject(this, FootprintAt(gridLocations[0].GridCoord))) {
			targetRotation -= rotation;
		}
	}

	/// <summary>
	/// The footprint's cells around an anchor cell, turned by the target yaw in quarter turns. The
	/// anchor comes first.
	/// </summary>
	Vector2[] FootprintAt (Vector2 anchor) {
		int turns = ((int)System.Math.Round(targetRotation / 90f) % 4 + 4) % 4;
		Vector2[] cells = new Vector2[footprint.Length];
		for (int i = 0; i < footprint.Length; i++) {
			Vector2 offset = footprint[i];
			for (int t = 0; t < turns; t++) {
				offset = new Vector2(offset.y, -offset.x);
			}
			cells[i] = new Vector2(anchor.x + offset.x, anchor.y + offset.y);
		}
		return cells;
	}

	#region ITouchable implementation

	public Transform GetTransform () {
		return transform;
	}

	public void Pickup () {
		pickedUp = true;
		pickupPosition = transform.position;
		TouchManager.instance.selected = this;
		TouchManager.instance.Reset();
		ParticleManager.instance.PickupPreview(this);
	}

	/// <summary>
	/// Placed on the cells under the pointer, or back where it was when any is missing or taken.
	/// </summary>
	public void Drop () {
		pickedUp = false;
		TouchManager.instance.selected = null;
		GridLocation anchor = TouchManager.instance.GetGridLocation();
		if (anchor == null || !GridManager.instance.AttemptPlaceGridObject(this, FootprintAt(anchor.GridCoord))) {
			transform.position = pickupPosition;
			return;
		}
		SoundManager.instance.PlaySound(TownSoundConfig.instance.dropSound);
	}

	/// <summary>
	/// The cells of the footprint under the pointer that exist on the grid.
	/// </summary>
	public GridLocation[] GetHighlighted () {
		GridLocation anchor = TouchManager.instance.GetGridLocation();
		if (anchor == null) {
			return null;
		}
		System.Collections.Generic.List<GridLocation> cells = new System.Collections.Generic.List<GridLocation>();
		foreach (Vector2 coord in FootprintAt(anchor.GridCoord)) {
			GridLocation cell = GridManager.instance.GetGridLocation(coord);
			if (cell != null) {
				cells.Add(cell);
			}
		}
		return cells.ToArray();
	}

	#endregion
}
