using UnityEngine;

/// <summary>
/// The painting screen for town objects. The base keeps town drawings out of the gallery, so the
/// finished drawing is kept here for the painted object's paint index.
/// </summary>
public class TownFingerPainting : FingerPainting {

	/// <summary>
	/// Puts a colouring on every renderer of a town object, over its original main texture.
	/// </summary>
	public static void ApplyColouringTexture (GameObject target, Texture2D colouring, Texture originalMainTexture) {
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>()) {
			renderer.material.mainTexture = originalMainTexture;
			renderer.material.SetTexture("_ColouringTex", colouring);
		}
	}

	public override void OnDrawingComplete () {
		base.OnDrawingComplete();
		if (!isPictureLocked && copiedTexture2D != null) {
			PaintableManager.instance.SavePainting(copiedTexture2D);
		}
	}
}
