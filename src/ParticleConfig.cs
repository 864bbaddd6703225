/*
 * Scene singleton holding the particle prefabs that ParticleManager spawns; instance is set in
 * Awake and cleared on destroy.
 */
using UnityEngine;

public class ParticleConfig : MonoBehaviour {

	public static ParticleConfig instance;
	public GameObject pickedUpCharacterPrefab;
	public GameObject locationHighlightPrefab;
	public GameObject fireworksPrefab;
	public GameObject pickedUpItemPrefab;
	
	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}
}
