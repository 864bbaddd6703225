/*
 * Base for grid highlights with three states. Highlight and Invalid last highlightMaxTime seconds,
 * after which Update reverts to Clear, and subclasses decide how each state looks.
 */
using UnityEngine;

public abstract class GridHighlight : MonoBehaviour
{
	public enum DisplayState
	{
		Clear,
		Invalid,
		Highlight
	}

	public float highlightMaxTime;

	protected bool showingHighlight;
	float highlightTime;

	protected abstract void DisplayHighlight();
	protected abstract void DisplayInvalid();
	protected abstract void DisplayClear();

	void Update()
	{
		if (showingHighlight) {
			// SetState restarts the timer. For example, with highlightMaxTime 0.5, a highlight
			// that is refreshed more often than every half second never clears.
			if (highlightTime <= 0) {
				SetState (DisplayState.Clear);
			} else {
				highlightTime -= Time.deltaTime;
			}
		}
	}

	public virtual void SetState(DisplayState state)
	{
		if (state == DisplayState.Highlight || state == DisplayState.Invalid) {
			highlightTime = highlightMaxTime;
			showingHighlight = true;
		} else {
			showingHighlight = false;
		}

		if (state == DisplayState.Highlight) {
			DisplayHighlight ();
		} else if (state == DisplayState.Invalid) {
			DisplayInvalid ();
		} else {
			DisplayClear ();
		}
	}
}
