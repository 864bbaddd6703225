// Stand-in for Unity's event system (UnityEngine.EventSystems): the handler interfaces and the event data they take.
// There is no event system here: the host calls a handler as the event system would.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		// The pointer's movement since the last event, in pixels.
		public Vector2 delta { get; set; }
	}

	// Base of the Unity UI widgets.
	public abstract class UIBehaviour : MonoBehaviour { }
}
