/*
 * Stops this object's ParticleSystem once duration seconds of updates have passed.
 */
using UnityEngine;

public class ParticleMod : MonoBehaviour {
	
	float timer;
	public float duration = 1.0f;
	bool isPlaying = true;
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		
		// isPlaying makes Stop run only once.
		if (timer > duration && isPlaying == true) {
			gameObject.GetComponent<ParticleSystem>().Stop();
			isPlaying = false;
		}
	}
}
