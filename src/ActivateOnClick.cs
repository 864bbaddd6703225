/*
 * When OnClick runs, it turns each toActivate object on and then each toDeactivate object off, so
 * an object listed in both ends up inactive.
 */
using UnityEngine;

public class ActivateOnClick : MonoBehaviour
{
    public GameObject[] toActivate;
    public GameObject[] toDeactivate;

    void OnClick()
    {
        foreach(GameObject g in toActivate)
        {
            g.SetActive(true);
        }

        foreach(GameObject g in toDeactivate)
        {
            g.SetActive(false);
        }
    }
}
