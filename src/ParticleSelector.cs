/*
 * Scrollable IMGUI list with one button per spline particle system. Pressing a button deactivates
 * and clears every system, then activates the chosen one.
 */
using UnityEngine;

public class ParticleSelector : MonoBehaviour {
	public GameObject[] splineParticleSystems;
	Vector2 scrollPosition;
	
	void OnGUI () {
		
		scrollPosition = GUILayout.BeginScrollView (scrollPosition);

		foreach (GameObject system in splineParticleSystems) {
			if(GUILayout.Button(system.name) ) {
				
				foreach(GameObject iterativeSystem in splineParticleSystems) {
					iterativeSystem.SetActive(false);
					// Clear drops existing particles, so a system that is shown again starts
					// empty.
					iterativeSystem.GetComponent<ParticleSystem>().Clear();
				}
				system.SetActive(true);
			}
		}
		
		GUILayout.EndScrollView ();
	}
}
