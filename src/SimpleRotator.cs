using UnityEngine;

public class SimpleRotator : MonoBehaviour {

    public Vector3 rotationPerSecond;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Scaled by deltaTime, so values are degrees per second per axis and slow down with
        // timeScale.
        transform.Rotate(rotationPerSecond * Time.deltaTime);
	}
}
