/*
 * A snapshot of a whole level for XML, made of the grid and lists of buildings, characters,
 * vehicles and items. The parameterless constructor scans the scene for SaveableObject components.
 * XmlSerializer calls that same constructor before it fills the fields from the file. BuildGrid
 * and BuildObjects restore the level, and the grid must exist before objects are built, since
 * buildings and vehicles look up grid locations.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("LevelData")]
public class LevelData {

    [XmlElement("grid")]
    public GridData grid;
    [XmlElement("buildings")]
    public List<BuildingData> buildings = new List<BuildingData>();
    [XmlElement("characters")]
    public List<CharacterData> characters = new List<CharacterData>();
    [XmlElement("vehicles")]
	public List<VehicleData> vehicles = new List<VehicleData>();
    [XmlElement("items")]
	public List<ItemData> items = new List<ItemData>();

	public LevelData () {
		SaveableObject [] saveable = Object.FindObjectsOfType<SaveableObject>();
		foreach (SaveableObject saveableObject in saveable) {
			// The checks run in order, so an object with several of these components is saved
			// once, under the first match; an object with none of them is ignored.
			if (saveableObject.GetComponent<BuildingObject>() != null) {
				AddBuilding( saveableObject );
			} else if (saveableObject.GetComponent<Character>() != null) {
				AddCharacter( saveableObject );
			} else if (saveableObject.GetComponent<GridManager>() != null) {
				// Only one grid is kept; a later GridManager would replace it.
				this.grid = new GridData( saveableObject.GetComponent<GridManager>());
			} else if (saveableObject.GetComponent<BasicCarController>() != null){
				this.vehicles.Add( new VehicleData(saveableObject.gameObject));
			} else if (saveableObject.GetComponent<Item>() != null){
				this.items.Add( new ItemData(saveableObject.gameObject));
			}
		}
	}

	private void AddBuilding (SaveableObject saveable) {
		this.buildings.Add( new BuildingData (saveable.gameObject));
	}

	private void AddCharacter (SaveableObject saveable) {
		this.characters.Add( new CharacterData (saveable.gameObject) );
	}

	/// <summary>
	/// Builds buildings, then characters, items and vehicles; entries whose prefab id is missing
	/// from referenceMap are skipped because their constructors return null.
	/// </summary>
	public void BuildObjects (Dictionary<string, GameObject> referenceMap) {
		foreach (BuildingData buildingData in buildings) {
			buildingData.ConstructGameObject(referenceMap);
		}
		foreach (CharacterData characterData in characters) {
			characterData.ConstructGameObject(referenceMap);
		}
		foreach( ItemData itemData in items) {
			itemData.ConstructGameObject(referenceMap);
		}
		foreach (VehicleData vehicleData in vehicles) {
			vehicleData.ConstructGameObject(referenceMap);
		}
	}

	public void BuildGrid () {
		GridManager.instance.ConstructGrid(grid);
	}
}
