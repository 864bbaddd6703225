/*
 * Moves a horse along its forward axis with Rigidbody.MovePosition and mirrors that motion in its
 * Animator. The public methods set currentActivity and fire animator triggers. FixedUpdate turns
 * the activity into a speed, and Update steers toward target while chasing, updates
 * normalizedDistanceToTarget, and destroys the target once the horse is within 0.2 units.
 * initialDistanceToTarget is set only by StartRace, so the normalized distance is measured against
 * the race's starting gap.
 */
using UnityEngine;

public class HorseController : MonoBehaviour
{
	public Transform target;
	public float turnSpeed;
	Animator horseAnimator;
	Rigidbody horseRigidbody;

	float distanceToTarget;
	float initialDistanceToTarget;
	public float normalizedDistanceToTarget = 0f;

	public float currentSpeed;

	public eHorseActivity currentActivity;

	public float raceSpeedMod = 1f;
	public float jumpMoveSpeed = 2f;

	// Use this for initialization
	void Start () 
	{
		horseAnimator = GetComponent<Animator>();
		horseRigidbody = GetComponent<Rigidbody>();
	}
	
	void FixedUpdate()
	{
		if (currentActivity == eHorseActivity.eHA_Racing)
		{
			// Racing scales both the step and the animation playback by raceSpeedMod; for example,
			// currentSpeed 10 with raceSpeedMod 1.5 moves 15 units per second.
			horseRigidbody.MovePosition(transform.position + transform.forward * Time.fixedDeltaTime * currentSpeed * raceSpeedMod);
			horseAnimator.speed = raceSpeedMod;
			horseAnimator.SetFloat("moveSpeed", currentSpeed);
		}
		else if (currentActivity == eHorseActivity.eHA_Jumping)
		{
			horseRigidbody.MovePosition(transform.position + transform.forward * Time.fixedDeltaTime * jumpMoveSpeed);
			horseAnimator.SetFloat("moveSpeed", jumpMoveSpeed);
		}
		else
		{
			horseRigidbody.MovePosition(transform.position + transform.forward * Time.fixedDeltaTime * currentSpeed);
			horseAnimator.SetFloat("moveSpeed", currentSpeed);
		}
	}

	// Update is called once per frame
	void Update () 
	{
        if (currentActivity == eHorseActivity.eHA_None)
        {
            // With no activity, the horse is held still every frame: the stop trigger is set again
            // and the speed is zeroed.
            horseAnimator.SetTrigger("stop");
            horseAnimator.speed = 1f;
            currentSpeed = 0f;
            return;
        }
        // Jumping skips steering and distance tracking, so the heading stays fixed while
        // FixedUpdate moves the horse at jumpMoveSpeed.
        if (currentActivity == eHorseActivity.eHA_Jumping)
        {
            return;
        }

        if (!target)
        {
            return;
        }

        Vector3 distanceVector = target.position - transform.position;
		distanceToTarget = distanceVector.magnitude;
		normalizedDistanceToTarget = distanceToTarget / initialDistanceToTarget;
		
		Debug.DrawRay(transform.position, distanceVector, Color.red);
		
		// The dot product with the right axis is positive when the target lies to the right and
		// negative when it lies to the left. It drives both the turn rate and the turnSpeed
		// animator parameter.
		float bias = Vector3.Dot(transform.right, distanceVector.normalized);
		if (currentActivity == eHorseActivity.eHA_ChasingTarget)
		{
			// Animation playback follows speed only between 0.1 and 2; a speed of 1.5 plays at
			// 1.5x, but a speed of 5 plays at 1x.
			if (currentSpeed < 2f && currentSpeed > .1f)
			{
				horseAnimator.speed = currentSpeed;
			}
			else
			{
				horseAnimator.speed = 1f;
			}

			horseAnimator.SetFloat("turnSpeed", bias);
			transform.RotateAround(transform.position, transform.up, turnSpeed * Time.deltaTime * bias);

			// Speed equals the remaining distance, so the horse slows as it closes in; 4 units
			// away, it moves at 4 units per second.
			currentSpeed = distanceToTarget;
		}
		if ((distanceToTarget < 0.2f) && (currentActivity == eHorseActivity.eHA_ChasingTarget))
		{
			// Coming within 0.2 units consumes the target and returns the horse to idle.
			Destroy(target.gameObject);
			
			horseAnimator.speed = 1f;
			currentSpeed = 0f;
			currentActivity = eHorseActivity.eHA_None;
			
		}
	}

	public void Jump()
	{
		horseAnimator.SetTrigger("jump");
		
		currentActivity = eHorseActivity.eHA_Jumping;
	}
	
	public void ChaseTarget()
	{
		if (currentActivity != eHorseActivity.eHA_ChasingTarget)
		{
			currentActivity = eHorseActivity.eHA_ChasingTarget;
			
			horseAnimator.SetTrigger("startWalking");
		}
	}
	
	public void StartRace()
	{
		// StartRace can run before Start has cached the Animator, so it fetches the Animator here.
		if (!horseAnimator)
		{
			horseAnimator = GetComponent<Animator>();
		}
		
		horseAnimator.SetTrigger("startRace");
		horseAnimator.SetBool("isRacing", true);
		currentActivity = eHorseActivity.eHA_Racing;
		
		Vector3 distanceVector = target.position - transform.position;
		initialDistanceToTarget = distanceVector.magnitude;
		
		// A race starts at 10 units per second, before raceSpeedMod is applied.
		currentSpeed = 10;
	}
	
	public void EndRace()
	{
		horseAnimator.SetTrigger("endRace");
		currentSpeed = 0f;
	}
	
	public void Pet()
	{
		horseAnimator.SetTrigger("startPet");
	}
}
