using UnityEngine;

public class ToggleKeyBindingOnClick : MonoBehaviour
{
    public UIKeyBinding keyBinding; // The object you want to toggle.
    public bool toggleState;
    
    void OnClick() {
        if (keyBinding != null)
        {
            // Sets the key binding to the state of toggleState.
            keyBinding.enabled = toggleState;
        }
    }
	
	/// <summary>
	/// Disabling this component always re-enables the binding, so it is never left switched off.
	/// </summary>
	void OnDisable() {
        if (keyBinding != null)
        {
            keyBinding.enabled = true;
        }
	}
}
