using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ground types that can be painted, in button order. Unity cannot serialize a dictionary, so
/// availableGridTypeChoices is built in Awake from availableTypes, keyed by each choice's id.
/// </summary>
public class GridLocationConfig : MonoBehaviour {

	public static GridLocationConfig instance;

	public GridTypeData[] availableTypes;
	public string defaultGridChoiceId;
	public Material highlightMaterial;
	public Material invalidHighlightMaterial;

	public Dictionary<string, GridTypeDataChoice> availableGridTypeChoices = new Dictionary<string, GridTypeDataChoice>();

	void Awake () {
		instance = this;
		foreach (GridTypeData type in availableTypes) {
			foreach (GridTypeDataChoice choice in type.choices) {
				availableGridTypeChoices[choice.id] = choice;
			}
		}
	}

	void OnDestroy () {
		instance = null;
	}
}
