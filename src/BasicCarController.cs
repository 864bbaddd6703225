using UnityEngine;

/// <summary>
/// Drives a town car from road cell to road cell. Its object also carries a RoadPathfinder and a
/// SaveableObject.
/// </summary>
public class BasicCarController : MonoBehaviour {

	public float speed = 2f;

	RoadPathfinder pathfinder;
	GridLocation target;

	/// <summary>
	/// Puts the car on the cell and starts it driving along the road from there.
	/// </summary>
	public void Init (GridLocation startLocation) {
		pathfinder = GetComponent<RoadPathfinder>();
		pathfinder.SetStart(startLocation);
		target = null;
		if (startLocation != null) {
			transform.position = startLocation.transform.position;
		}
	}

	void Update () {
		if (pathfinder == null || pathfinder.currentLocation == null) {
			return;
		}
		if (target == null) {
			// Waits on its cell until a road leads on.
			target = pathfinder.Advance();
			if (target == null) {
				return;
			}
		}
		Vector3 toTarget = target.transform.position - transform.position;
		float step = speed * Time.deltaTime;
		if (toTarget.magnitude <= step) {
			transform.position = target.transform.position;
			target = null;
		} else {
			transform.rotation = Quaternion.LookRotation(toTarget);
			transform.position += toTarget.normalized * step;
		}
	}
}
