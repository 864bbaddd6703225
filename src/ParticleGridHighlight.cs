/*
 * A particle effect tied to a grid highlight: it follows the highlight's position, starts to end
 * once the highlight is no longer active, and tells the highlight to drop its particles on
 * cleanup.
 */
using UnityEngine;

public class ParticleGridHighlight : TemporaryParticle {

	private GridLocationHighlight highlight;

	public void Init (GridLocationHighlight highlight ) {
		this.highlight = highlight;
		this.watching = highlight.gameObject;
	}

	protected override Vector3 GetLocation () {
		return highlight.transform.position;
	}

	protected override bool StartDestroy () {
		return !highlight.GetCurrentlyHighlighted();
	}

	protected override void Cleanup () {
		Debug.Log("destroyed");
		highlight.RemoveParticles();
	}
}
