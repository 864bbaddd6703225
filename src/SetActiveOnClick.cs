/*
 * When clicked, sets the target object's active state to the configured flag.
 */
using UnityEngine;

public class SetActiveOnClick : MonoBehaviour {

    public bool state;
    public GameObject target;

	void OnClick()
    {
        target.SetActive(state);
    }
}
