using UnityEngine;

/// <summary>
/// A store button for one project's pack; it hides itself once that project is owned.
/// </summary>
public class BuyPackButton : MonoBehaviour {

	public BuildOptionData.Project project;

	public void CheckForStatus ()
	{
		gameObject.SetActive (!ContainerStoreMasterControl.appHasBeenPurchased (project));
	}
}
