using UnityEngine;

/// <summary>
/// The painting screen for town objects. The base keeps town drawings out of the gallery, so the
/// finished drawing is kept here for the painted object's paint index.
/// </summary>
public class TownFingerPainting : FingerPainting {

	public Material inklineMaterial;

	/// <summary>
	/// Puts a colouring on every renderer of a town object, over its original main texture.
	/// </summary>
	public static void ApplyColouringTexture (GameObject target, Texture2D colouring, Texture originalMainTexture) {
		foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>()) {
			renderer.material.mainTexture = originalMainTexture;
			renderer.material.SetTexture("_ColouringTex", colouring);
		}
	}

	protected override void AssignInklineMaterial (ColouringManager.ColouringInfo colouringInfo) {
		if (inklineMaterial == null) {
			return;
		}
		foreach (Renderer renderer in spawned3DModelInkline.GetComponentsInChildren<Renderer>()) {
			renderer.material = inklineMaterial;
		}
	}

	public override void OnDrawingComplete () {
		base.OnDrawingComplete();
		if (!isPictureLocked && copiedTexture2D != null) {
			PaintableManager.instance.SavePainting(copiedTexture2D);
		}
	}
}
