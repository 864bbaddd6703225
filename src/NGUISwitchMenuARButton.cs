/*
 * Before running the base switch, pops one extra history entry and sets the selected scene to the
 * room that UnlockManager links to this button's picture.
 */
using UnityEngine;

public class NGUISwitchMenuARButton : NGUISwitchMenu 
{
    void OnEnable()
    {
        Debug.Log("AR Patinting button became active");
    }
    

    public override void ExecuteSwitchMenu()
    {
        Debug.Log("Popping from AR view to FingerPainting, via going all the way back to the main menu.");
        Debug.Log("Current Menu Count" + panelHistory.Count);

        foreach (UIPanel panel in panelHistory)
        {
            Debug.Log(panel.name);
        }
        // If goBack is also set, two entries are removed in total: with history [A,B,C], this
        // drops C and the base GoBack then shows B.
        int lastPanelIndex = panelHistory.Count - 1;
        UIPanel panelToGoTo = panelHistory[lastPanelIndex];
        panelHistory.RemoveAt(lastPanelIndex);


        // Requires a PaintingSelectButton on the same object.
        int pictureId = GetComponent<PaintingSelectButton>().pictureId;
        DorteroSceneManager.SceneId nextScene = TypedSingleton<UnlockManager>.Instance.GetRoomFromPictureId(pictureId);
        TypedSingleton<DorteroSceneManager>.Instance.currentlySelectedScene = nextScene;

        base.ExecuteSwitchMenu();
    }
}
