/*
 * Highlights a grid object by tinting its first renderer material with the valid, invalid or
 * normal colour from GridOptionConfig.
 */
using UnityEngine;

public class GridObjectHighlight : GridHighlight
{
	protected override void DisplayHighlight ()
	{
		GetComponent<MeshRenderer> ().materials[0].color = GridOptionConfig.instance.validColor;
	}

	protected override void DisplayInvalid ()
	{
		GetComponent<MeshRenderer> ().materials[0].color = GridOptionConfig.instance.invalidColor;
	}

	protected override void DisplayClear ()
	{
		GetComponent<MeshRenderer> ().materials[0].color = GridOptionConfig.instance.normalColor;
	}
}
