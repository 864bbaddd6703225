/*
 * Orbit camera around the player's car. Enabling it parents the rig to the car, marks CarCamera as
 * in photo mode, and pulls the child camera back by the car collider's depth plus 5 units.
 * Dragging rotates the rig by the screen-normalized pointer movement. After release, the last
 * movement decays by 10% per frame, and the pitch always stays between 10 and 80 degrees.
 */
using UnityEngine;

public class PhotoCamera : MonoBehaviour
{
	private Vector2 prevPos;

	private Vector2 delta;

	public GameObject photoButton;

	private void OnEnable()
	{
		base.transform.parent = CarUserControl.Instance.transform;
		base.transform.localPosition = Vector3.zero;
		CarCamera.photoCameraActive = true;
		this.photoButton.SetActive(true);
		float z = CarUserControl.Instance.mainRenderer.gameObject.GetComponent<Collider>().bounds.size.z;
		base.GetComponentInChildren<Camera>().transform.localPosition = new Vector3(0f, 0f, -z - 5f);
	}

	private void OnDisable()
	{
		CarCamera.photoCameraActive = false;
		this.photoButton.SetActive(false);
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			this.prevPos = new Vector2(Input.mousePosition.x / (float)Screen.width, Input.mousePosition.y / (float)Screen.height);
		}
		if (Input.GetMouseButton(0))
		{
			Vector2 currentPos = new Vector2(Input.mousePosition.x / (float)Screen.width, Input.mousePosition.y / (float)Screen.height);
			if (currentPos != this.prevPos)
			{
				this.delta = currentPos - this.prevPos;
				// Scales the normalized drag into degrees, so moving a quarter of the screen width
				// turns the rig 25 degrees.
				this.delta *= 100f;
				Vector3 rotation = new Vector3(-this.delta.y, this.delta.x, 0f);
				base.transform.localEulerAngles += rotation;
				// DeltaAngle maps the pitch into -180..180 first, so 350 becomes -10 and clamps to
				// 10 instead of 80.
				base.transform.localEulerAngles = new Vector3(Mathf.Clamp(Mathf.DeltaAngle(0f, base.transform.localEulerAngles.x), 10f, 80f), base.transform.localEulerAngles.y, 0f);
				this.prevPos = currentPos;
			}
		}
		else
		{
			this.delta *= 0.9f;
			Vector3 drift = new Vector3(-this.delta.y, this.delta.x, 0f);
			base.transform.localEulerAngles += drift;
			base.transform.localEulerAngles = new Vector3(Mathf.Clamp(Mathf.DeltaAngle(0f, base.transform.localEulerAngles.x), 10f, 80f), base.transform.localEulerAngles.y, 0f);
		}
	}
}
