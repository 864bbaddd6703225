/*
 * Scene singleton that spawns particle prefabs from ParticleConfig for picking up characters,
 * items and previews, for highlighting grid cells and for placing buildings. Pickup effects attach
 * to their target through TouchableParticleFollower. The highlight effect is returned so the
 * caller can keep hold of it.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {

	public static ParticleManager instance;

	void Awake () {
		 ParticleManager.instance = this;
	}
	
	public void PickupCharacter ( Character character ) {
		GameObject particles = GameObject.Instantiate(ParticleConfig.instance.pickedUpCharacterPrefab, character.transform.position, Quaternion.identity);
		particles.GetComponent<TouchableParticleFollower>().Init( character );
	}
	
	public void PickupItem ( Item item ) {
		GameObject particles = GameObject.Instantiate(ParticleConfig.instance.pickedUpItemPrefab, item.transform.position, Quaternion.identity);
		particles.GetComponent<TouchableParticleFollower>().Init( item );
	}

	/// <summary>
	/// Reuses the character pickup prefab for previews.
	/// </summary>
	public void PickupPreview (ITouchable touchable) {
		GameObject particles = GameObject.Instantiate(ParticleConfig.instance.pickedUpCharacterPrefab, touchable.GetTransform().position, Quaternion.identity);
		particles.GetComponent<TouchableParticleFollower>().Init( touchable );
	}

	public GameObject HighlightLocation (GridLocationHighlight highlight) {
		GameObject particles = GameObject.Instantiate(ParticleConfig.instance.locationHighlightPrefab, highlight.transform.position, Quaternion.identity);
		particles.GetComponent<ParticleGridHighlight>().Init(highlight);
		return particles;
	}

	public void PlaceNewBuilding (BuildingObject newBuilding) {
		Collider collider = newBuilding.GetComponent<Collider>();
		// Fireworks start at the top centre of the collider bounds; for example, centre (2, 1, 3)
		// with max y 4 gives (2, 4, 3).
		Vector3 spawnLocation = collider.bounds.center;
		spawnLocation.y = collider.bounds.max.y;
		GameObject.Instantiate( ParticleConfig.instance.fireworksPrefab, spawnLocation , Quaternion.identity);
	}
}
