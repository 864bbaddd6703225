using UnityEngine;

/// <summary>
/// An object shown in the preview bar. Dragged into the town it creates prefabToSpawn on the cells
/// under the pointer, within CreationManager's limits, and goes back to its place in the bar.
/// </summary>
public class PreviewObject : MonoBehaviour, ITouchable {

	public GameObject prefabToSpawn;
	/// <summary>
	/// Previews that are not free get a lock in demo mode.
	/// </summary>
	public bool freeInDemo;

	Vector3 pickupPosition;

	public bool pickedUp { get; set; }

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

	public void Drop () {
		pickedUp = false;
		TouchManager.instance.selected = null;
		transform.position = pickupPosition;
		GridLocation[] cells = GetHighlighted();
		if (cells == null) {
			return;
		}
		BuildingObject building = prefabToSpawn.GetComponent<BuildingObject>();
		// The whole footprint must be on the grid and free before anything is counted.
		if (building != null && cells.Length != building.footprint.Length) {
			return;
		}
		foreach (GridLocation cell in cells) {
			if (cell.Occupier != null) {
				return;
			}
		}
		// Buildings are not counted: loading a level counts only characters, items and cars.
		if (building == null && !CreationManager.instance.AttemptAddType(GetObjectType())) {
			return;
		}
		Spawn(cells);
	}

	/// <summary>
	/// A building's footprint under the pointer, or the one cell under it for anything else.
	/// </summary>
	public GridLocation[] GetHighlighted () {
		BuildingObject building = prefabToSpawn.GetComponent<BuildingObject>();
		if (building != null) {
			return building.GetHighlighted();
		}
		GridLocation cell = TouchManager.instance.GetGridLocation();
		return cell != null ? new GridLocation[] { cell } : null;
	}

	CreationManager.ObjectType GetObjectType () {
		if (prefabToSpawn.GetComponent<Character>() != null) {
			return CreationManager.ObjectType.Character;
		} else if (prefabToSpawn.GetComponent<Item>() != null) {
			return CreationManager.ObjectType.Item;
		}
		return CreationManager.ObjectType.Car;
	}

	void Spawn (GridLocation[] cells) {
		Vector3 position = cells[0].transform.position;
		if (prefabToSpawn.GetComponent<Item>() != null) {
			position += Vector3.up * Item.FLOAT_HEIGHT;
		}
		GameObject spawned = Instantiate(prefabToSpawn, position, prefabToSpawn.transform.rotation);
		if (spawned.GetComponent<BuildingObject>() != null) {
			Vector2[] coords = new Vector2[cells.Length];
			for (int i = 0; i < cells.Length; i++) {
				coords[i] = cells[i].GridCoord;
			}
			GridManager.instance.AttemptPlaceGridObject(spawned.GetComponent<BuildingObject>(), coords);
		} else if (spawned.GetComponent<BasicCarController>() != null) {
			spawned.GetComponent<BasicCarController>().Init(cells[0]);
		}
	}
}
