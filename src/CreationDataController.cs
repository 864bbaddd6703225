/*
 * Tracks the shown creation category. Setting a type takes that type's data from CreationConfig,
 * shows its icon and previews its unlockables, and TurnOn reopens the creation panel with the last
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreationDataController : MonoBehaviour {
	public Image displayedType;

	CreationConfig.Type currentType;

	// Use this for initialization
	void Start () {
		SetType (CreationConfig.Type.Residential);
	}

	public void SetType(CreationConfig.Type type) {
		currentType = type;
		ObjectGroupData data = CreationConfig.instance.creationOptionDict [type];
		displayedType.sprite = data.icon;
		PreviewManager.instance.DisplayGridObjectPreview (data.unlockables);
	}

	public void TurnOn() {
		SelectionManager.instance.SetCreationPanelOn (true);
		SetType (currentType);
	}
}
