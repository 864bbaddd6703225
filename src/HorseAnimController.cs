/*
 * Drives a physics walking rig every frame. It pushes each foot down and each body part up and
 * forward. When walking is enabled and all feet report ground contact, it kicks one foot along
 * stepDir, taking the feet in turn.
 */
using UnityEngine;

public class HorseAnimController : MonoBehaviour
{
	public HorseAnimFoot[] feet;
	public Rigidbody[] body;
	int footIndex;

	bool canStep;

	public bool canWalk;
	public float footForce = -10f;
	public float bodyFloatForce = 20f;
	public Vector3 stepDir = new Vector3(0f, 1f, 0.5f);
	public float stepForce = 10f;
	public float moveForce = 1f;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		canStep = true;
		for (int i = 0; i < feet.Length; i++)
		{
			feet[i].GetComponent<Rigidbody>().AddForce(Vector3.up * footForce);
			if (!feet[i].isTouchingGround)
			{
				canStep = false;
			}
		}
		for (int i = 0; i < body.Length; i++)
		{
			body[i].AddForce(Vector3.up * bodyFloatForce);
			body[i].AddForce(transform.forward * moveForce);
		}
		
		
		if (canWalk && canStep)
		{
			feet[footIndex].GetComponent<Rigidbody>().AddRelativeForce(stepForce * stepDir);
			footIndex ++;
			// Wraps back to the first foot after the last; with four feet the order runs 0, 1, 2,
			// 3, 0.
			if (footIndex >= feet.Length)
			{
				footIndex = 0;
			}
		}
	}
	
	void FixedUpdate()
	{
		
	}
}
