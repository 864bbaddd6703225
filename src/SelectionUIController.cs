/*
 * Base for UIs that follow one selected object. Update keeps the panel at the selection's screen
 * position, Select registers with SelectionManager before storing and activating, and Deselect
 * clears the selection. Subclasses decide what is selectable and can hook select and deselect.
 */
using UnityEngine;

public abstract class SelectionUIController : MonoBehaviour, IUIController
{
	public GameObject Selection {get; protected set;}

	protected abstract bool CanSelect(GameObject selection);

	protected virtual void Update()
	{
		if (Selection != null && UsesWorldPosition ()) {
			transform.position = Camera.main.WorldToScreenPoint (Selection.transform.position);
		}
	}
	
	public void Select(GameObject selection)
	{
		if (CanSelect (selection)) {
			// Registering first makes SelectionManager deselect whatever was current, including
			// this controller's old selection, before the new one is stored.
			SelectionManager.instance.SetCurrentSelectionUI (this);

			Selection = selection;
			gameObject.SetActive (true);
			HandleSelect (selection);
			if (selection.GetComponent<CameraTransformParameters> () != null) {
				// The camera follows objects that carry CameraTransformParameters; the flag is
				// true unless this controller uses a custom backout button.
				MainCameraController.instance.SetFollowParameters (selection.GetComponent<CameraTransformParameters>(), !UseCustomBackoutButton());
			}
		} else {
			gameObject.SetActive (false);
		}
	}

	public void Deselect(GameObject check, bool ignoreEquality = false)
	{
		// With a null check, only ignoreEquality or an empty controller clears it; otherwise the
		// held object must match check.
		if (ignoreEquality || Selection == null || Selection.gameObject == check) {
			HandleDeselect (Selection);
			Selection = null;
			gameObject.SetActive (false);
		}
	}

	public void DestroySelection()
	{
		if (Selection != null) {
			Destroy (Selection.gameObject);
			// Backout clears the current UI, which calls Deselect on it.
			SelectionManager.instance.Backout ();
		}
	}
	
	#region IUIController implementation

	public virtual bool UseCustomBackoutButton ()
	{
		return false;
	}
	
	protected virtual void HandleSelect (GameObject selection)
	{
	}

	protected virtual void HandleDeselect (GameObject selection)
	{
	}

	protected virtual bool UsesWorldPosition()
	{
		return true;
	}

	public virtual bool HasPointsVisible ()
	{
		return true;
	}

	public GameObject GetSelection ()
	{
		return Selection;
	}
	
	#endregion
}
