/*
 * Loads and saves the current level as two XML files, the full level data and a small overview, at
 * paths from LevelDataHolder. Start sets the shared instance and fills referenceMap with saveable
 * spawn prefabs keyed by saveId, then loads the level. Loading restores points from the overview
 * when a save exists, reads the level or falls back to the defaultLevel text, and builds the grid
 * one frame before the objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

public class LevelDataManager : MonoBehaviour {

	public static LevelDataManager instance;

	public int levelIndex;
	public LevelData loadedLevel;
	public string defaultLevel;

	private Dictionary<string, GameObject> referenceMap = new Dictionary<string, GameObject>();

	private void Start () {
		instance = this;
		// referenceMap must be filled before LoadCurrentLevel, because objects are rebuilt by
		// looking up their saved id; Add throws if a saveId appears twice.
		foreach (ObjectGroupData objectGroup in CreationConfig.instance.creationOptions) {
			foreach (GameObject unlockableObject in objectGroup.unlockables) {
				GameObject prefabToSpawn = unlockableObject.GetComponent<PreviewObject>().prefabToSpawn;
				if (prefabToSpawn.GetComponent<SaveableObject>() != null) {
					referenceMap.Add( prefabToSpawn.GetComponent<SaveableObject>().saveId, prefabToSpawn);
				}
			}
		}
		LoadCurrentLevel();
	}

	public static LevelData LoadLevelData(string filePath) {
		string fileContent = LoadTextAtPath(filePath);
		// A missing or empty file loads the defaultLevel XML text instead; this reads instance, so
		// Start must already have run.
		if (string.IsNullOrEmpty( fileContent )) {
			fileContent = instance.defaultLevel;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
		StringReader reader = new StringReader(fileContent);
		XmlTextReader textReader = new XmlTextReader(reader);
		// A null XmlResolver stops the reader from fetching external resources named in the text.
		textReader.XmlResolver = null;
		LevelData levelData = (LevelData)serializer.Deserialize(textReader);
		textReader.Close();
		return levelData;
	}

	/// <summary>
	/// There is no default text here; LoadCurrentLevel calls this only after finding the level
	/// file.
	/// </summary>
	public static LevelOverviewData LoadLevelOverviewData(string filePath) {
		string fileContent = LoadTextAtPath(filePath);

		XmlSerializer serializer = new XmlSerializer(typeof(LevelOverviewData));
		StringReader reader = new StringReader(fileContent);
		XmlTextReader textReader = new XmlTextReader(reader);
		textReader.XmlResolver = null;
		LevelOverviewData overviewData = (LevelOverviewData)serializer.Deserialize(textReader);
		textReader.Close();
		return overviewData;
	}
	
	public void SaveLevelData(string filePath, LevelData levelData) {
		XmlSerializer serializer = new XmlSerializer(typeof(LevelData));
		// StreamWriter replaces any existing file at the path.
		using (TextWriter writer = new StreamWriter(filePath)) {
			serializer.Serialize(writer , levelData);
		}
	}

	public void SaveLevelInformation(string filePath, LevelOverviewData levelOverviewData) {
		XmlSerializer serializer = new XmlSerializer(typeof(LevelOverviewData));
		using (TextWriter writer = new StreamWriter(filePath)) {
			serializer.Serialize(writer , levelOverviewData);
		}
	}

	public void SaveCurrentLevel() {
		// Constructing LevelData scans the live scene, so the save records what exists right now.
		LevelData newLevel = new LevelData();
		SaveLevelData(LevelDataHolder.instance.GetSaveLocation(), newLevel );
		SaveLevelInformation(LevelDataHolder.instance.GetSaveOverviewLocation(), new LevelOverviewData(newLevel));
	}

	public void LoadCurrentLevel() {
		string loadLocation = LevelDataHolder.instance.GetSaveLocation();
		if (!File.Exists( loadLocation)) {
			// An empty path makes LoadTextAtPath return empty text, so the default level is used.
			loadLocation = string.Empty;
		} else {
			LevelOverviewData levelOverview = LoadLevelOverviewData(LevelDataHolder.instance.GetSaveOverviewLocation());
			PointManager.instance.ChangePoints( levelOverview.points, true);
		}
		LevelData data = LoadLevelData(loadLocation);
		StartCoroutine(ConstructLevel(data));
	}

	private IEnumerator ConstructLevel (LevelData levelData) {
		levelData.BuildGrid();
		// Objects are built on the next frame, after the grid is built, because buildings and
		// vehicles look up grid locations.
		yield return null;
		levelData.BuildObjects(referenceMap);
	}

	private static string LoadTextAtPath(string filePath) {
		if (File.Exists(filePath)) {
			return File.ReadAllText(filePath);
		}
		return string.Empty;
	}

	private void OnDestroy () {
		instance = null;
	}
}
