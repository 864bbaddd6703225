/*
 * Hides targetPanel while this object is enabled and shows it again once this object is disabled.
 */
using UnityEngine;

public class PanelOverride : MonoBehaviour {
	public GameObject targetPanel;

	void OnEnable () {
		targetPanel.SetActive (false);
	}

	void OnDisable () {
		targetPanel.SetActive (true);
	}
}
