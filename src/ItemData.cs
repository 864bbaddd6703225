/*
 * Saves an item's transform and prefab id; on load it spawns the item raised by Item.FLOAT_HEIGHT
 * and reports an Item to CreationManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("ItemData")]
public class ItemData : SerializedGameObject {

	public ItemData () {}

	public ItemData (GameObject gameObject) {
		SetGameObjectValues( gameObject );
	}

	protected override Vector3 GetSpawnLocation() {
		Vector3 location = position.GetVector3();
		location.y += Item.FLOAT_HEIGHT;
		return location;
	}

	public override GameObject ConstructGameObject (Dictionary<string, GameObject> referenceMap) {
		GameObject gameObject = base.ConstructGameObject (referenceMap);
		if (gameObject == null) {
			return null;
		}
		// Counted only when the prefab id was found.
		CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Item);
		return gameObject;
	}
}
