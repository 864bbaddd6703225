/*
 * Records a building's position, rotation, prefab id, paint index and the grid cells it covers, so
 * it can be written to XML and rebuilt on load. The constructor fills the inherited fields and
 * then copies each cell's grid coordinate. ConstructGameObject spawns the building through the
 * base class, marks it as placed, places it on those cells through GridManager and points its
 * reveal prefab at the source prefab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("BuildingData")]
public class BuildingData : PaintableSerializedGameObject {

	[XmlElement("gridLocations")]
	public List<XmlVector2> gridLocations;

	public BuildingData () {}

	public BuildingData (GameObject gameObject) {
		SetGameObjectValues( gameObject );

		GridLocation[] locations = gameObject.GetComponent<BuildingObject>().GetGridLocation();
		gridLocations = new List<XmlVector2>();
		foreach (GridLocation location in locations) {
			gridLocations.Add( new XmlVector2(location.GridCoord) );
		}
	}

	public override GameObject ConstructGameObject (Dictionary<string, GameObject> referenceMap) {
		GameObject gameObject = base.ConstructGameObject (referenceMap);
		if (gameObject == null) {
			return null;
		}

		// Sets the target rotation to the spawned object's y Euler angle, which comes from the
		// saved rotation, so the building keeps facing the saved way.
		gameObject.GetComponent<BuildingObject>().targetRotation   = gameObject.transform.rotation.eulerAngles.y;
		gameObject.GetComponent<BuildingObject>().placedBefore     = true;
		Vector2[] newlocation = ConstructNewLocation();
		GridManager.instance.AttemptPlaceGridObject(
			gameObject.GetComponent<BuildingObject>(), newlocation
		);

		// The lookup cannot miss here, because the base class returns null for an unknown prefab
		// name and that case has already returned.
		gameObject.GetComponent<TownColouringInfoData>().data.revealObjectPrefab
			= referenceMap[this.prefabName];
		
		return gameObject;
	}

	private Vector2[] ConstructNewLocation () {
		// Cells keep their saved order; an empty list gives an empty array.
		Vector2[] newlocation = new Vector2[gridLocations.Count];
		for (int i = 0; i < newlocation.Length; i++) {
			newlocation[i] = gridLocations[i].GetVector2();
		}
		return newlocation;
	}
}
