/*
 * Saves a character through the shared paintable fields; on load it spawns the character, flags it
 * as placed, sets its reveal prefab and reports a Character to CreationManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterData : PaintableSerializedGameObject {

	public CharacterData () {}

	public CharacterData(GameObject gameObject) {
		SetGameObjectValues( gameObject );
	}

	public override GameObject ConstructGameObject (Dictionary<string, GameObject> referenceMap) {
		GameObject gameObject = base.ConstructGameObject (referenceMap);
		if (gameObject == null) {
			return null;
		}

		gameObject.GetComponent<Character>().placedBefore = true;

		gameObject.GetComponent<TownColouringInfoData>().data.revealObjectPrefab
			= referenceMap[this.prefabName];

		// Reached only when spawning succeeded, so skipped characters are not counted.
		CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Character);

		return gameObject;
	}
}
