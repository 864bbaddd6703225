using UnityEngine;

public class SetCameraFov : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        // This only matters for a perspective camera, where 0.02 degrees is an extremely narrow
        // view.
        GetComponent<Camera>().fieldOfView = 0.02f;
	
	}
}
