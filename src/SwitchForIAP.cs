/*
 * Shows either the locked or the unlocked set of GameObjects depending on purchase state. OnEnable
 * caches whether the app is paid, from IAPManager outside a container or from
 * ContainerStoreMasterControl for the current project inside one. The next Update applies the
 * switch once; Refresh makes it reapply on the next frame without rereading purchase state.
 */
using UnityEngine;

public class SwitchForIAP : MonoBehaviour {
	public GameObject[] lockedVersion;
	public GameObject[] unlockedVersion;
	private bool initialized;
	private bool isPaidVersion;
	// Use this for initialization
	void OnEnable() {
		Debug.Log(IAPManager.Instance.name);
		this.initialized = false;
		if(!ContainerSceneSelect.isInContainer) {
			this.isPaidVersion = !IAPManager.Instance.isFreemium;
		} else {
			this.isPaidVersion = ContainerStoreMasterControl.appHasBeenPurchased(ContainerSceneSelect.currentProject);
		}
	}
	
	public void Refresh(){
		this.initialized = false;	
	}
	
	// Update is called once per frame
	void Update () {
		if(!this.initialized) {
			this.initialized = true;
			this.InitialUpdate();
		}
	}
	
	void InitialUpdate() {
		if(this.isPaidVersion) {
			foreach(GameObject obj in this.lockedVersion) obj.SetActive(false);
			foreach(GameObject obj in this.unlockedVersion) obj.SetActive(true);
		} else {
			// When unpaid, the current picture's lock flag decides which set shows.
			if(FingerPainting.Instance.isPictureLocked) {
				foreach(GameObject obj in this.lockedVersion) obj.SetActive(true);
				foreach(GameObject obj in this.unlockedVersion) obj.SetActive(false);
			} else {
				foreach(GameObject obj in this.lockedVersion) obj.SetActive(false);
				foreach(GameObject obj in this.unlockedVersion) obj.SetActive(true);
			}
		}
	}
}
