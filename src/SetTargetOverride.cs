/*
 * When an object tagged Car enters this trigger, it places this target in the car controller's
 * override slot.
 */
using UnityEngine;

public class SetTargetOverride : MonoBehaviour {

    public Transform target;

    void OnTriggerEnter (Collider other)
    {
        if (other.tag == "Car")
        {
            CarUserControl.Instance.OverrideTarget = target;
        }
        
    }
}
