/*
 * Singleton that tracks the one active selection UI and sets the HUD around it.
 * SetCurrentSelectionUI deselects the previous controller and stops camera following. It then
 * shows or hides the creation panel and the build, paint, backout, points and main menu elements,
 * based on whether a UI is active and whether the creation panel is on. SelectObject routes a
 * clicked object to the building or character controller by its components.
 */
using UnityEngine;

public class SelectionManager : MonoBehaviour {
	public enum SelectionType {
		Building,
		Character
	}

	public static SelectionManager instance;

	public BuildingSelectionUIController buildingSelectionUI;
	public CharacterSelectionUIController characterSelectionUI;
	public VehicleSelectionUIController vehicleSelectionUI;
	public ItemSelectionUIController itemSelectionUI;
	public GroundPaintingUIController paintingUI;
	public PaintLockUIController paintLockUI;

	public IUIController currentSelectionUI;

	public GameObject pointOverlay;
	public GameObject creationPanel;
	public GameObject paintButton;
	public GameObject buildButton;
	public GameObject backoutButton;
	public GameObject tutorialOverlay;
	public GameObject mainMenuButton;

	bool creationPanelOn = true;

	void Awake()
	{
		instance = this;
	}

	public void SetCurrentSelectionUI(IUIController current)
	{
		//if we are losing the current, make sure the camera follow isn't still going
		if (currentSelectionUI != null) {
			// With ignoreEquality true, a SelectionUIController clears whatever it holds.
			currentSelectionUI.Deselect (null, true);
			MainCameraController.instance.SetFollowParameters (null, true);
		}

		currentSelectionUI = current;

		// With nothing selected, the creation panel shows if it is on, and otherwise the build and
		// paint buttons show; with a selection, all three hide.
		creationPanel.SetActive (currentSelectionUI == null && creationPanelOn);
		buildButton.SetActive (currentSelectionUI == null && !creationPanelOn);
		// The generic backout button shows only for a UI that doesn't supply its own.
		backoutButton.SetActive (currentSelectionUI != null && !currentSelectionUI.UseCustomBackoutButton ());
		paintButton.SetActive (currentSelectionUI == null && !creationPanelOn);
		// The points and the menu button stay visible with no selection or when the current UI
		// asks for them.
		pointOverlay.SetActive (currentSelectionUI == null || currentSelectionUI.HasPointsVisible ());
		mainMenuButton.SetActive (currentSelectionUI == null || currentSelectionUI.HasPointsVisible ());

		if(currentSelectionUI != null) {
			PreviewManager.instance.TurnOff();
		}
	}

	public void Backout()
	{
		SetCurrentSelectionUI (null);
	}

	public void ShowPreviewCamera(bool showing)
	{
		// While the preview camera shows, the paint button hides even with nothing selected.
		paintButton.SetActive(currentSelectionUI == null && !showing);
	}

	public void SetCreationPanelOn(bool on)
	{
		creationPanelOn = on;
		creationPanel.SetActive (currentSelectionUI == null && creationPanelOn);
		buildButton.SetActive (currentSelectionUI == null && !creationPanelOn);
		paintButton.SetActive(currentSelectionUI == null && !creationPanelOn);
	}

	public void SelectObject(GameObject selection)
	{
		if (selection == null)
			return;

		// A building wins if an object has both components; an object with neither is ignored.
		if (selection.GetComponent<BuildingObject>() != null) {
			buildingSelectionUI.Select (selection);
		} else if (selection.GetComponent<Character>() != null) {
			characterSelectionUI.Select (selection);
		}
	}

	void OnDestroy()
	{
		// Clears the static so it no longer points at the destroyed manager.
		instance = null;
	}
}
