using UnityEngine;
using System.Collections;


public class ToggleOnClick : MonoBehaviour
{
    public GameObject target; // The object you want to toggle.
    public bool useDelay;
    
    void OnClick() {
		if (!this.useDelay) {
	        if (target != null)
	        {
	            // Toggles the object.
	            target.SetActive(!target.activeSelf);
	        }
		} else {
			StartCoroutine("DelayToggle");
		}
    }
    
	// Had to .. thank you NGUI events!
	IEnumerator DelayToggle() {
		// With useDelay, the toggle waits until the frame ends, so it happens after the current
		// click's other handlers.
		yield return new WaitForEndOfFrame();
        if (target != null)
        {
            // Toggles the object.
            this.target.SetActive(!this.target.activeSelf);
        }
	}
}
