using UnityEngine;
using System.IO;

/// <summary>
/// Names the files of the current town: the level and its overview, under persistentDataPath.
/// </summary>
public class LevelDataHolder : MonoBehaviour {

	public static LevelDataHolder instance;

	public string saveName = "Town";

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	public string GetSaveLocation () {
		return Path.Combine(Application.persistentDataPath, saveName + ".xml");
	}

	public string GetSaveOverviewLocation () {
		return Path.Combine(Application.persistentDataPath, saveName + "Overview.xml");
	}
}
