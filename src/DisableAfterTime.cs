/*
 * Deactivates its GameObject TimeToDisable seconds after each enable; zero or less deactivates it
 * on the first Update.
 */
using UnityEngine;

public class DisableAfterTime : MonoBehaviour {

	private float timer = 0;
	
	public float TimeToDisable = 0;
	
	public void OnEnable()
	{
		timer = TimeToDisable;
	}
	
	// Update is called once per frame
	void Update () {
		
		timer-=Time.deltaTime;
		
		if(timer<=0)
		{
			gameObject.SetActive(false);
		}
	}
}
