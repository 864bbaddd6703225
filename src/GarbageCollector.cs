using UnityEngine;

public class GarbageCollector : MonoBehaviour {

	/// <summary>
	/// Static access point; menus check it before use, as the scene may not hold one. It is cleared on destroy.
	/// </summary>
	public static GarbageCollector instance;

	/// <summary>
	/// False while something (such as the tools intro scroll) holds the UI frozen.
	/// </summary>
	public bool shouldUnfreezeUI = true;

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		if (instance == this)
			instance = null;
	}
}
