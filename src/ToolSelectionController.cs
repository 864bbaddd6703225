/*
 * Exposes the latest awakened instance statically; ToggleBackToColours flips this object's
 * UIToggle and turns the particle brush toggle off if assigned.
 */
using UnityEngine;

public class ToolSelectionController : MonoBehaviour {
	public UIToggle particleBrushToggle;
	
	public static ToolSelectionController Instance;
	
	void Awake(){
		Instance = this;
	}
	
	public void ToggleBackToColours(){
		this.GetComponent<UIToggle>().value = !this.GetComponent<UIToggle>().value;
		if(particleBrushToggle)
			particleBrushToggle.value = false;
	}

}
