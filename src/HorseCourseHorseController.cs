/*
 * Steers a course horse toward its current moveTarget. Update measures the sideways bias and the
 * normalized distance. FixedUpdate sets the velocity along forward and rotates by that bias.
 * Entering a trigger whose name contains movetarget asks the course for the next target, or stops
 * the horse when none is left.
 */
using UnityEngine;

public class HorseCourseHorseController : HorseBase
{
	Rigidbody rigidBody;
	Animator animator;
	public Transform moveTarget;
	public HorseCourseController course;

	float initialDistanceToTarget;
	public float normalizedDistanceToTarget;

	public float moveSpeed = 150f;
	public float turnSpeed = 1f;
	public float moveBias;
	public float turnBias;

	bool canMove = true;
	// Use this for initialization
	void Start () 
	{
		rigidBody = GetComponent<Rigidbody>();
		animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 distanceVector = moveTarget.position - transform.position;
		// turnBias ranges from -1 to 1 and is applied in FixedUpdate as that many degrees of
		// rotation per physics step.
		turnBias = Vector3.Dot(transform.right, distanceVector.normalized);

		normalizedDistanceToTarget = (Vector3.Distance(transform.position, moveTarget.position) / initialDistanceToTarget);
	}
	
	void FixedUpdate()
	{
		if (canMove)
		{
			Vector3 forceVector = transform.forward * moveSpeed * moveBias * Time.fixedDeltaTime;

			// For example, moveSpeed 150, moveBias 1 and a 0.02 s step give a velocity of 3 units
			// per second.
			rigidBody.velocity = transform.forward * moveSpeed * moveBias * Time.fixedDeltaTime;
			transform.RotateAround(transform.position, transform.up, turnBias);

			animator.SetFloat("moveSpeed", rigidBody.velocity.magnitude);
			animator.SetFloat("turnSpeed", turnBias);

		}
		else
		{
			rigidBody.velocity = Vector3.zero;
			animator.SetFloat("moveSpeed", 0f);
			animator.SetFloat("turnSpeed", 0f);
		}

	}

	public void FinishCourse()
	{
		canMove = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.name.ToLower().Contains("movetarget"))
		{
			if (!course.NextMoveTarget())
			{
				FinishCourse();
			}
			else
			{
				// The starting gap to the new target is recorded here, so the normalized distance
				// starts near 1 and falls toward 0 as the horse approaches.
				initialDistanceToTarget = Vector3.Distance(transform.position, moveTarget.position);
			}
		}
	}

	public void Jump()
	{
		animator.SetTrigger("jump");
	}
}
