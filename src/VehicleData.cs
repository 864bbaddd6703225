/*
 * Saves a vehicle's transform, prefab id and current road grid cell; on load it spawns the
 * vehicle, starts its BasicCarController from that cell and reports a Car to CreationManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("VehicleData")]
public class VehicleData : SerializedGameObject {

	[XmlElement("gridLocation")]
	public XmlVector2 gridLocation;

	public VehicleData () {}

	public VehicleData (GameObject gameObject) {
		SetGameObjectValues(gameObject);

		this.gridLocation = new XmlVector2( gameObject.GetComponent<RoadPathfinder>().currentLocation.GridCoord );
	}

	public override GameObject ConstructGameObject (Dictionary<string, GameObject> referenceMap) {
		GameObject gameObject = base.ConstructGameObject(referenceMap);
		if (gameObject == null) {
			return null;
		}

		// Needs the grid to be built already, which the loading order and the one-frame wait
		// before objects are built provide.
		GridLocation startLocation = GridManager.instance.GetGridLocation( gridLocation.GetVector2() );
		gameObject.GetComponent<BasicCarController>().Init( startLocation );

		CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Car);

		return gameObject;
	}
}
