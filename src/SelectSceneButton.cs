/*
 * A scene-select button that stores its sceneId as the selected scene when clicked. Each frame it
 * shows a lock icon and disables its collider while the scene is past the last open room.
 */
using UnityEngine;

public class SelectSceneButton : MonoBehaviour
{

	public DorteroSceneManager.SceneId sceneId;

	UITexture myLockIcon;

	// Use this for initialization
	void Start () 
	{
		myLockIcon = 	transform.Find("Lock").GetComponentInChildren<UITexture>();
	}

	void OnClick()
	{
		TypedSingleton<DorteroSceneManager>.Instance.currentlySelectedScene = sceneId;
	}

	void Update()
	{
		// Compares enum values, so every scene ordered at or before the last open room counts as
		// unlocked.
		bool isUnLocked = TypedSingleton<UnlockManager>.Instance.GetLastOpenRoomInProgression() >= sceneId;
		myLockIcon.enabled = isUnLocked==false;
		GetComponent<Collider>().enabled = isUnLocked;
	}
}
