/*
 * Runs the container's project-selection screen. On wake it sets landscape orientation and ranks
 * each button by renaming it before the grid is laid out again. A click ends in SelectSecene,
 * which starts an async load of the project's main scene and lets it activate at 0.9 progress,
 * switching to portrait first for 3D scenes. Static fields expose the container state to other
 * code.
 */
using UnityEngine;
using System.Collections;

public class ContainerSceneSelect : MonoBehaviour {

	static public BuildOptionData.Project primaryProject;

	static public bool isInContainer = false;

	static public BuildOptionData.Project currentProject;
	
	public ContainerSceneButton[] buttons;
	public GameObject loadScreen;
	
	bool isLoading = false;



	static public bool bypassAgeGate=true;
	
	private void OnEnable()
	{
		isInContainer = true;
		
		GameObject mouseGestures = GameObject.Find("Mouse Gestures");
		if(mouseGestures)
		{
			Destroy(mouseGestures);
		}
		
		Debug.Log ("setting is in container: " + isInContainer.ToString());
	}

	//called from the buttons
	public void SelectSecene(BuildOptionData.Project projectToLoad)
	{
		// isLoading ignores further selections once a load has started, so a second tap cannot
		// start a second coroutine.
		if(!isLoading)
		{
			if(loadScreen)
			{
				loadScreen.SetActive(true);
			}
			isLoading = true;
			StartCoroutine(SelectSceneCoroutine(projectToLoad));
		}
	}
	
	
	public bool ForceDisableAds=false; 
	
	private void CheckSwitchToPortrait(string scene)
	{
		// Scene names containing 3D switch the screen to portrait just before activation, undoing
		// the landscape setup from Awake.
		if(scene.Contains("3D"))
		{
			Screen.autorotateToLandscapeLeft = false;
			Screen.autorotateToLandscapeRight = false;
			
			Screen.autorotateToPortrait = true;
			Screen.autorotateToPortraitUpsideDown = true;
			
			Screen.orientation = ScreenOrientation.Portrait;
		}
	}
	
	public IEnumerator SelectSceneCoroutine(BuildOptionData.Project projectToLoad)
	{
		string scene = BuildOptionData.GetMainSceneName(projectToLoad);
		
		Debug.Log (scene);
		
		bool switched = false;
		
		currentProject =  projectToLoad;
		
		AsyncOperation asyncLoad = Application.LoadLevelAsync(scene);
		
		// With activation held back, progress stops at 0.9 until the loop allows it, so the
		// orientation switch runs before the new scene appears.
		asyncLoad.allowSceneActivation = false;
		
		while( !asyncLoad.isDone ) 
		{ 
			Debug.Log ("progress loading: " + asyncLoad.progress);
		    if(asyncLoad.progress >= 0.9f && !switched)
		    {
				switched = true;
		    	CheckSwitchToPortrait(scene);
		        asyncLoad.allowSceneActivation = true;
		    }
			yield return null; 
		} 
		
		

		
	}
	
	// Use this for initialization
	void Awake () 
	{
		isInContainer = true;
		Debug.Log ("setting is in container: " + isInContainer.ToString());
		primaryProject = BuildOptionData.DetermineProjectFromBundle(GetBundleID.GetAppBundleIdentifier());
		
		// A bundle resolving to pmContainer is treated as pmCatPremium for the ranking below.
		if(primaryProject == BuildOptionData.Project.pmContainer)
		{
			primaryProject = BuildOptionData.Project.pmCatPremium;
		}
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		
		for(int i=0;i<buttons.Length;i++)
		{
			// get rid of all the numbers
			string[] splitName = buttons[i].gameObject.name.Split('_');
			// For a name such as 3_Cat this keeps Cat, the text after the last underscore,
			// dropping any earlier prefix.
			if(splitName.Length>1)
				buttons[i].gameObject.name=splitName[splitName.Length-1];
				
			// PMcat is the primary - it should then sort once more at top, even though stock game locked above
			if(primaryProject == BuildOptionData.DetermineProjectFromBundle(buttons[i].project.ToString()))
			{				
				// Prefixes 0_, 1_ and 2_ rank the primary project first, purchased ones next and
				// the rest last.
				buttons[i].gameObject.name = "0_"+buttons[i].gameObject.name;
			}
			// stock projects are next
			else if(ContainerStoreMasterControl.appHasBeenPurchased(buttons[i].project))
			{
				buttons[i].gameObject.name = "1_"+buttons[i].gameObject.name;
			}// lastly, locked projects are last
			else
			{
				buttons[i].gameObject.name = "2_"+buttons[i].gameObject.name;
			}
				
		}
		
		

		buttons[0].transform.parent.GetComponent<UIGrid>().Reposition();
		
		
	}
	
	
}
