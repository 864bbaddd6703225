using UnityEngine;

/// <summary>
/// Plays the town's sound effects on its own audio source.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

	public static SoundManager instance;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	public void PlaySound (AudioClip clip) {
		if (clip == null) {
			return;
		}
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;
		source.Play();
	}
}
