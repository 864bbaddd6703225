/// <summary>
/// Attach to things you want to open menus
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Panel switching on click: going forward pushes the current panel onto a history list shared by
/// all instances, and going back pops the latest entry.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Switch Menu AB")]
public class NGUISwitchMenu : MonoBehaviour
{
    public static List<UIPanel> panelHistory = new List<UIPanel>();


    public bool goBack = false;
    public UIPanel currentPanel;
    public UIPanel nextPanel;
    public bool addThisMenuToHistory = true; 


	private static bool hasShownAdThisSession = false;

    protected virtual void OnClick()
    {
	
        ExecuteSwitchMenu();
    }

	public virtual void ExecuteSwitchMenu()
	{
		 if (goBack == true)
        {
            GoBack();
        }
        else
        {
            GoForward();
        }
	}
	
	
	private void GoForward()
	{	
		// Get current panel if don't know it
		if (currentPanel == null)
			currentPanel = UIPanel.Find(transform);
			
		// With this flag off, the current panel is not recorded, so a later back step skips it.
		if (addThisMenuToHistory)
			panelHistory.Add(currentPanel);
		
		NGUITools.SetActive(nextPanel.gameObject, true);
		NGUITools.SetActive(currentPanel.gameObject, false);	
		Debug.Log("Switch Menu!!!");
		currentPanel.Refresh();
		nextPanel.Refresh();
	}
	
	private void GoBack()
	{
		// Get current panel if don't know it
		if (currentPanel == null)
			currentPanel = UIPanel.Find(transform);
		
		
			
		// History must not be empty here: with no entries the index is -1 and the list access
		// throws.
		int lastPanelIndex = panelHistory.Count - 1;
		UIPanel panel = panelHistory[lastPanelIndex];
		panelHistory.RemoveAt(lastPanelIndex);
		
		// The popped panel is shown and the current one hidden, and then both are refreshed.
		NGUITools.SetActive(panel.gameObject, true);
		NGUITools.SetActive(currentPanel.gameObject, false);

		panel.Refresh();
		currentPanel.Refresh();
	}
}
