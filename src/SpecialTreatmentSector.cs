/*
 * A Car entering this trigger switches on an optional camera, plays particles at the car and slows
 * Time.timeScale to lowSpeed. Leaving the trigger, or a positive timer running out, eases
 * timeScale back to normalSpeed. All easing uses real time because scaled time shrinks as
 * timeScale drops.
 */
using UnityEngine;

public class SpecialTreatmentSector : MonoBehaviour {

    public Camera specialCamera;
    public ParticleSystem particles;

    public bool onlyOnce;
    public float lowSpeed = 0.6f;
    public float normalSpeed = 1.5f;
    //set to negative value for constant treatment
    public float timer = -1f;
    float runningTimer;
    bool hasPlayed;
    bool isActive;
    bool rampUp;
    float startTime;
    // Use this for initialization
    void Start() {
        // The inspector value is replaced by the timeScale in effect at Start, so the ramp-down
        // returns to that speed.
        normalSpeed = Time.timeScale;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car")
        {
            // With onlyOnce set, hasPlayed blocks any restart after the first entry.
            if (!onlyOnce || !hasPlayed)
            {
                StartTreatment();
            }
            
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Car")
        {
            // Exit ends the treatment only when timer is exactly -1; a timed treatment ends
            // through Update instead.
            if(timer == -1f)
            {
                StopTreatment();
            }
        }
    }

    void StartTreatment()
    {
        if(specialCamera != null)
        specialCamera.enabled = true;

        if(particles != null)
        {
            particles.transform.position = CarUserControl.Instance.transform.position;
            particles.Play();
        }

        runningTimer = timer;
        hasPlayed = true;
        startTime = Time.realtimeSinceStartup;
        rampUp = true;
        isActive = true;
    }

    void StopTreatment()
    {
        if (specialCamera != null)
            specialCamera.enabled = false;

        rampUp = false;
        startTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (rampUp)  //start treatment
        {
            // t is the real seconds since startTime, so the ease reaches exactly lowSpeed once one
            // real second has passed; at 0.5 s each frame halves the remaining gap.
            Time.timeScale = Mathf.Lerp(Time.timeScale, lowSpeed, Time.realtimeSinceStartup - startTime);
        }
        if (!rampUp && isActive) //end treatment
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, normalSpeed, Time.realtimeSinceStartup - startTime);
            // Lerp clamps t at 1 and then returns normalSpeed exactly, so this equality eventually
            // holds and clears isActive.
            if (Time.timeScale == normalSpeed)
            {
                isActive = false;
            }
        }

        //track the time
        if (timer > 0f && runningTimer > 0f && rampUp)
        {
            // With timer 3, t reaches 1 after 3 real seconds, which makes runningTimer exactly 0
            // and lets the next branch stop the treatment.
            runningTimer = Mathf.Lerp(runningTimer, 0f, (Time.realtimeSinceStartup - startTime) / timer);
        }
        else if (timer > 0f && runningTimer <= 0f && rampUp)
        { 
            // StopTreatment resets startTime, so the ramp-down's one-second ease starts counting
            // from here.
            StopTreatment();
        }
    }
}
