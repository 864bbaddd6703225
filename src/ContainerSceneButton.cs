/*
 * Shows its first child only while locked and forwards clicks to the first active
 * ContainerSceneSelect, which loads this button's project.
 */
using UnityEngine;

public class ContainerSceneButton : MonoBehaviour {

	public BuildOptionData.Project project;
	
	public bool isDefaultLocked = false;
	
	bool isLocked = false;
	
	bool iapChecked = false;
	
	// Use this for initialization
	void Start () 
	{
		RefreshLockedStatus();



	}
	
	void Update()
	{
		// Refreshes once more on the first frame the IAP manager reports initialised, then stops
		// checking.
		if(!iapChecked)
		{
			if(UnityIAPManager.Instance.IsInitialized())
			{
				RefreshLockedStatus();	
				iapChecked = true;
			}
		}
	}

	public void RefreshLockedStatus()
	{
		if(isDefaultLocked)
		{
				isLocked = !UnityIAPManager.Instance.IsContentPurchased();
		}
		transform.GetChild(0).gameObject.SetActive(isLocked);
	}
	
	public void OnClick()
	{
		NGUITools.FindActive<ContainerSceneSelect>()[0].SelectSecene(project);
	}
}
