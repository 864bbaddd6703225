using UnityEngine;
using System.Collections.Generic;

public class CharacterConfig : MonoBehaviour {

	public static CharacterConfig instance;

	/// <summary>
	/// One entry per desire type; desireIndicators is built from it in Awake.
	/// </summary>
	public DesireIndicator[] indicators;

	public Dictionary<Desire.Type, DesireIndicator> desireIndicators;

	void Awake () {
		instance = this;
		desireIndicators = new Dictionary<Desire.Type, DesireIndicator>();
		foreach (DesireIndicator indicator in indicators) {
			desireIndicators[indicator.type] = indicator;
		}
	}

	void OnDestroy () {
		instance = null;
	}
}
