using UnityEngine;

/// <summary>
/// One picture's entry on a child of ColouringManager; the ColouringInfo is edited in the inspector.
/// </summary>
public class ColouringInfoData : MonoBehaviour {
	public ColouringManager.ColouringInfo data = new ColouringManager.ColouringInfo ();
}
