/*
 * Checks the cat game's unlock order and the rooms that depend on it. Unlocks builds an
 * UnlockManager while its object is inactive, gives it the Progression order and only then
 * activates it, and Open unlocks the first n entries of that order. Unlock state is kept in
 * PlayerPrefs, so a second manager sees what an earlier one unlocked. The room, door, bed,
 * accessory and lab tests place box colliders in front of the main camera, tap them through
 * SceneHelp.Tap, and then read back what the components changed.
 */
using System.IO;
using UnityEngine;
using Xunit;
using Id = ColouringManager.PictureId;
using Room = DorteroSceneManager.SceneId;
using static SceneHelp;

// The cat's rooms.
public class CatRoomsTests : WorldTest
{
	/// <summary>
	/// Unlock calls take the enum's int value, so this order and those values must agree.
	/// </summary>
	static readonly Id[] Progression = { Id.Cat, Id.Playroom, Id.Ball, Id.CatBed, Id.Door, Id.Headphones, Id.Sunglasses, Id.Rocket };

	/// <summary>
	/// The object stays inactive while the progression is assigned, so the manager starts with it
	/// set; Cat is then already unlocked and saved as Unlock_Cat = 1.
	/// </summary>
	static UnlockManager Unlocks()
	{
		GameObject go = Make("UnlockManager");
		go.SetActive(false);
		UnlockManager unlocks = go.AddComponent<UnlockManager>();
		unlocks.unlockProgression = Progression;
		go.SetActive(true);
		return unlocks;
	}

	// Opens the first n of the progression: 6 reach the dressing room.
	static void Open(UnlockManager unlocks, int n) { for (int i = 0; i < n; i++) unlocks.Unlock((int)Progression[i]); }

	// Start unlocks all; ResetAll locks all but the first.
	static UnlockManager StartedAndReset()
	{
		UnlockManager unlocks = Unlocks();
		EngineHost.Frame();
		// DontRequireReceiver keeps SendMessage from raising an error when no component on the
		// object handles ResetAll.
		unlocks.gameObject.SendMessage("ResetAll", SendMessageOptions.DontRequireReceiver);
		return unlocks;
	}

	[Fact]
	public void ProgressionUnlocksInOrderAndPersists()
	{
		UnlockManager unlocks = Unlocks();
		Assert.True(unlocks.IsUnlocked((int)Id.Cat) && !unlocks.IsUnlocked((int)Id.Playroom));
		Assert.Equal(1, PlayerPrefs.GetInt("Unlock_Cat"));

		// Unlocking after Cat succeeds only the first time, while Playroom is still locked; a
		// repeat returns false, and so does Rocket, the last entry, which has nothing after it.
		Assert.True(unlocks.UnlockNextItemAfterThisOne(Id.Cat));
		Assert.False(unlocks.UnlockNextItemAfterThisOne(Id.Cat) || unlocks.UnlockNextItemAfterThisOne(Id.Rocket));
		// A fresh manager reads PlayerPrefs, so this checks that the unlock was saved.
		Assert.True(Unlocks().IsUnlocked((int)Id.Playroom));

		Open(unlocks, 6);
		Assert.Equal(Room.DressingRoom, unlocks.GetLastOpenRoomInProgression());
		Assert.Equal(Room.Garden, unlocks.GetRoomFromPictureId(206));

		// With the picture folder present, one frame leaves Rocket unlocked and GameComplete as
		// the last open unlock; ResetAll then deletes the folder and resets the saved keys to 0.
		Directory.CreateDirectory(ColouringManager.GetPictureFolderPath());
		EngineHost.Frame();
		Assert.True(unlocks.IsUnlocked((int)Id.Rocket));
		Assert.Equal((int)Id.GameComplete, unlocks.GetLastOpenUnlockInProgression());
		unlocks.gameObject.SendMessage("ResetAll", SendMessageOptions.DontRequireReceiver);
		Assert.False(Directory.Exists(ColouringManager.GetPictureFolderPath()));
		Assert.Equal(0, PlayerPrefs.GetInt("Unlock_Ball"));
		Assert.True(unlocks.IsUnlocked((int)Id.Cat) && !unlocks.IsUnlocked((int)Id.Ball));
	}

	[Fact]
	public void RoomButtonsOpenUpToTheLastOpenRoom()
	{
		MainCamera().AddComponent<UICamera>();
		DorteroSceneManager scenes = Make("Scenes").AddComponent<DorteroSceneManager>();
		UnlockManager unlocks = StartedAndReset();
		SelectSceneButton[] buttons = new SelectSceneButton[3];
		for (int i = 0; i < 3; i++)
		{
			// Buttons at x -2, 0 and 2, each with a lock texture child whose enabled flag shows
			// its state.
			GameObject go = Box("Room" + i, 2f * i - 2f);
			Make("Lock", go.transform).AddComponent<UITexture>();
			buttons[i] = go.AddComponent<SelectSceneButton>();
			buttons[i].sceneId = (Room)i;
		}
		// After six unlocks, button 1 is open and button 2 is locked. Tapping the locked one
		// selects Playroom; tapping the open one selects DressingRoom, the last open room.
		Open(unlocks, 6);
		EngineHost.Frame();

		Assert.True(!buttons[1].GetComponentInChildren<UITexture>().enabled && buttons[2].GetComponentInChildren<UITexture>().enabled);
		Tap(buttons[2].gameObject);
		Assert.Equal(Room.Playroom, scenes.currentlySelectedScene);
		Tap(buttons[1].gameObject);
		Assert.Equal(Room.DressingRoom, scenes.currentlySelectedScene);
	}

	[Fact]
	public void PlayroomDoorFollowsColourMixinAndUIFollowsTheLevel()
	{
		PlayroomController room = Make("Playroom").AddComponent<PlayroomController>();
		room.hiddenWall = Make("Wall");
		room.externalDoor = Make("Door");
		room.externalDoorFrame = Make("Frame");
		EngineHost.Frame();
		// Before any ColouringManager or unlock state exists, the door and its frame show and the
		// wall stays hidden; after a reset the wall replaces them until Door is unlocked.
		Assert.True(On(room.externalDoor) && On(room.externalDoorFrame) && !On(room.hiddenWall));

		Make("ColouringManager").AddComponent<ColouringManager>();
		UnlockManager unlocks = StartedAndReset();
		EngineHost.Frame();
		Assert.True(On(room.hiddenWall) && !On(room.externalDoor) && !On(room.externalDoorFrame));

		unlocks.Unlock((int)Id.Door);
		EngineHost.Frame();
		Assert.True(On(room.externalDoor) && !On(room.hiddenWall));

		// After loading the lab level, the UI switch shows only LabUI.
		Application.LoadLevel("PMCat_Lab");
		PMCat_IngameUISwitch ui = Make("UI").AddComponent<PMCat_IngameUISwitch>();
		ui.PlayroomUI = Make("P"); ui.LabUI = Make("L"); ui.DressingroomUI = Make("D");
		EngineHost.Frame();
		Assert.True(On(ui.LabUI) && !On(ui.PlayroomUI) && !On(ui.DressingroomUI));
	}

	/// <summary>
	/// The Animator is added first, so the controller's object already has one.
	/// </summary>
	static PMCat_CatController Cat() { return Make("Cat").AddComponent<Animator>().gameObject.AddComponent<PMCat_CatController>(); }

	[Fact]
	public void TapsOpenTheDoorAndPutTheCatToBed()
	{
		MainCamera().AddComponent<FingerGestures>();
		PMCat_CatController cat = Cat();
		GameObject door = Box("Door", -3f);
		door.AddComponent<Animator>();
		door.AddComponent<PMCatDoor>();
		GameObject bed = Box("Bed", 3f);
		bed.AddComponent<PMCat_Catbed>();
		Animator anim = cat.GetComponent<Animator>();

		Tap(door);
		Assert.True(door.GetComponent<Animator>().IsTriggerSet("ActivateDoor"));
		Tap(bed);
		// The first tap on the bed puts the cat to sleep at the bed's position; a second tap wakes
		// it.
		Assert.True(anim.GetBool("isSleeping") && cat.transform.position == bed.transform.position);
		Tap(bed);
		Assert.False(anim.GetBool("isSleeping"));

		// A tap behind another collider does nothing.
		Box("Blocker", 1.5f, 5f);
		Tap(bed);
		Assert.False(anim.GetBool("isSleeping"));
	}

	[Fact]
	public void AccessoryButtonSwitchesTheCatsAccessory()
	{
		MainCamera().AddComponent<UICamera>();
		PMCat_CatController cat = Cat();
		GameObject goggles = Make("Goggles", cat.transform), tophat = Make("Tophat", cat.transform);
		goggles.AddComponent<PMCatAccessory>().accessory = ePMCAccessories.ePMCA_Goggles;
		tophat.AddComponent<PMCatAccessory>().accessory = ePMCAccessories.ePMCA_Tophat;
		GameObject hat = Box("Tophat", -2f), none = Box("None", 2f);
		hat.AddComponent<SwitchCatAccessory>().accessory = ePMCAccessories.ePMCA_Tophat;
		none.AddComponent<SwitchCatAccessory>().accessory = ePMCAccessories.ePMCA_None;

		// Choosing an accessory shows only the matching child; ePMCA_None hides them all.
		Tap(hat);
		Assert.True(On(tophat) && !On(goggles));
		Tap(none);
		Assert.False(On(goggles) || On(tophat));
	}

	[Fact]
	public void TubeButtonPlaysItsFlowAndButtonsWaitForIt()
	{
		MainCamera().AddComponent<UICamera>();
		GameObject go = Make("Lab");
		// Inactive until both arrays are filled, so LabControl starts with its buttons and flows
		// set.
		go.SetActive(false);
		LabControl lab = go.AddComponent<LabControl>();
		lab.tubeButtons = new PlayTubeAnim[2];
		lab.tubeFlows = new Animator[2];
		for (int i = 0; i < 2; i++)
		{
			lab.tubeButtons[i] = Box("Tube" + i, 2f * i - 1f).AddComponent<UIButton>().gameObject.AddComponent<PlayTubeAnim>();
			lab.tubeButtons[i].tubeIndex = i;
			lab.tubeFlows[i] = Make("Flow" + i).AddComponent<Animator>();
		}
		go.SetActive(true);

		UIButton first = lab.tubeButtons[0].GetComponent<UIButton>();
		// While tube 1 flows, a tap on tube 0 starts nothing and its button is disabled; it is
		// enabled again a tenth of a second after flowDuration.
		Tap(lab.tubeButtons[1].gameObject);
		Assert.True(lab.tubeFlows[1].GetCurrentAnimatorStateInfo(0).IsName(lab.flowState) && lab.tubeFlowActive);
		Tap(first.gameObject);
		Assert.False(lab.tubeFlows[0].GetCurrentAnimatorStateInfo(0).IsName(lab.flowState) || first.isEnabled);
		EngineHost.RunSeconds(lab.flowDuration + 0.1f);
		Assert.True(!lab.tubeFlowActive && first.isEnabled);
	}
}
