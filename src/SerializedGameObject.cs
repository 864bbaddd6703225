/*
 * The base save record: position, rotation and prefab id, serialized to XML. SetGameObjectValues
 * fills it from a live object that carries a SaveableObject. ConstructGameObject looks up the
 * prefab id in referenceMap and spawns the prefab at GetSpawnLocation with the saved rotation, or
 * returns null when the id is unknown.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using System;

[XmlRoot("GameObject")]
public class SerializedGameObject {

    [XmlElement("position")]
	public XmlVector3 position { get; set; }
    /// <summary>
    /// The XML element is named XmlQuaternion, not rotation, and saved files use that name.
    /// </summary>
    [XmlElement("XmlQuaternion")]
	public XmlQuaternion rotation { get; set; }

    [XmlElement("prefabName")]
	public String prefabName { get; set; }

	public SerializedGameObject () {}

	public virtual GameObject ConstructGameObject (Dictionary<string, GameObject> referenceMap) {
		if (!referenceMap.ContainsKey(this.prefabName)) {
			return null;
		}

		GameObject prefabObject = referenceMap[this.prefabName];
		return CreateGameObject(prefabObject);
	}

	protected GameObject CreateGameObject(GameObject prefabToSpawn) {
		return GameObject.Instantiate(prefabToSpawn, GetSpawnLocation(), rotation.GetQuaternion());
	}

	/// <summary>
	/// Subclasses override this to offset the spawn point.
	/// </summary>
	protected virtual Vector3 GetSpawnLocation () {
		return this.position.GetVector3();
	}

	protected virtual void SetGameObjectValues(GameObject gameObject) {
		this.position = new XmlVector3(gameObject.transform.position);
		this.rotation = new XmlQuaternion(gameObject.transform.rotation);
		this.prefabName = gameObject.GetComponent<SaveableObject>().saveId;
	}
}
