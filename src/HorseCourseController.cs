/*
 * Runs an obstacle course. It hands the horse its first move target and advances through
 * moveTargets as the horse reaches each one. While the current target is a jump, it shows approach
 * progress on jumpSlider and grades a Space press against the sweet spot before the horse jumps.
 */
using UnityEngine;

public class HorseCourseController : MonoBehaviour
{
	public HorseCourseHorseController horse;
	public GameObject[] moveTargets;
	public GameObject jumpTarget;
	public bool loopTargets;

	int currentTarget = 0;

	public UnityEngine.UI.Slider jumpSlider;
	public UnityEngine.UI.Slider sweetSpotIndicator;

	public float sweetSpotWidth = 0.068f;
	// Use this for initialization
	void Start () 
	{
		horse.moveTarget = moveTargets[currentTarget].transform;
		horse.course = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (jumpTarget != null)
		{
			if (!horse.isJumping)
			{
				jumpSlider.value = horse.normalizedDistanceToTarget;
			}

			if (Input.GetKeyDown(KeyCode.Space))
			{
				// A positive difference means the slider is still above the sweet spot; 0.5
				// against 0.4 gives 0.1, which exceeds the default 0.068 and counts as too early.
				float sliderDifference = jumpSlider.value - sweetSpotIndicator.value;
				Debug.Log(sliderDifference);
				if (sliderDifference > sweetSpotWidth)
				{
					TooEarly();
				}
				else if (sliderDifference < -sweetSpotWidth)
				{
					TooLate();
				}
				else 
				{
					Perfect();
				}
				horse.Jump();
			}
		}
	}

	void TooEarly()
	{
		Debug.Log("jumpped too early");
	}

	void TooLate()
	{
		Debug.Log("jumped too late");
	}

	void Perfect()
	{
		Debug.Log("perfect jump");
	}

	public bool NextMoveTarget()
	{
		currentTarget ++;
		// After the last target, it wraps to the first when looping; otherwise it returns false so
		// the horse finishes.
		if (currentTarget >= moveTargets.Length)
		{
			currentTarget = 0;
			if (!loopTargets)
			{
				return false;
			}
		}
		
		horse.moveTarget = moveTargets[currentTarget].transform;
		if (moveTargets[currentTarget].name.ToLower().Contains("jump"))
		{
			jumpTarget = moveTargets[currentTarget];
		}
		else
		{
			jumpTarget = null;
		}
		return true;
	}
}
