using UnityEngine;
using UnityEngine.EventSystems;

public class GameAnalyticsOnClick : MonoBehaviour, IPointerClickHandler, IEventSystemHandler 
{
	public string eventToSend;//name of the game analytics event
	public string project = "pmt";
	
	/// <summary>
	/// Click is received but no event is sent.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
    {
    }
	
	
}
