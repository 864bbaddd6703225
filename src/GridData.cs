/*
 * Saves the grid size and each cell's grid choice id as one flat list, and maps a cell back to its
 * choice on load.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GridData")]
public class GridData {

    [XmlElement("width")]
    public int width { get; set; }
    [XmlElement("height")]
    public int height { get; set; }
    [XmlElement("grid")]
    public List<string> gridTypeChoices { get; set; }

	public GridData () {}

	public GridData (GridManager gridManager) {
		width = gridManager.width;
		height = gridManager.height;

		gridTypeChoices = new List<string>();
		// x is the outer loop and y the inner, so cell (x, y) is stored at index x * height + y.
		for (float x = 0; x < width; x++) {
			for (float y = 0; y < height; y++) {
				gridTypeChoices.Add(gridManager.GetGridLocation( new Vector2(x, y)).GetGridChoiceId());
			}
		}
	}

	public GridTypeDataChoice GetGridType (int x, int y) {
		// For example, with height 4, cell (2, 1) reads index 9.
		string gridChoiceId = gridTypeChoices[x * height + y];
		if (GridLocationConfig.instance.availableGridTypeChoices.ContainsKey( gridChoiceId )) {
			return GridLocationConfig.instance.availableGridTypeChoices[gridChoiceId];
		} else {
			// An id that is no longer available falls back to the configured default choice.
			return GridLocationConfig.instance.availableGridTypeChoices[GridLocationConfig.instance.defaultGridChoiceId];
		}
	}
}
