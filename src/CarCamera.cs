using UnityEngine;

/// <summary>
/// Chase camera behind the player's car. While photoCameraActive is set (by PhotoCamera) it turns
/// its camera off and leaves the view to the photo camera.
/// </summary>
public class CarCamera : MonoBehaviour
{
	public static bool photoCameraActive;

	public float distance = 6f;

	public float height = 2.5f;

	public float followSpeed = 5f;

	private void LateUpdate()
	{
		Camera cam = base.GetComponent<Camera>();
		if (cam != null)
		{
			cam.enabled = !CarCamera.photoCameraActive;
		}
		if (CarCamera.photoCameraActive || CarUserControl.Instance == null)
		{
			return;
		}
		Transform car = CarUserControl.Instance.transform;
		Vector3 wanted = car.position - car.forward * this.distance + Vector3.up * this.height;
		base.transform.position = Vector3.Lerp(base.transform.position, wanted, Mathf.Clamp01(this.followSpeed * Time.deltaTime));
		base.transform.LookAt(car.position);
	}
}
