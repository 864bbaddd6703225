using UnityEngine;

/// <summary>
/// Tints for objects standing on highlighted grid cells.
/// </summary>
public class GridOptionConfig : MonoBehaviour {

	public static GridOptionConfig instance;

	public Color validColor = new Color(0f, 1f, 0f, 1f);
	public Color invalidColor = Color.red;
	public Color normalColor = Color.white;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}
}
