using UnityEngine;

/// <summary>
/// Paint data of a town object. index is its paint slot, saved as paintIndex; -1 until it is first
/// painted.
/// </summary>
public class TownColouringInfoData : ColouringInfoData {

	public int index = -1;
}
