using UnityEngine;

/// <summary>
/// Lets the selected room take over after the reveal of an animal, car or cat picture: the painting
/// panel is left through the done button that started the reveal.
/// </summary>
public class SimpleSpawner : MonoBehaviour {
	public bool sceneLoadAllowed;

	public void AllowSceneLoad (ButtonPaintingDone caller)
	{
		sceneLoadAllowed = true;
		if (caller != null)
			caller.ExecuteSwitchMenu ();
	}
}
