using UnityEngine;

/// <summary>
/// The picture list for a fixed set of menu buttons: PaintingSelectButton i shows pictures[i].
/// </summary>
public class MenuConstructor : MonoBehaviour {
	public ColouringManager.PictureId[] pictures;
}
