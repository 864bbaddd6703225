/*
 * Highlights a grid tile by swapping its material and forwards each state to the occupant's
 * GridObjectHighlight, so the tile and its occupant change together. SetBaseMaterial changes the
 * clear look without interrupting a highlight that is showing.
 */
using UnityEngine;

public class GridLocationHighlight : GridHighlight
{
	public Material baseMaterial;

	GridLocation location;
	GameObject highlight;

	void Awake()
	{
		location = GetComponent<GridLocation> ();
	}

	public override void SetState (DisplayState state)
	{
		base.SetState (state);

		if (location.Occupier != null && location.Occupier.GetComponent<GridObjectHighlight>() != null) {
			location.Occupier.GetComponent<GridObjectHighlight>().SetState(state);
		}
	}

	protected override void DisplayHighlight ()
	{
		GetComponent<MeshRenderer> ().material = GridLocationConfig.instance.highlightMaterial;
		if (highlight == null) {
			// Particles spawn once per reference; RemoveParticles drops the reference so that the
			// next highlight spawns new ones.
			highlight = ParticleManager.instance.HighlightLocation (this);
		}
	}

	protected override void DisplayInvalid ()
	{
		GetComponent<MeshRenderer> ().material = GridLocationConfig.instance.invalidHighlightMaterial;
	}

	protected override void DisplayClear ()
	{
		GetComponent<MeshRenderer> ().material = baseMaterial;
	}

	public void SetBaseMaterial(Material mat)
	{
		baseMaterial = mat;
		// While a highlight shows, the new base material appears only when the state later returns
		// to Clear.
		if (!showingHighlight)
			DisplayClear ();
	}

	public bool GetCurrentlyHighlighted()
	{
		return showingHighlight;
	}

	public void RemoveParticles()
	{
		highlight = null;
	}
}
