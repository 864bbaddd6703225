// Stand-in for NGUI's helper functions (NGUITools) and its Localization language setting (global namespace).
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	// Every component of type T on an active object of the scene.
	public static T[] FindActive<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

	// The T on go or on the nearest of its parents, active or not, or null.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// A copy of prefab under parent, with an identity local transform and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// Plays the clip on NGUI's own audio source (made on first use) and returns that source.
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;
		if (mSource == null) mSource = new GameObject("NGUI Sound").AddComponent<AudioSource>();
		mSource.clip = clip;
		mSource.Play();
		return mSource;
	}

	// The colour written as six hex digits "RRGGBB" from offset on; alpha is 1. Other characters count as F, as in NGUI.
	public static Color ParseColor(string text, int offset)
	{
		int r = (Hex(text[offset]) << 4) | Hex(text[offset + 1]);
		int g = (Hex(text[offset + 2]) << 4) | Hex(text[offset + 3]);
		int b = (Hex(text[offset + 4]) << 4) | Hex(text[offset + 5]);
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	static int Hex(char c)
	{
		if (c >= '0' && c <= '9') return c - '0';
		if (c >= 'a' && c <= 'f') return c - 'a' + 10;
		if (c >= 'A' && c <= 'F') return c - 'A' + 10;
		return 0xF;
	}

	// The camera that draws the layer: a UICamera's camera first, then the main camera, then any enabled camera.
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera ui in Object.FindObjectsOfType<UICamera>())
		{
			Camera c = ui.GetComponent<Camera>();
			if (c != null && ui.enabled && (c.cullingMask & mask) != 0) return c;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		foreach (Camera c in Camera.allCameras)
			if (c != null && c.enabled && (c.cullingMask & mask) != 0) return c;
		return null;
	}

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register() => EngineHost.Resetting += () => { mSource = null; Localization.language = null; };
}

public static class Localization
{
	// The language the texts are shown in; there are no dictionaries here, so only the choice is kept.
	public static string language { get; set; }
}
