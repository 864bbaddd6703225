/*
 * Sets the Animator's JumpDown bool while this object overlaps a collider named JumpTrigger: true
 * on entering it, false on leaving.
 */
using UnityEngine;

public class AnimTriggers : MonoBehaviour {
	private Animator animator;
	// Use this for initialization
	void Start () {
		animator = this.gameObject.GetComponent<Animator>();
	}
	
	void OnTriggerEnter(Collider col) {

		if (col.gameObject.name == "JumpTrigger") {
			animator.SetBool("JumpDown",true);
		}
	}
	
	void OnTriggerExit(Collider col) {
		if (col.gameObject.name == "JumpTrigger") {
			animator.SetBool("JumpDown",false);
		}
	}



}
