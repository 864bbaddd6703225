/*
 * Implements a tap-count age gate. SetupAgeGate resets the counter, and the second Tap triggers a
 * subscription purchase on the parent's store controller, at most once per enable. ReturnToStore
 * hands control back to the store screen.
 */
using UnityEngine;

public class ContainerAgeGate : MonoBehaviour {
    int tapCount = 0;
    int tapsToSucceed = 2;
    BuildOptionData.Project projectToSell;
    bool firstTime = true;

    void OnEnable()
    {
        firstTime = true;
    }

    public void SetupAgeGate(BuildOptionData.Project project)
    {
        projectToSell = project;
        UnityEngine.Debug.Log("[ContainerAgeGate] SetupAgeGate");
        tapCount = 0;
    }

    public void Tap()
    {
        tapCount++;

        // Equality rather than >= means only the tap that reaches the threshold fires, so taps
        // three and beyond do nothing.
        if (tapCount == tapsToSucceed)
        {
            CorrectNumberOfTaps();
        }
    }

    void CorrectNumberOfTaps()
    {
        if (firstTime)
        {
            UnityEngine.Debug.Log("[ContainerAgeGate] correct answer");
            gameObject.transform.parent.GetComponent<ContainerStoreMasterControl>().PurchaseSubscription();
            firstTime = false;
        }
    }

    public void ReturnToStore()
    {
        UnityEngine.Debug.Log("[ContainerAgeGate] wrong answer");
        gameObject.transform.parent.GetComponent<ContainerStoreMasterControl>().ReturnToStore();
    }
}
