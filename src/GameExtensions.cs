using UnityEngine;
using System.Collections;

/// <summary>
/// The game's extension methods on engine and NGUI types.
/// </summary>
public static class GameExtensions {

	/// <summary>
	/// Hides the camera locators (empty transforms named like "uvCamera") inside a model copy, so the
	/// copy carries no camera of its own.
	/// </summary>
	public static void HideChildCameraTransformNulls (this Transform model)
	{
		foreach (Transform t in model.GetComponentsInChildren<Transform> (true)) {
			if (t != model && t.name.ToLower ().Contains ("camera"))
				t.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Turns the camera's mouse and touch input back on after delay seconds.
	/// </summary>
	public static void EnableMouseAndTouch (this UICamera uiCamera, float delay)
	{
		uiCamera.StartCoroutine (EnableAfter (uiCamera, delay));
	}

	static IEnumerator EnableAfter (UICamera uiCamera, float delay)
	{
		yield return new WaitForSeconds (delay);
		uiCamera.useMouse = true;
		uiCamera.useTouch = true;
	}
}
