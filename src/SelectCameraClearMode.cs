using UnityEngine;

public class SelectCameraClearMode : MonoBehaviour
{

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    // This is checked every frame. A lone camera clears to solid colour, and otherwise only
	    // depth is cleared.
	    if (Camera.allCameras.Length == 1)
        {
            GetComponent<Camera>().clearFlags  = CameraClearFlags.SolidColor;
        }
        else
        {
            GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
        }
	}
}
