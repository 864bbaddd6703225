using UnityEngine;

/// <summary>
/// On the car's chase camera. While photoCameraActive is set (by PhotoCamera) it turns
/// its camera off and leaves the view to the photo camera.
/// </summary>
public class CarCamera : MonoBehaviour
{
	public static bool photoCameraActive;

	private void LateUpdate()
	{
		base.GetComponent<Camera>().enabled = !CarCamera.photoCameraActive;
	}
}
