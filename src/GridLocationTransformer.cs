using UnityEngine;

/// <summary>
/// Judges whether a cell may take a ground type; the caller applies the ground itself.
/// </summary>
public static class GridLocationTransformer {

	public enum TransformResult {
		Invalid,
		Success,
		Unchanged
	}

	/// <summary>
	/// A cell under a building can't be repainted. A cell that already has the type may change
	/// its look, but nothing visible happens to its kind.
	/// </summary>
	public static TransformResult TransformGridLocation (GridLocation location, GridLocation.Type type) {
		if (location == null || location.Occupier != null) {
			return TransformResult.Invalid;
		}
		if (location.GetGroundType() == type) {
			return TransformResult.Unchanged;
		}
		return TransformResult.Success;
	}
}
