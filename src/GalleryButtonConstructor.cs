/*
 * Each time it is enabled, runs a coroutine that adds one button prefab per picture to the grid,
 * locks some of them, and repositions the grid and scroll view. Disabling destroys all buttons and
 * hides the panel, so the gallery is rebuilt from the current pictures on every enable.
 */
using UnityEngine;
using System.Collections;

public class GalleryButtonConstructor : MonoBehaviour 
{
	
	public GameObject buttonPrefab;
	private GameObject instantiatedMenu;
	
	public ColouringManager.PictureId[] pictures;
	
	public Camera uiCamera;
	
	public UIGrid grid;
	public GameObject scrollPanel;
	void OnEnable () 
	{
		
		StartCoroutine(SetupGallery());
	}
	
	IEnumerator SetupGallery()
	{
		
		scrollPanel.SetActive(true);

        int pictureCount = pictures.Length;
	 
        // Outside the container, unless credits are used, index 0 always stays unlocked and the
        // others lock when the current gallery is unpurchased; inside the container, any picture
        // not marked free is locked.
        for(int i = 0; i < pictureCount; i++)
        {
            GameObject instance = NGUITools.AddChild(grid.gameObject, buttonPrefab);
			
            instance.GetComponentInChildren<PaintingButton>().pictureId = (int)pictures[i];

            //If in house, lock all but the first painting unless the gallery is purchased
            if (!ContainerSceneSelect.isInContainer)
            {
                if(!TypedSingleton<IAPManager>.Instance.usesCredits)
                    if (i > 0 && !TypedSingleton<IAPManager>.Instance.GetIsCurrentGalleryPurchased())
                        instance.GetComponentInChildren<PaintingButton>().pictureIsLocked = true;                
            }
            //if in container, lock every picture that is not free
            else
            {
                if (!TypedSingleton<ColouringManager>.Instance.GetColouringInfo((int)pictures[i]).isFree)
                    instance.GetComponentInChildren<PaintingButton>().pictureIsLocked = true;
            }
        }
		
		
		grid.Reposition();
		scrollPanel.GetComponent<UIScrollView>().ResetPosition();

		
		if(grid.GetComponent<UICenterOnChild>())
			grid.GetComponent<UICenterOnChild>().Recenter();
		
		// The scroll view is reset a second time after waiting one frame.
		yield return null;
		
		UIScrollView scroll = scrollPanel.GetComponent<UIScrollView>();
		if(scroll)
			scroll.ResetPosition();
	}
	
	void OnDisable()
	{
		// Destroy takes effect after the current frame, so the children can be enumerated while
		// being destroyed.
		foreach (Transform child in grid.transform)
		{
			Destroy(child.gameObject);
		}
		scrollPanel.SetActive(false);
	}
}
