/*
 * Makes a cat bed respond to taps. Each tap casts a ray from the main camera, and a hit on this
 * object's collider sends the cat to sit here, or wakes it if it is already asleep.
 */
using UnityEngine;

public class PMCat_Catbed : MonoBehaviour {

    PMCat_CatController cat;

    void OnEnable ()
    {
        // Only the first PMCat_CatController found is used, and it is looked up again on every
        // enable.
        cat = GameObject.FindObjectOfType<PMCat_CatController>();
        // Paired with the unsubscribe in OnDisable, so a disabled bed ignores taps.
        FingerGestures.OnTap += OnClick;
    }

    void OnDisable ()
    {
        FingerGestures.OnTap -= OnClick;
    }

	public void DoStuff () {
        //board the cat
        if (!cat.GetComponent<Animator>().GetBool("isSleeping"))
        {
            cat.StartSit(this);
        }
        else
        {
            cat.WakeUp();
        }
	}

    void OnClick(Vector2 fingerPos)
    {
        Camera myCam = Camera.main;
        if (!myCam)
        {
            return;
        }
        Ray ray = myCam.ScreenPointToRay(fingerPos);
        RaycastHit hit = new RaycastHit();

        if (Physics.Raycast(ray, out hit, Mathf.Infinity) && hit.collider == GetComponent<Collider>())
        {
            DoStuff();
        }
    }
}
