/*
 * Base for objects picked up by dragging. Beginning a drag backs out of any selection and picks up
 * the touchable, dragging goes to HandleDrag, ending a drag drops it, and a click selects. Awake
 * caches the touchable, so any subclass that overrides Awake must call the base.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class TouchHandler : MonoBehaviour, IDragHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler
{
	ITouchable touchable;
	
	protected abstract ITouchable GetTouchable();

	public abstract void HandleDrag(PointerEventData eventData);

	protected abstract void SelectObject();
	#region MonoBehaviour implementation
	
	protected virtual void Awake()
	{
		touchable = GetTouchable();
	}

	#endregion

	/// <summary>
	/// Does the same pickup as OnBeginDrag, but it is not an event-system callback, so it runs only
	/// when called directly.
	/// </summary>
	public void OnPreviewPointerDown(PointerEventData eventData)
	{
		SelectionManager.instance.Backout();
		touchable.Pickup();
	}

	#region IBeginDragHandler implementation
	public void OnBeginDrag(PointerEventData eventData)
	{
		SelectionManager.instance.Backout();
		touchable.Pickup();
	}
	#endregion
	#region IEndDragHandler implementation
	public void OnEndDrag(PointerEventData eventData)
	{
		touchable.Drop();
	}
	#endregion
	#region IDragHandler implementation
	public void OnDrag(PointerEventData eventData)
	{
		HandleDrag(eventData);
	}
	#endregion
	#region IPointerClickHandler implementation
	public void OnPointerClick(PointerEventData eventData)
	{
		SelectObject();
	}
	#endregion
}
