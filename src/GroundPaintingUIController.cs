/*
 * Panel for painting ground types onto grid tiles. Its child buttons are filled from
 * GridLocationConfig's available types, and one is selected at a time. StartPainting begins a
 * stroke and resets the painted set. Each FirePaintingRay raycasts the grid layer under a screen
 * point and handles a tile at most once per stroke: it plays a sound, sets the ground type unless
 * the transform is Invalid, and spawns the button's particles only on Success. As an IUIController
 * it registers itself as the current selection UI when shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroundPaintingUIController : MonoBehaviour, IUIController
{
	public LayerMask gridLayer;
	public GridTypeDataButton selectedButton;

	GridTypeDataButton[] dataButtons;
	List<GridLocation> paintedLocations;

	void Awake()
	{
		dataButtons = GetComponentsInChildren<GridTypeDataButton> ();
	}

	void Start()
	{
		// Extra buttons get null data; for example, five buttons with three types leave the last
		// two empty.
		for (int i = 0; i < dataButtons.Length; i++) {
			if (i < GridLocationConfig.instance.availableTypes.Length)
				dataButtons [i].SetGridTypeData (GridLocationConfig.instance.availableTypes[i]);
			else
				dataButtons [i].SetGridTypeData (null);
		}

		if (dataButtons.Length > 0)
			SelectButton (dataButtons [0]);
	}

	public void SelectButton(GridTypeDataButton button)
	{
		// Deselecting the previous button first keeps only one marked as selected.
		if (selectedButton != null)
			selectedButton.Deselect ();

		selectedButton = button;
		selectedButton.Select ();
	}

	public void FirePaintingRay(Vector2 screenPos)
	{
		PaintUnderSelection (screenPos);
	}

	public void StartPainting(Vector2 startPos)
	{
		// A fresh list per stroke lets a tile painted in an earlier stroke be painted again.
		paintedLocations = new List<GridLocation> ();

		FirePaintingRay (startPos);
	}

	public void FinishPainting()
	{
	}

	public void StartPanel()
	{
		// Select ignores its argument, so passing null is enough to show and register the panel.
		Select (null);
	}

	public void LeavePanel()
	{
		// Clearing the current UI makes SelectionManager call Deselect here, which hides the
		// panel.
		SelectionManager.instance.SetCurrentSelectionUI (null);
	}

	#region IUIController implementation

	public void Select (GameObject selection)
	{
		gameObject.SetActive (true);
		SelectionManager.instance.SetCurrentSelectionUI (this);
	}

	public void Deselect (GameObject check, bool ignoreEquality)
	{
		gameObject.SetActive (false);
	}

	public void DestroySelection()
	{
		gameObject.SetActive (false);
	}

	#endregion

	private void PaintUnderSelection(Vector2 screenPos)
	{
		RaycastHit hit;
		var ray = Camera.main.ScreenPointToRay (screenPos);
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, gridLayer)) {
			var location = hit.transform.GetComponent<GridLocation> ();

			// A drag fires many rays over the same tile; the list stops repeats in one stroke from
			// replaying the sound and transform.
			if (!paintedLocations.Contains (location)) {
				HandleSuccessfulHit (location);
				paintedLocations.Add (location);
			}
		}
	}

	private void HandleSuccessfulHit(GridLocation location)
	{
		SoundManager.instance.PlaySound (TownSoundConfig.instance.dropSound);
		var result = GridLocationTransformer.TransformGridLocation (location, selectedButton.GetChoice().gridType);
		if (result != GridLocationTransformer.TransformResult.Invalid) {
			location.SetGroundType (selectedButton.GetChoice ());
		}

		if (result == GridLocationTransformer.TransformResult.Success) {
			CreateParticleEffect (location);
		}
	}

	private void CreateParticleEffect(GridLocation location)
	{
		var particlePrefab = selectedButton.GetDataParticlePrefab ();

		if (particlePrefab != null)
			GameObject.Instantiate (particlePrefab, location.transform.position, particlePrefab.transform.rotation);
	}

	#region IUIController implementation
	public bool UseCustomBackoutButton ()
	{
		// Returning true makes SelectionManager hide its generic backout button for this panel.
		return true;
	}

	public bool HasPointsVisible ()
	{
		return false;
	}

	public GameObject GetSelection ()
	{
		return null;
	}
	#endregion
	
}
