using UnityEngine;

public class RoundaboutRotate : MonoBehaviour {
    // Use this for initialization
    void Start () {
        
	}

    // Update is called once per frame
    void Update()
    {
        // This turns 100 degrees per second about local z at any frame rate.
        float rot = 100 * Time.deltaTime;
        transform.Rotate(new Vector3(0, 0, rot), Space.Self);
    }
}
