/*
 * Horizontal drags on the preview background move the scrollbar by the drag's x delta times
 * valueMod.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PreviewBackground : MonoBehaviour, IDragHandler {
	public Scrollbar scrollbar;
	public float valueMod;

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		scrollbar.value += eventData.delta.x * valueMod;
	}

	#endregion
}
