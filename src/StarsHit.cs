using UnityEngine;

public class StarsHit : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // 90 degrees per second about Y, one full turn every four seconds.
        transform.Rotate(0f, 90f * Time.deltaTime, 0f);
	}
}
