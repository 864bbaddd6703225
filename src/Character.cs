using UnityEngine;

/// <summary>
/// A town character. Its CharacterAI sends it to satisfiers; a drag picks it up and the drop sets
/// it on the free cell under the pointer, or back where it was.
/// </summary>
public class Character : MonoBehaviour, ITouchable {

	public enum State {
		Walking,
		Talking
	}

	/// <summary>
	/// The satisfier it is heading to or using; null when it has none.
	/// </summary>
	public DesireSatisfier satisfactionGenerator;
	public bool placedBefore;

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
		ParticleManager.instance.PickupCharacter(this);
	}

	public void Drop () {
		pickedUp = false;
		TouchManager.instance.selected = null;
		GridLocation cell = TouchManager.instance.GetGridLocation();
		transform.position = (cell != null && cell.Occupier == null) ? cell.transform.position : pickupPosition;
		placedBefore = true;
	}

	public GridLocation[] GetHighlighted () {
		GridLocation cell = TouchManager.instance.GetGridLocation();
		return cell != null ? new GridLocation[] { cell } : null;
	}
}
