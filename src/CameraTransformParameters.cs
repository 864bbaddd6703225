using UnityEngine;

/// <summary>
/// How the town camera frames this object while it is selected: offset from the object and the
/// camera's angles.
/// </summary>
public class CameraTransformParameters : MonoBehaviour {
	public Vector3 offset = new Vector3(0f, 6f, -6f);
	public Vector3 eulerAngles = new Vector3(45f, 0f, 0f);
}
