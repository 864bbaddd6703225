using UnityEngine;

/// <summary>
/// Added by ActivityManager to the baby at runtime, so it has no inspector data. It waits until
/// RiverGo, walks to the mother, and reports its arrival with ActivityManager.BabyCaughtUp.
/// </summary>
public class BabyCharacter : MonoBehaviour
{
    private float walkSpeed = 2f;
    private float catchUpDistance = 1f;
    private bool walking = false;
    private Animator anim;

    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }

    public void RiverGo()
    {
        walking = true;
        anim.Play("Walk");
    }

    public void RiverWait()
    {
        Stop();
    }

    public void NormalWait()
    {
        Stop();
    }

    void Stop()
    {
        walking = false;
        anim.Play("Idle");
    }

    void Update()
    {
        if (!walking || ActivityManager.Instance == null)
            return;

        // Works on the ground plane, so the baby only turns about the vertical axis.
        Vector3 mother = ActivityManager.Instance.character.transform.position;
        Vector3 toMother = new Vector3(mother.x - transform.position.x, 0f, mother.z - transform.position.z);
        float gap = toMother.magnitude - catchUpDistance;
        float step = walkSpeed * Time.deltaTime;
        if (toMother != Vector3.zero)
            transform.rotation = Quaternion.LookRotation(toMother);
        transform.position += toMother.normalized * Mathf.Clamp(gap, 0f, step);
        if (step >= gap)
        {
            Stop();
            ActivityManager.Instance.BabyCaughtUp();
        }
    }
}
