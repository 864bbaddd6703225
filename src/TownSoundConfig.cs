/*
 * Keeps the town's level-up and drop sound clips in a static instance, cleared when the component
 * is destroyed.
 */
using UnityEngine;

public class TownSoundConfig : MonoBehaviour {

	public static TownSoundConfig instance;

	public AudioClip levelupSound;
	public AudioClip dropSound;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}
}
