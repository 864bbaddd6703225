using UnityEngine;

/// <summary>
/// One look of a ground type. The id is saved per grid cell, so it must stay stable.
/// </summary>
[System.Serializable]
public class GridTypeDataChoice {
	public string id;
	public GridLocation.Type gridType;
	public Material material;
}
