/*
 * Shows one of three UI roots chosen by the loaded scene's name. A lowercase name containing
 * "playroom", "lab" or "dressingroom" activates the matching UI and hides the other two. The
 * choice is made once per enable, in the first Update that finds a match.
 */
using UnityEngine;

public class PMCat_IngameUISwitch : MonoBehaviour 
{
	public GameObject PlayroomUI;

	public GameObject LabUI;
    public GameObject DressingroomUI;

	/// <summary>
	/// Cleared in OnEnable; while no name matches it stays false and the check repeats every frame.
	/// </summary>
	private bool setUp;

	// Update is called once per frame
	void Update () 
	{
        Debug.Log(Application.loadedLevelName);
		if(setUp==false)
		{
            // Checked first, so a name containing both "playroom" and "lab" picks the playroom UI.
            if (Application.loadedLevelName.ToLower().Contains("playroom"))
			{
				PlayroomUI.SetActive(true);
				LabUI.SetActive(false);
				DressingroomUI.SetActive(false);
				setUp = true;
			}

            else if (Application.loadedLevelName.ToLower().Contains("lab"))
			{
				PlayroomUI.SetActive(false);
				LabUI.SetActive(true);
				DressingroomUI.SetActive(false);
				setUp = true;
			}

            else if (Application.loadedLevelName.ToLower().Contains("dressingroom"))
            {
                PlayroomUI.SetActive(false);
                LabUI.SetActive(false);
                DressingroomUI.SetActive(true);
                setUp = true;
            }

		}
	}

	void OnEnable()
	{
		setUp = false;
	}
}
