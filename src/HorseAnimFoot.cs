using UnityEngine;

public class HorseAnimFoot : MonoBehaviour {

	public bool isTouchingGround;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Only an object named exactly Ground counts, so other surfaces never count as a touch.
		if (col.gameObject.name == "Ground")
		{
			isTouchingGround = true;
		}
	}
	
	void OnCollisionExit(Collision col)
	{
		if (col.gameObject.name == "Ground")
		{
			isTouchingGround = false;
		}
	}
}
