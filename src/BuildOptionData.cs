using System;

/// <summary>
/// The projects built from these scripts: their bundle ids and main scenes.
/// </summary>
public static class BuildOptionData {

	/// <summary>
	/// The container, the apps with their own bundle, then the games of the hub.
	/// </summary>
	public enum Project { pmContainer, pmCatPremium, pmCatFree, pmZooPremium, pmHorse, pmTown, pmCar }

	/// <summary>
	/// Indexed by Project.
	/// </summary>
	static readonly string[] bundleIds = {
		"com.alvovo.pmcontainer",
		"com.alvovo.paintmycat",
		"com.alvovo.paintmycatfree",
		"com.alvovo.pmzoo",
		"com.alvovo.pmhorse",
		"com.alvovo.pmtown",
		"com.alvovo.pmcar"
	};

	/// <summary>
	/// Indexed by Project. A name containing "3D" runs in portrait.
	/// </summary>
	static readonly string[] mainScenes = {
		"ContainerHub",
		"PMCat_Playroom",
		"PMCat_Playroom",
		"Zoo3D",
		"Horse3D",
		"Town",
		"Cars"
	};

	/// <summary>
	/// This build's bundle id; its last part names single-app products.
	/// </summary>
	public static string bundleId {
		get { return GetBundleID.GetAppBundleIdentifier (); }
	}

	public static string GetMainSceneName (Project project)
	{
		return mainScenes [(int)project];
	}

	/// <summary>
	/// Takes a Project's own name or a bundle id. A bundle id gives the project whose id it starts with,
	/// the longest such id winning (so a mac or free variant keeps its own app); anything else is the container.
	/// </summary>
	public static Project DetermineProjectFromBundle (string text)
	{
		Project found = Project.pmContainer;
		if (string.IsNullOrEmpty (text))
			return found;
		int bestLength = 0;
		foreach (Project project in Enum.GetValues (typeof(Project))) {
			string id = bundleIds [(int)project];
			if (string.Equals (text, project.ToString (), StringComparison.OrdinalIgnoreCase))
				return project;
			if (text.StartsWith (id, StringComparison.OrdinalIgnoreCase) && id.Length > bestLength) {
				found = project;
				bestLength = id.Length;
			}
		}
		return found;
	}
}
