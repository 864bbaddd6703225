using UnityEngine;

/// <summary>
/// Added by ActivityManager to the mother, who has a kinematic Rigidbody, so that the contact
/// callbacks fire. Tells the manager when she reaches the places it names: the food (a collision,
/// as the food gets a frozen Rigidbody on arrival), and the trigger zones of the riverside, the
/// mud and the clean zone, each reported once. FoundFood guards itself by state.
/// </summary>
public class CharacterCollision : MonoBehaviour
{
    private bool atRiver = false;
    private bool atMud = false;
    private bool atCleanZone = false;

    void OnCollisionEnter(Collision collision)
    {
        Reached(collision.gameObject.transform);
    }

    void OnTriggerEnter(Collider other)
    {
        Reached(other.transform);
    }

    void Reached(Transform other)
    {
        ActivityManager man = ActivityManager.Instance;
        if (man == null)
            return;

        if (IsPlace(other, man.foodObject))
        {
            man.FoundFood();
        }
        else if (!atRiver && IsPlace(other, man.riverside))
        {
            atRiver = true;
            man.RiverWait();
        }
        else if (!atMud && IsPlace(other, man.mudPuddle))
        {
            atMud = true;
            // MudSequence is the manager's own coroutine and nothing else starts it.
            if (man.isOcean)
                man.MudSplash();
            else
                man.StartCoroutine("MudSequence");
        }
        else if (!atCleanZone && IsPlace(other, man.cleanZone))
        {
            atCleanZone = true;
            man.CleanZoneArrived();
        }
    }

    // The collider may sit on the place itself or on one of its children.
    bool IsPlace(Transform other, GameObject place)
    {
        return place != null && other.IsChildOf(place.transform);
    }
}
