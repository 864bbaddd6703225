using UnityEngine;

/// <summary>
/// A town item. It hovers FLOAT_HEIGHT above the ground; a drag picks it up and the drop sets it
/// over the free cell under the pointer, or back where it was.
/// </summary>
public class Item : MonoBehaviour, ITouchable {

	public const float FLOAT_HEIGHT = 0.5f;

	Vector3 pickupPosition;

	public bool pickedUp { get; set; }

	/// <summary>
	/// The saved position already holds the float and loading adds it again, so the height is set
	/// back to the ground's plus FLOAT_HEIGHT.
	/// </summary>
	void Start () {
		if (GridManager.instance != null) {
			Vector3 position = transform.position;
			position.y = GridManager.instance.transform.position.y + FLOAT_HEIGHT;
			transform.position = position;
		}
	}

	public Transform GetTransform () {
		return transform;
	}

	public void Pickup () {
		pickedUp = true;
		pickupPosition = transform.position;
		TouchManager.instance.selected = this;
		TouchManager.instance.Reset();
		ParticleManager.instance.PickupItem(this);
	}

	public void Drop () {
		pickedUp = false;
		TouchManager.instance.selected = null;
		GridLocation cell = TouchManager.instance.GetGridLocation();
		transform.position = (cell != null && cell.Occupier == null) ? cell.transform.position + Vector3.up * FLOAT_HEIGHT : pickupPosition;
	}

	public GridLocation[] GetHighlighted () {
		GridLocation cell = TouchManager.instance.GetGridLocation();
		return cell != null ? new GridLocation[] { cell } : null;
	}
}
