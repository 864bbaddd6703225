using System.IO;
using UnityEngine;
using Xunit;
using Id = ColouringManager.PictureId;
using Room = DorteroSceneManager.SceneId;

// The cat's rooms: progression, room buttons, playroom, door and bed, accessories and the lab (issue 8).
public class CatRoomsTests : WorldTest
{
	static readonly Id[] Progression = { Id.Cat, Id.Playroom, Id.Ball, Id.CatBed, Id.Door, Id.Headphones, Id.Sunglasses, Id.Rocket, Id.Globe, Id.pmHorse_BasicHorse };

	static UnlockManager Unlocks()
	{
		GameObject go = Make("UnlockManager");
		go.SetActive(false);
		UnlockManager unlocks = go.AddComponent<UnlockManager>();
		unlocks.unlockProgression = Progression;
		go.SetActive(true);
		return unlocks;
	}

	// Start unlocks everything; ResetAll (sent as a settings button would) locks all but the first again.
	static UnlockManager StartedAndReset()
	{
		UnlockManager unlocks = Unlocks();
		EngineHost.Frame();
		unlocks.SendMessage("ResetAll", SendMessageOptions.DontRequireReceiver);
		return unlocks;
	}

	static Camera MainCamera() { GameObject go = Make("Camera"); go.tag = "MainCamera"; return go.AddComponent<Camera>(); }

	static GameObject Box(string name, float x, float z = 10f)
	{
		GameObject go = Make(name);
		go.transform.position = new Vector3(x, 0f, z);
		go.AddComponent<BoxCollider>();
		return go;
	}

	static void Tap(GameObject target) { Tap(Camera.main.WorldToScreenPoint(target.transform.position)); }

	static void Tap(Vector2 position)
	{
		EngineHost.MouseDown(position);
		EngineHost.Frame();
		EngineHost.MouseUp();
		EngineHost.Frame();
	}

	[Fact]
	public void ProgressionUnlocksInOrderAndPersists()
	{
		UnlockManager unlocks = Unlocks();
		Assert.True(unlocks.IsUnlocked((int)Id.Cat) && !unlocks.IsUnlocked((int)Id.Playroom));
		Assert.Equal(1, PlayerPrefs.GetInt("Unlock_Cat"));
		Assert.Equal((int)Id.Cat, unlocks.GetLastOpenUnlockInProgression());

		Assert.True(unlocks.UnlockNextItemAfterThisOne(Id.Cat));
		Assert.False(unlocks.UnlockNextItemAfterThisOne(Id.Cat));
		Assert.False(unlocks.UnlockNextItemAfterThisOne(Id.pmHorse_BasicHorse));
		Assert.True(Unlocks().IsUnlocked((int)Id.Playroom));

		foreach (Id id in new[] { Id.Ball, Id.CatBed, Id.Door, Id.Headphones }) unlocks.Unlock((int)id);
		Assert.Equal(Room.DressingRoom, unlocks.GetLastOpenRoomInProgression());
		Assert.Equal(Room.Lab, unlocks.GetRoomFromPictureId(205));
		Assert.Equal(Room.Garden, unlocks.GetRoomFromPictureId(206));

		Directory.CreateDirectory(ColouringManager.GetPictureFolderPath());
		File.WriteAllText(ColouringManager.GetPictureFileName((int)Id.Ball), "png");
		EngineHost.Frame();
		Assert.True(unlocks.IsUnlocked((int)Id.Rocket));
		Assert.Equal((int)Id.GameComplete, unlocks.GetLastOpenUnlockInProgression());
		unlocks.SendMessage("ResetAll", SendMessageOptions.DontRequireReceiver);
		Assert.False(Directory.Exists(ColouringManager.GetPictureFolderPath()));
		Assert.Equal(0, PlayerPrefs.GetInt("Unlock_Ball"));
		Assert.True(unlocks.IsUnlocked((int)Id.Cat) && !unlocks.IsUnlocked((int)Id.Ball));
	}

	[Fact]
	public void RoomButtonsOpenUpToTheLastOpenRoom()
	{
		MainCamera().gameObject.AddComponent<UICamera>();
		DorteroSceneManager scenes = Make("Scenes").AddComponent<DorteroSceneManager>();
		UnlockManager unlocks = StartedAndReset();
		SelectSceneButton[] buttons = new SelectSceneButton[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = Box("Room" + i, 2f * i - 2f);
			Make("Icon", Make("Lock", go.transform).transform).AddComponent<UITexture>();
			buttons[i] = go.AddComponent<SelectSceneButton>();
			buttons[i].sceneId = (Room)i;
		}
		foreach (Id id in new[] { Id.Playroom, Id.Ball, Id.CatBed, Id.Door, Id.Headphones }) unlocks.Unlock((int)id);
		EngineHost.Frame();

		Assert.True(!buttons[1].GetComponentInChildren<UITexture>().enabled && buttons[2].GetComponentInChildren<UITexture>().enabled);
		Tap(buttons[2].gameObject);
		Assert.Equal(Room.Playroom, scenes.currentlySelectedScene);
		Tap(buttons[1].gameObject);
		Assert.Equal(Room.DressingRoom, scenes.currentlySelectedScene);
	}

	[Fact]
	public void PlayroomDoorFollowsColourMixin()
	{
		PlayroomController room = Make("Playroom").AddComponent<PlayroomController>();
		room.hiddenWall = Make("Wall");
		room.externalDoor = Make("Door");
		room.externalDoorFrame = Make("Frame");
		EngineHost.Frame();
		Assert.True(room.externalDoor.activeSelf && room.externalDoorFrame.activeSelf && !room.hiddenWall.activeSelf);

		Make("ColouringManager").AddComponent<ColouringManager>();
		UnlockManager unlocks = StartedAndReset();
		EngineHost.Frame();
		Assert.True(room.hiddenWall.activeSelf && !room.externalDoor.activeSelf && !room.externalDoorFrame.activeSelf);

		unlocks.Unlock((int)Id.Door);
		EngineHost.Frame();
		Assert.True(room.externalDoor.activeSelf && !room.hiddenWall.activeSelf);
	}

	[Theory]
	[InlineData("PMCat_Playroom", 0)]
	[InlineData("PMCat_Lab", 1)]
	[InlineData("PMCat_DressingRoom", 2)]
	public void IngameUIFollowsTheLoadedLevel(string level, int shown)
	{
		GameObject go = Make("UI");
		go.SetActive(false);
		PMCat_IngameUISwitch ui = go.AddComponent<PMCat_IngameUISwitch>();
		GameObject[] uis = { ui.PlayroomUI = Make("P"), ui.LabUI = Make("L"), ui.DressingroomUI = Make("D") };
		go.SetActive(true);
		Application.LoadLevel(level);
		EngineHost.Frame();
		for (int i = 0; i < 3; i++) Assert.Equal(i == shown, uis[i].activeSelf);
	}

	static PMCat_CatController Cat()
	{
		GameObject go = Make("Cat");
		go.transform.position = new Vector3(0f, -3f, 10f);
		go.AddComponent<Animator>();
		return go.AddComponent<PMCat_CatController>();
	}

	[Fact]
	public void TapsOpenTheDoorAndPutTheCatToBed()
	{
		MainCamera().gameObject.AddComponent<FingerGestures>();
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
		Assert.True(anim.GetBool("isSleeping") && cat.transform.position == bed.transform.position);
		Tap(bed);
		Assert.False(anim.GetBool("isSleeping"));
		Assert.Equal(new Vector3(0f, -3f, 10f), cat.transform.position);

		// A tap on nothing, or on the bed behind another collider, does nothing.
		Tap(new Vector2(10f, 10f));
		Box("Blocker", 1.5f, 5f);
		Tap(bed);
		Assert.False(anim.GetBool("isSleeping"));
	}

	[Fact]
	public void AccessoryButtonSwitchesTheCatsAccessory()
	{
		MainCamera().gameObject.AddComponent<UICamera>();
		PMCat_CatController cat = Cat();
		GameObject goggles = Make("Goggles", cat.transform), tophat = Make("Tophat", cat.transform);
		goggles.AddComponent<PMCatAccessory>().accessory = ePMCAccessories.ePMCA_Goggles;
		tophat.AddComponent<PMCatAccessory>().accessory = ePMCAccessories.ePMCA_Tophat;
		GameObject hat = Box("Tophat", -2f), none = Box("None", 2f);
		hat.AddComponent<SwitchCatAccessory>().accessory = ePMCAccessories.ePMCA_Tophat;
		none.AddComponent<SwitchCatAccessory>().accessory = ePMCAccessories.ePMCA_None;

		Tap(hat);
		Assert.True(tophat.activeSelf && !goggles.activeSelf);
		Tap(none);
		Assert.False(goggles.activeSelf || tophat.activeSelf);
	}

	[Fact]
	public void TubeButtonPlaysItsFlowAndButtonsWaitForIt()
	{
		MainCamera().gameObject.AddComponent<UICamera>();
		GameObject go = Make("Lab");
		go.SetActive(false);
		LabControl lab = go.AddComponent<LabControl>();
		lab.tubeButtons = new PlayTubeAnim[2];
		lab.tubeFlows = new Animator[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject button = Box("Tube" + i, 2f * i - 1f);
			button.AddComponent<UIButton>();
			lab.tubeButtons[i] = button.AddComponent<PlayTubeAnim>();
			lab.tubeButtons[i].tubeIndex = i;
			lab.tubeFlows[i] = Make("Flow" + i).AddComponent<Animator>();
		}
		go.SetActive(true);

		Tap(lab.tubeButtons[1].gameObject);
		Assert.True(lab.tubeFlows[1].GetCurrentAnimatorStateInfo(0).IsName(lab.flowState) && lab.tubeFlowActive);
		Tap(lab.tubeButtons[0].gameObject);
		Assert.False(lab.tubeFlows[0].GetCurrentAnimatorStateInfo(0).IsName(lab.flowState) || lab.tubeButtons[0].GetComponent<UIButton>().isEnabled);
		EngineHost.RunSeconds(lab.flowDuration + 0.1f);
		Assert.True(!lab.tubeFlowActive && lab.tubeButtons[0].GetComponent<UIButton>().isEnabled);
	}
}
