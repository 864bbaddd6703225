/*
 * Leaves the scene on a click or on Escape. In demo mode it loads build index 1; otherwise it
 * saves the current level and then loads sceneName.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChangeSceneButton : MonoBehaviour, IPointerClickHandler
{
	public string sceneName;
	
	void Update() {
		if(Input.GetKeyDown (KeyCode.Escape)) {
			// Escape reuses the click path with null event data, which OnPointerClick never reads.
			OnPointerClick(null);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(DemoManager.instance != null && DemoManager.instance.InDemo()) {
			Application.LoadLevel (1);
		} else {
			LevelDataManager.instance.SaveCurrentLevel();
			Application.LoadLevel (sceneName);
		}
	}
}
