using UnityEngine;

/// <summary>
/// A particle effect that follows what it watches and goes away by itself: once StartDestroy holds
/// it stops emitting, cleans up once and is destroyed after fadeTime, when its particles have died.
/// </summary>
public abstract class TemporaryParticle : MonoBehaviour {

	public float fadeTime = 1f;

	protected GameObject watching;

	bool ending;

	protected abstract Vector3 GetLocation ();

	protected abstract bool StartDestroy ();

	protected virtual void Cleanup () {
	}

	void Update () {
		if (ending) {
			return;
		}
		// A watched object that is gone ends the particle at once; Cleanup and GetLocation would
		// reach into it.
		if (watching == null) {
			ending = true;
			Destroy(gameObject);
		} else if (StartDestroy()) {
			ending = true;
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>()) {
				system.Stop();
			}
			Cleanup();
			Destroy(gameObject, fadeTime);
		} else {
			transform.position = GetLocation();
		}
	}
}
