using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hands out paint indices clear of the loaded ones, and opens and closes the painting panel for
/// the object being painted.
/// </summary>
public class PaintableManager : MonoBehaviour {

	public static PaintableManager instance;

	/// <summary>
	/// Town objects are painted under picture ids from here on, clear of the gallery's ids.
	/// </summary>
	public const int PICTURE_ID_BASE = 10000000;

	public GameObject paintingPanel;
	public TownFingerPainting fingerPainting;

	HashSet<int> registeredPictures = new HashSet<int>();
	int nextIndex;
	GameObject painting;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	public void RegisterLoadedPaintable (GameObject obj, int paintIndex) {
		nextIndex = Mathf.Max(nextIndex, paintIndex + 1);
	}

	/// <summary>
	/// Opens the painting panel for a town object; one never painted gets a fresh paint index. Its
	/// data is handed to ColouringManager once, so the painting screen can look it up.
	/// </summary>
	public void StartPainting (GameObject target) {
		TownColouringInfoData info = target.GetComponent<TownColouringInfoData>();
		if (info.index == -1) {
			info.index = nextIndex;
		}
		RegisterLoadedPaintable(target, info.index);
		if (info.data.revealObjectPrefab == null) {
			info.data.revealObjectPrefab = target;
		}
		int pictureId = PICTURE_ID_BASE + info.index;
		if (registeredPictures.Add(pictureId)) {
			ColouringManager.Instance.AddColoringData(pictureId, info);
		}
		painting = target;
		fingerPainting.OnSelectPicture(pictureId, false);
		paintingPanel.SetActive(true);
	}

	/// <summary>
	/// Closes the painting panel after the given seconds; the object stays the painted one until
	/// then, so the finished drawing still reaches it.
	/// </summary>
	public void StopPainting (float closeDelay) {
		StopAllCoroutines();
		StartCoroutine(ClosePanel(closeDelay));
	}

	IEnumerator ClosePanel (float delay) {
		yield return new WaitForSeconds(delay);
		paintingPanel.SetActive(false);
		painting = null;
	}

	/// <summary>
	/// Keeps a finished drawing for the painted object's index and shows it on the object.
	/// </summary>
	public void SavePainting (Texture2D drawing) {
		if (painting == null) {
			return;
		}
		int index = painting.GetComponent<TownColouringInfoData>().index;
		PaintableConfig.SavePaintTexture(index, drawing);
		Renderer renderer = painting.GetComponentInChildren<Renderer>();
		TownFingerPainting.ApplyColouringTexture(painting, PaintableConfig.FindPaintTexture(index), renderer.material.mainTexture);
	}
}
