using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows the chosen category's previews in the preview bar; in demo mode the previews that are not
/// free get a lock.
/// </summary>
public class PreviewManager : MonoBehaviour {

	public static PreviewManager instance;

	/// <summary>
	/// The bar's object, shown while previews are on display.
	/// </summary>
	public GameObject previewRoot;
	/// <summary>
	/// The previews are laid out from here, spacing apart along x.
	/// </summary>
	public Transform previewParent;
	public float spacing = 2f;

	List<GameObject> previews = new List<GameObject>();

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	/// <summary>
	/// Replaces the previews on display with copies of the unlockables.
	/// </summary>
	public void DisplayGridObjectPreview (GameObject[] unlockables) {
		foreach (GameObject preview in previews) {
			Destroy(preview);
		}
		previews.Clear();
		previewRoot.SetActive(true);
		SelectionManager.instance.ShowPreviewCamera(true);
		bool inDemo = DemoManager.instance != null && DemoManager.instance.InDemo();
		for (int i = 0; i < unlockables.Length; i++) {
			GameObject preview = Instantiate(unlockables[i], previewParent.position + Vector3.right * (i * spacing), previewParent.rotation);
			preview.transform.SetParent(previewParent, true);
			previews.Add(preview);
			PreviewObject previewObject = preview.GetComponent<PreviewObject>();
			if (inDemo && !previewObject.freeInDemo) {
				DemoManager.instance.CreateLockObject(previewObject);
			}
		}
	}

	public bool IsPreviewObject (GameObject candidate) {
		return candidate != null && previews.Contains(candidate);
	}

	public void TurnOff () {
		previewRoot.SetActive(false);
		SelectionManager.instance.ShowPreviewCamera(false);
	}
}
