using UnityEngine;

public abstract class HorseBase : MonoBehaviour {

    public bool isJumping = false;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
