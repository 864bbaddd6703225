using UnityEngine;

/// <summary>
/// The town camera: pans on Move, and follows a selected object as its CameraTransformParameters
/// describe. When following ends it goes back to the view it had before.
/// </summary>
public class MainCameraController : MonoBehaviour {

	public static MainCameraController instance;

	public float followSpeed = 5f;

	CameraTransformParameters following;
	bool smooth;
	bool returning;
	Vector3 homePosition;
	Quaternion homeRotation;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	/// <summary>
	/// Follows the parameters' object, or stops following with null. With smooth set the camera
	/// glides there; otherwise it jumps.
	/// </summary>
	public void SetFollowParameters (CameraTransformParameters parameters, bool smooth) {
		if (parameters != null && following == null && !returning) {
			homePosition = transform.position;
			homeRotation = transform.rotation;
		}
		returning = parameters == null && (following != null || returning);
		following = parameters;
		this.smooth = smooth;
	}

	/// <summary>
	/// Pans in the ground plane: x sideways, y forward.
	/// </summary>
	public void Move (Vector2 delta) {
		Vector3 pan = new Vector3(delta.x, 0f, delta.y);
		transform.position += pan;
		homePosition += pan;
	}

	void LateUpdate () {
		Vector3 position;
		Quaternion rotation;
		if (following != null) {
			position = following.transform.position + following.offset;
			rotation = Quaternion.Euler(following.eulerAngles);
		} else if (returning) {
			position = homePosition;
			rotation = homeRotation;
		} else {
			return;
		}
		float t = smooth ? Mathf.Min(1f, followSpeed * Time.deltaTime) : 1f;
		transform.position = Vector3.Lerp(transform.position, position, t);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, t);
		if (returning && Vector3.Distance(transform.position, homePosition) < 0.01f) {
			transform.position = homePosition;
			transform.rotation = homeRotation;
			returning = false;
		}
	}
}
