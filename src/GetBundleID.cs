using UnityEngine;

/// <summary>
/// The bundle identifier of the running app.
/// </summary>
public static class GetBundleID {

	public static string GetAppBundleIdentifier ()
	{
		return Application.identifier;
	}
}
