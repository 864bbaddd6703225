using UnityEngine;

/// <summary>
/// The rooms. Remembers the room the player chose and shows one room with its camera at a time.
/// </summary>
public class DorteroSceneManager : TypedSingleton<DorteroSceneManager> {

	/// <summary>
	/// In progression order: rooms unlock in this order and are compared with >=.
	/// </summary>
	public enum SceneId { Playroom, DressingRoom, Lab, Garden }

	public SceneId currentlySelectedScene;

	/// <summary>
	/// Indexed by SceneId.
	/// </summary>
	public GameObject[] sceneObjects;
	public Camera[] sceneCameras;

	public void ActivateSceneAndCamera (SceneId scene)
	{
		for (int i = 0; i < sceneObjects.Length; i++) {
			if (sceneObjects [i] != null)
				sceneObjects [i].SetActive (i == (int)scene);
		}
		for (int i = 0; i < sceneCameras.Length; i++) {
			if (sceneCameras [i] != null)
				sceneCameras [i].enabled = i == (int)scene;
		}
	}
}
