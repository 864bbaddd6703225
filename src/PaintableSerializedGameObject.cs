/*
 * Adds a paint index to the base transform and prefab record, so painted objects come back
 * coloured. Saving stores the TownColouringInfoData index, or -1 when the object has no such
 * component. Loading spawns the prefab; for any index but -1 it restores the index, registers the
 * object with PaintableManager and applies the stored paint texture when one is found.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("PaintableGameObject")]
public class PaintableSerializedGameObject : SerializedGameObject {

	public PaintableSerializedGameObject () {}

    [XmlElement("paintIndex")]
    public int paintIndex { get; set; }

	protected override void SetGameObjectValues( GameObject gameObject) {
		base.SetGameObjectValues( gameObject );
		if (gameObject.GetComponent<TownColouringInfoData>() != null) {
			this.paintIndex = gameObject.GetComponent<TownColouringInfoData>().index;
		} else {
			this.paintIndex = -1;
		}
	}

	public override GameObject ConstructGameObject (Dictionary<string, GameObject> referenceMap) {
		// Unknown prefab names yield null, and callers skip them.
		if (!referenceMap.ContainsKey(this.prefabName)) {
			return null;
		}

		GameObject prefabObject = referenceMap[this.prefabName];

		// Builds the object here rather than calling the base method, so the paint steps below can
		// follow the spawn.
		GameObject spawnedGameObject = CreateGameObject(prefabObject);
		if (paintIndex != -1) {
			spawnedGameObject.GetComponent<TownColouringInfoData>().index = paintIndex;
			PaintableManager.instance.RegisterLoadedPaintable( spawnedGameObject, paintIndex);
			Texture2D colourTexture = PaintableConfig.FindPaintTexture( paintIndex );
			if (colourTexture != null) {
				// Passes the first child Renderer's main texture along with the stored paint
				// texture.
				TownFingerPainting.ApplyColouringTexture(spawnedGameObject, colourTexture, spawnedGameObject.GetComponentInChildren<Renderer>().material.mainTexture );
			}
		}

		return spawnedGameObject;
	}
}
