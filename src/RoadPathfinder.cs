using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps a car's road cell and picks the next one: a neighbouring road cell, not the one it came
/// from unless the road ends.
/// </summary>
public class RoadPathfinder : MonoBehaviour {

	public GridLocation currentLocation;

	GridLocation previousLocation;

	public void SetStart (GridLocation location) {
		currentLocation = location;
		previousLocation = null;
	}

	/// <summary>
	/// Moves on to the next road cell and returns it, or null when no road leads on.
	/// </summary>
	public GridLocation Advance () {
		List<GridLocation> options = new List<GridLocation>();
		Vector2 coord = currentLocation.GridCoord;
		Vector2[] steps = { new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) };
		foreach (Vector2 step in steps) {
			GridLocation next = GridManager.instance.GetGridLocation(new Vector2(coord.x + step.x, coord.y + step.y));
			if (next != null && next.GetGroundType() == GridLocation.Type.Road && next != previousLocation) {
				options.Add(next);
			}
		}
		if (options.Count == 0) {
			if (previousLocation == null || previousLocation.GetGroundType() != GridLocation.Type.Road) {
				return null;
			}
			options.Add(previousLocation);
		}
		previousLocation = currentLocation;
		currentLocation = options[Random.Range(0, options.Count)];
		return currentLocation;
	}
}
