using UnityEngine;

public class GameAnalyticsOnEnable : MonoBehaviour {
	

	public string eventToSend;//name of the game analytics event
	public string project = "pmt";

	
	/// <summary>
	/// Enabling sends no event.
	/// </summary>
	void OnEnable () 
	{
	}
	
	
}
