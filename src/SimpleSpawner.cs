using UnityEngine;

/// <summary>
/// Lets the selected room take over after the reveal of an animal, car or cat picture: the painting
/// panel is left through the done button that started the reveal.
/// </summary>
public class SimpleSpawner : MonoBehaviour {

	public void AllowSceneLoad (ButtonPaintingDone caller)
	{
		caller.ExecuteSwitchMenu ();
	}
}
