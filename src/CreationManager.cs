using UnityEngine;

/// <summary>
/// Counts the town's objects per type against the configured limits.
/// </summary>
public class CreationManager : MonoBehaviour {

	public enum ObjectType {
		Character,
		Item,
		Car
	}

	public static CreationManager instance;

	/// <summary>
	/// A type with no entry here is not limited and not counted.
	/// </summary>
	public Limit[] limits = new Limit[0];

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	/// <summary>
	/// Counts one more of the type if its limit allows it, and says whether it did.
	/// </summary>
	public bool AttemptAddType (ObjectType type) {
		for (int i = 0; i < limits.Length; i++) {
			if (limits[i].type == type) {
				if (limits[i].current >= limits[i].max) {
					return false;
				}
				limits[i].current++;
				return true;
			}
		}
		return true;
	}
}
