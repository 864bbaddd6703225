/*
 * Holds the town's creation options, one group per type, behind a static instance set in Awake;
 * the instance and the dictionary stay null until that Awake runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreationConfig : MonoBehaviour {

	public enum Type {
		Residential,
		Commercial,
		Nature,
		People,
		Vehicles
	}

	public static CreationConfig instance;

	public ObjectGroupData[] creationOptions;

	/// <summary>
	/// Built from creationOptions in Awake, keyed by type.
	/// </summary>
	public Dictionary<Type, ObjectGroupData> creationOptionDict;

	void Awake () {
		instance = this;
		creationOptionDict = new Dictionary<Type, ObjectGroupData>();
		foreach (ObjectGroupData group in creationOptions) {
			// The indexer overwrites where Add would throw, so a type listed twice keeps its last
			// group.
			creationOptionDict[group.type] = group;
		}
	}

	void OnDestroy () {
		instance = null;
	}
}
