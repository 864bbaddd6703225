/*
 * Tracks whether paid content is unlocked and exposes the scene's single instance. Awake reads the
 * purchase state from UnityIAPManager when that object exists, and otherwise treats content as
 * unlocked. InDemo is true only while content is locked and ContainerSceneSelect.isInContainer is
 * set. DisplayBuyPanel opens the store with Unlock as its callback; Unlock sets the flag, plays
 * the level-up sound and raises DemoUnlocked.
 */
using UnityEngine;
using System;

public class DemoManager : MonoBehaviour {

	public static DemoManager instance;
	public Action DemoUnlocked;
	public GameObject previewLockPrefab;
	public GameObject previewLockImagePrefab;
	public Vector3 previewLockOffset;
	public ContainerStoreMasterControl containerStore;

	private bool unlocked;

	void Awake () {
		instance = this;

		// If the plugin exists, bool as usual
		if(UnityIAPManager.Instance){
			unlocked = UnityIAPManager.Instance.IsContentPurchased();
		}
		// Otherwise, unlock everything (for dev mode)
		else {
			unlocked = true;
		}
	}

	void OnDestroy () {
		DemoManager.instance = null;
	}

	public bool InDemo () {
		return !unlocked && ContainerSceneSelect.isInContainer;
	}

	/// <summary>
	/// The overload taking a preview object spawns the 3D lock with an offset, and the one taking a
	/// button spawns the image lock.
	/// </summary>
	public void CreateLockObject (PreviewObject previewObject) {
		GameObject gameObject = GameObject.Instantiate( previewLockPrefab );
		gameObject.GetComponent<UnlockDemoButton>().SetTarget( previewObject.gameObject, previewLockOffset);
	}

	public void CreateLockObject (GridTypeDataButton previewButton) {
		GameObject gameObject = GameObject.Instantiate( previewLockImagePrefab );
		gameObject.GetComponent<UnlockDemoButton>().SetTarget( previewButton );
	}

	public void DisplayBuyPanel () {
		containerStore.ShowStore( this.Unlock );
	}

	private void Unlock () {
		unlocked = true;
		SoundManager.instance.PlaySound( TownSoundConfig.instance.levelupSound );
		if (DemoUnlocked != null) {
			DemoUnlocked();
		}
	}

	/// <summary>
	/// Sets the flag without the sound or the DemoUnlocked event that Unlock gives.
	/// </summary>
	public void UnlockDemo () {
		unlocked = true;
	}
}
