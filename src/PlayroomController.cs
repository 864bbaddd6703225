using UnityEngine;

public class PlayroomController : MonoBehaviour {

	public GameObject hiddenWall;
	public GameObject externalDoor;
	public GameObject externalDoorFrame;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With no unlock manager present the room counts as unlocked.
		bool unlocked = TypedSingleton<UnlockManager>.Instance ? TypedSingleton<UnlockManager>.Instance.IsUnlocked(UnlockManager.Unlockable.ColourMixin) : true;

		if (!TypedSingleton<ColouringManager>.Instance)
		{
			// showing this room outside the menu, so don't lock it
			unlocked = true;
		}

		// This runs every frame, so the wall and door follow an unlock as soon as it happens; the
		// wall and the door are always in opposite states.
		hiddenWall.active = !unlocked;
		externalDoor.active = unlocked;
		externalDoorFrame.active = unlocked;
	}
}
