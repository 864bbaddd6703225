/*
 * Sets every toToggle object to activate when enabled and to the opposite when disabled.
 */
using UnityEngine;

public class ToggleOnEnable : MonoBehaviour {
	public GameObject[] toToggle;
	public bool activate;
	
	void OnEnable(){
		foreach(GameObject g in toToggle){
			g.SetActive(activate);
		}
	}
	
	void OnDisable() {
		foreach(GameObject g in toToggle){
			g.SetActive(!activate);
		}
	}
	
}
