using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar the previews are shown in; its scrollbar scrolls the preview list.
/// </summary>
public class PreviewCanvas : MonoBehaviour {

	public static PreviewCanvas instance;

	public Scrollbar scrollbar;
	public float valueMod = 0.001f;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	/// <summary>
	/// Scrolls against the delta, so a caller passing a negated drag delta scrolls the same way as
	/// PreviewBackground's drag.
	/// </summary>
	public void MoveScrollbar (Vector2 delta) {
		scrollbar.value -= delta.x * valueMod;
	}
}
