using UnityEngine;

/// <summary>
/// One cell of the town grid. Its object also carries a collider on the grid layer, a MeshRenderer
/// and a GridLocationHighlight.
/// </summary>
public class GridLocation : MonoBehaviour {

	public enum Type {
		Grass,
		Road,
		Water
	}

	public Vector2 GridCoord { get; set; }

	/// <summary>
	/// The building holding this cell, or null when it is free. It is the same object that becomes
	/// TouchManager.selected while the building is dragged.
	/// </summary>
	public BuildingObject Occupier { get; set; }

	GridTypeDataChoice groundChoice;

	public string GetGridChoiceId () {
		return groundChoice.id;
	}

	public Type GetGroundType () {
		return groundChoice.gridType;
	}

	/// <summary>
	/// While the cell is highlighted, the new look waits until the highlight clears.
	/// </summary>
	public void SetGroundType (GridTypeDataChoice choice) {
		groundChoice = choice;
		GetComponent<GridLocationHighlight>().SetBaseMaterial(choice.material);
	}
}
