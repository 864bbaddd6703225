using UnityEngine;
using System.Collections;

public class ShowAddAfterTime : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        // WaitForSeconds uses scaled time, so slow-motion lengthens this delay.
        yield return new WaitForSeconds(10f);
        Debug.Log("Show ad now");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
