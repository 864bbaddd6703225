using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a PointManager value, counting toward it after each change.
/// </summary>
public abstract class ValueDisplay : MonoBehaviour {

	public Text valueText;
	/// <summary>
	/// Seconds a change takes to count up.
	/// </summary>
	public float changeTime = 0.5f;

	protected float current;
	float target;
	float speed;

	protected abstract void RegisterListener ();
	protected abstract float GetTargetValue ();

	protected virtual void Awake () {
		RegisterListener();
	}

	void Start () {
		OnEnable();
	}

	/// <summary>
	/// On showing it jumps to the value, once PointManager has woken.
	/// </summary>
	void OnEnable () {
		if (PointManager.instance != null) {
			current = target = GetTargetValue();
			UpdateDisplayForCurrent();
		}
	}

	/// <summary>
	/// The events are static, so the display leaves them when it goes.
	/// </summary>
	void OnDestroy () {
		PointManager.ChangedPoints -= HandleChange;
		PointManager.ChangedLevel -= HandleChange;
	}

	protected void HandleChange () {
		target = GetTargetValue();
		speed = Mathf.Abs(target - current) / changeTime;
	}

	void Update () {
		if (current == target) {
			return;
		}
		float step = speed * Time.deltaTime;
		current = Mathf.Abs(target - current) <= step ? target : current + (target > current ? step : -step);
		UpdateDisplayForCurrent();
	}

	protected virtual void UpdateDisplayForCurrent () {
		if (valueText != null) {
			valueText.text = ((int)current).ToString();
		}
	}
}
