/*
 * Duplicates the grass with a copy turned 90 degrees about the vertical axis, and destroys that
 * copy when this object is disabled.
 */
using UnityEngine;

public class DuplicateGrass : MonoBehaviour {

	private GameObject clone;

	private void Start () {
		clone = GameObject.Instantiate(gameObject, transform.position, transform.rotation);
		clone.transform.RotateAround(transform.position, Vector3.up, 90.0f);
		// Removing this script from the clone stops the clone from cloning itself in turn.
		Destroy( clone.GetComponent<DuplicateGrass>());
	}

	private void OnDisable () {
		Destroy( clone );
	}
}
