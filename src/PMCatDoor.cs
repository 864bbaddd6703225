/*
 * Plays the door animation when a tap's ray from the main camera first hits this object's
 * collider; the tap handler stays subscribed only while this component is enabled.
 */
using UnityEngine;

public class PMCatDoor : MonoBehaviour 
{
	// Use this for initialization
	void OnEnable () 
	{
		FingerGestures.OnTap += OnClick;
	}

	void OnDisable()
	{
		FingerGestures.OnTap -= OnClick;
	}

	private void OnClick(Vector2 fingerPos)
	{
		UnityEngine.Camera sceneCam = UnityEngine.Camera.main;
		if (!sceneCam)
		{
			return;
		}
		Ray ray = sceneCam.ScreenPointToRay (fingerPos);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, float.PositiveInfinity)) 
		{
			if(hit.collider == GetComponent<Collider>())
			{
				GetComponent<Animator>().SetTrigger("ActivateDoor");
			}
		} 
	}
}
