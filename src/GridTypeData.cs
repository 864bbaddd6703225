using UnityEngine;

/// <summary>
/// A ground type shown on one painting button: its looks, its icon and the particle played when a
/// cell changes to it. Types not free in demo get a lock on their button.
/// </summary>
[System.Serializable]
public class GridTypeData {
	public Sprite icon;
	public GameObject particlePrefab;
	public bool freeInDemo = true;
	public GridTypeDataChoice[] choices;
}
