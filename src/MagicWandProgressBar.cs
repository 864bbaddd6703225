using UnityEngine;

/// <summary>
/// Painting progress. currentValue may run past 1 while drawing; the bar shows it clamped to 0..1 by
/// scaling its fill along x.
/// </summary>
public class MagicWandProgressBar : MonoBehaviour {
	public Transform fill;

	float value;
	public float currentValue {
		get { return value; }
		set {
			this.value = value;
			if (fill != null) {
				Vector3 s = fill.localScale;
				fill.localScale = new Vector3 (Mathf.Clamp01 (value), s.y, s.z);
			}
		}
	}
}
