/*
 * Runs the animal activity scene from start to photo using EngineHost's simulated mouse, frame
 * stepping and timed runs. Build assembles a small scene, then activates the ActivityManager last
 * so that its startup sees every reference. The play-through helpers share the am, ui, grid and
 * stones fields, and each one asserts the state the previous one left, so they must run in order:
 * Intro, Feed, River or Ocean, MudAndBath, then HatAndPhoto. The remaining facts each build a
 * fresh scene and check taps, the tutorial hint and leaving.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static UnityEngine.EngineHost;

public class ActivityTests : WorldTest
{
	/// <summary>
	/// Picture id used by the colouring data, the finger-painting object and the leaving test; it
	/// is cast to ColouringManager.PictureId where that type is needed, so all of them name one
	/// picture.
	/// </summary>
	const int Pic = 1000;
	ActivityManager am;
	Camera ui;
	GameObject grid, stones;

	/// <summary>
	/// Sets the position after Make has parented the object, so x, y and z are world coordinates
	/// even under a scaled parent.
	/// </summary>
	static GameObject At(string name, float x, float y, float z, int layer = 0, Transform parent = null)
	{
		var go = Make(name, parent);
		go.transform.position = new Vector3(x, y, z);
		go.layer = layer;
		return go;
	}

	/// <summary>
	/// Returns the object it was given, so creation calls can be wrapped and left inactive until
	/// activated.
	/// </summary>
	static GameObject Off(GameObject go) { go.SetActive(false); return go; }

	static T With<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	/// <summary>
	/// A trigger box on the ground plane at x, z; the riverside, mud, clean zone and stone locators
	/// are all built this way.
	/// </summary>
	static GameObject Zone(float x, float z) { GameObject go = At("Zone", x, 0f, z); With<BoxCollider>(go).isTrigger = true; return go; }

	static Material Mat() { return new Material(Shader.Find("Toon")); }

	/// <summary>
	/// The ocean flag picks the prefab's scenery, the music track and the isJungle and isOcean
	/// flags together, so a scene never mixes the two.
	/// </summary>
	void Build(bool ocean)
	{
		ContainerSceneSelect.isInContainer = false;
		// The prefab holder stays inactive, so the templates never act in the scene; the manager
		// spawns copies of them, which is why Intro expects names ending in "(Clone)".
		Transform prefabs = Off(Make("Prefabs")).transform;
		GameObject animal = Make("Animal", prefabs), body = Make("Body", animal.transform);
		With<BoxCollider>(animal).center = Vector3.up * 0.5f;
		With<CharacterProperties>(animal).scenery = ocean ? CharacterProperties.Scenery.Ocean : CharacterProperties.Scenery.Jungle;
		With<Animator>(body);
		With<MeshRenderer>(body).sharedMaterial = Mat();
		At("HatPos", 0f, 1f, 0f, 0, body.transform);
		var main = With<Camera>(At("Main", 0f, 2f, -6f));
		main.tag = "MainCamera";
		main.fieldOfView = 52f;
		ui = With<UICamera>(At("UI", 100f, 0f, -10f)).GetComponent<Camera>();
		ui.orthographic = true;
		// The orthographic UI camera renders only layer 11, the layer that At gives the food
		// panel, its grid and the stones.
		ui.cullingMask = 1 << 11;
		With<EasyTouch>(Make("Input"));
		With<MusicManager>(Make("Music")).tracks = new[] { new AudioClip("H"), new AudioClip("J"), new AudioClip("O") };
		var iap = With<IAPManager>(Make("IAP"));
		// Freemium mode is what makes food items past the second lose their colour unless bought,
		// which Feed(false) checks.
		iap.isFreemium = true;
		iap.fullAlpha = new Texture2D(1, 1);
		var colouring = Make("Colouring");
		var data = With<ColouringInfoData>(Make("Pic", colouring.transform));
		data.data.pictureId = (ColouringManager.PictureId)Pic;
		data.data.revealObjectPrefab = animal;
		With<ColouringManager>(colouring);
		With<FingerPainting>(Off(Make("Painting", Make("UI Root (2D)").transform))).pictureId = Pic;
		var hint = Make("Hint");
		With<UISprite>(hint).enabled = false;
		With<TutorialPathPlayer>(hint).uiCam = ui.GetComponent<UICamera>();

		// The panel sits at x 100, away from the world, and at scale 0.1, so the grid's 15-unit
		// cells come out 1.5 world units apart in front of the UI camera.
		GameObject food = Off(At("FoodPanel", 100f, -3f, 0f, 11));
		food.transform.localScale = Vector3.one * 0.1f;
		With<UIGrid>(grid = At("Grid", 100f, -3f, 0f, 11, food.transform)).cellWidth = 15f;
		With<UIScrollView>(food);
		var setup = With<FoodPanelSetup>(food);
		With<UIDragScrollView>(setup.spacer = Make("Spacer", prefabs));
		setup.foodObjects = new GameObject[3];
		// Each food prefab gets its own material carrying a colour texture, so Feed can tell
		// coloured items from locked ones on the spawned copies.
		for (int i = 0; i < 3; i++)
			(With<MeshRenderer>(setup.foodObjects[i] = Make("Food", prefabs)).sharedMaterial = Mat()).SetTexture("_ColouringTex", new Texture2D(2, 2));
		// The three stones sit at x 98, 100 and 102 under an inactive panel; River expects the
		// panel to be open once the droppings are cleared.
		stones = Off(At("Stones", 100f, 2f, 0f, 11));
		for (int i = 0; i < 3; i++)
			With<SteppingStoneObject>(With<BoxCollider>(At("Stone", 98f + 2f * i, 2f, 0f, 11, stones.transform)).gameObject);

		am = With<ActivityManager>(Off(Make("Activity")));
		am.isJungle = !ocean;
		am.isOcean = ocean;
		am.track = ocean ? MusicManager.MusicTrack.Ocean : MusicManager.MusicTrack.Jungle;
		am.mainCamera = main;
		am.FoodPanel = food;
		am.stonePanel = stones;
		am.HatPanel = Off(Make("Hats"));
		am.photo = Off(Make("Photo"));
		am.photoPanel = Off(Make("PhotoPanel"));
		am.sceneryParents = new[] { Off(Make("Jungle")), Off(Make("Ocean")) };
		With<ParticleSystem>(am.spongeObject = Make("Sponge"));
		am.scatPrefab = Make("Scat", prefabs);
		With<StarsHit>(am.starsPrefab = Make("Stars", prefabs));
		With<ParticleMod>(am.foodDebrisPrefab = Make("Debris", prefabs));
		With<ParticleSystem>(am.foodDebrisPrefab);
		am.riverAudio = With<AudioSource>(am.riverside = Zone(4f, 3f));
		With<ParticleSystem>(Make("Splash", (am.mudPuddle = Zone(4f, 8f)).transform));
		am.cleanZone = Zone(0f, 8f);
		// One locator per stone, in the same child order; River expects stone i to end exactly on
		// locator i.
		am.steppingStoneLocators = new[] { Zone(2f, 4f), Zone(2f, 5f), Zone(2f, 6f) };
		am.cameraSnap = new AudioClip("Snap");
		am.gameObject.SetActive(true);
		// One frame lets the manager start and spawn the mother and the baby; the Eat state is
		// then set to 1 second followed by Idle, which Feed's waits depend on.
		Frame();
		am.character.GetComponentInChildren<Animator>().SetStateLength("Eat", 1f, "Idle");
	}

	/// <summary>
	/// Presses at from and moves in six steps of a fifth of by each, one frame per step, then
	/// releases. For by = (0, 120) the points are 0, 24, 48, 72, 96 and 120 pixels up; with by zero
	/// it acts as a tap held for six frames.
	/// </summary>
	internal static void Drag(Vector2 from, Vector2 by)
	{
		MouseDown(from);
		for (int i = 0; i <= 5; i++)
		{
			MouseMove(from + by * (i / 5f));
			Frame();
		}
		MouseUp();
		Frame();
	}

	/// <summary>
	/// Converts through the UI camera, because the food and stones are only seen by it; up is in
	/// screen pixels.
	/// </summary>
	void DragOnUI(Transform t, float up) { Drag(ui.WorldToScreenPoint(t.position), new Vector2(0f, up)); }

	/// <summary>
	/// Reads layer 0 of the Animator found under the spawned character.
	/// </summary>
	bool Is(string state) { return am.character.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

	/// <summary>
	/// Passes when the distance between expected and actual is at most d.
	/// </summary>
	static void Near(Vector3 e, Vector3 a, float d) { Assert.InRange((e - a).magnitude, 0f, d); }

	// Each step of a play-through is a helper named for its part, so a failure points at it.
	void Intro()
	{
		// The index follows Build's order for sceneryParents: 0 is Jungle, 1 is Ocean.
		int k = am.isOcean ? 1 : 0;
		Assert.True(am.character.name == "Animal(Clone)" && am.baby.name == "Animal(Clone)");
		Assert.Equal(Vector3.one * 0.5f, am.baby.transform.localScale);
		Assert.True(am.sceneryParents[k].activeSelf && !am.sceneryParents[1 - k].activeSelf);
		Assert.True(MusicManager.Instance.IsTrackPlaying(am.track));
		Assert.False(am.FoodPanel.activeSelf);
		// Just over a second after start, the field of view has gone from the 52 set in Build to
		// 60 and the food panel is open.
		RunSeconds(1.1f);
		Assert.True(am.mainCamera.fieldOfView == 60f && am.FoodPanel.activeSelf);
	}

	// In the free build items after the second lose colour unless bought.
	void Feed(bool bought)
	{
		// Grid child i is the i-th spawned item; when not bought, items 0 and 1 keep their texture
		// and item 2 does not.
		for (int i = 0; i < 3; i++)
			Assert.Equal(bought || i < 2, grid.transform.GetChild(i).GetComponentInChildren<Renderer>().material.GetTexture("_ColouringTex") != null);
		var food = grid.transform.GetChild(0).GetChild(0);
		// Raised far enough to follow the finger, then let go below the point where it is eaten.
		Vector2 at = ui.WorldToScreenPoint(food.position);
		MouseDown(at);
		// The finger rises to 120 pixels and drops back to 40 before release, so the item follows
		// it but is let go short of the eating point, then snaps back to zero.
		foreach (float up in new[] { 0f, 30f, 60f, 90f, 120f, 80f, 40f })
		{
			MouseMove(at + new Vector2(0f, up));
			Frame();
		}
		Assert.NotEqual(Vector3.zero, food.localPosition);
		MouseUp();
		Frame();
		Assert.Equal(Vector3.zero, food.localPosition);
		DragOnUI(food, 120f);
		// After 3 s the animal is eating; 4.5 s later the eaten item has been destroyed. The
		// transform count that follows includes the manager's own transform.
		RunSeconds(3f);
		Assert.True(Is("Eat"));
		RunSeconds(4.5f);
		Assert.True(food == null);
		Assert.Equal(4, am.GetComponentsInChildren<Transform>().Length);
	}

	/// <summary>
	/// River and Ocean both start here: three droppings reported to the manager, then 6 s for them
	/// to be handled.
	/// </summary>
	void DroppingsCleared()
	{
		for (int i = 0; i < 3; i++)
			am.ScatDropped();
		RunSeconds(6f);
	}

	// The baby crosses on the stones and its arrival sends the mother on to the mud.
	void River()
	{
		DroppingsCleared();
		Assert.True(stones.activeSelf && am.riverAudio.volume > 0.5f);
		// Each stone is dragged 60 pixels up from its own screen position; a second later each
		// should be snapped onto its locator.
		for (int i = 0; i < 3; i++)
			DragOnUI(stones.transform.GetChild(i), 60f);
		RunSeconds(1f);
		for (int i = 0; i < 3; i++)
			Assert.Equal(am.steppingStoneLocators[i].transform.position, stones.transform.GetChild(i).position);
		RunSeconds(5f);
		// The baby only has to reach within about a unit of the riverside, while the mother must
		// stand on the mud puddle.
		Near(am.riverside.transform.position, am.baby.transform.position, 1.01f);
		Near(am.mudPuddle.transform.position, am.character.transform.position, 0.01f);
	}

	// Jungle: rubbing washes the baby clean and the hat panel opens.
	void MudAndBath()
	{
		// The baby's material begins fully dirty (_dirtAmount 1); rubbing must bring it to 0.
		var babyMat = am.FindCharacterRenderer(am.baby).GetComponent<Renderer>().material;
		Assert.Equal(1f, babyMat.GetFloat("_dirtAmount"));
		RunSeconds(4f);
		// Rubs diagonally from (300, 300) in 3-pixel steps, one frame each, for at most 89 moves,
		// and stops as soon as the hat panel opens.
		MouseDown(new Vector2(300f, 300f));
		for (int i = 1; i < 90 && !am.HatPanel.activeSelf; i++)
		{
			MouseMove(new Vector2(300f + 3f * i, 300f - 3f * i));
			Frame();
		}
		Assert.True(am.HatPanel.activeSelf);
		Assert.Equal(0f, babyMat.GetFloat("_dirtAmount"));
	}

	// Ocean: stopped at the mud, it heads for the clean zone once the algae is cleared.
	void Ocean()
	{
		DroppingsCleared();
		// In the ocean the mother stops near the mud and idles until AlgaeClear is called.
		Near(am.mudPuddle.transform.position, am.character.transform.position, 1.5f);
		Assert.True(Is("Idle"));
		// Taken as the start of the walk; after 1 s the character should be an eighth of the way
		// towards the clean zone, which holds only for a straight walk at constant speed.
		Vector3 at = am.character.transform.position;
		am.AlgaeClear();
		RunSeconds(1f);
		Near(at + (am.cleanZone.transform.position - at) / 8f, am.character.transform.position, 0.02f); // 1 s of an 8 s walk
		// Starting the obstacle and removing it three times does not open the hat panel at once;
		// it opens only after the rest of the walk.
		am.OceanObstacleStart();
		for (int i = 0; i < 3; i++)
			am.OceanObstacleRemoved();
		Assert.False(am.HatPanel.activeSelf);
		RunSeconds(8f);
		Assert.True(am.HatPanel.activeSelf);
	}

	void HatAndPhoto()
	{
		// Placing the hat plays Show and opens the photo panel; TakePhoto swaps the panel for the
		// photo and plays cameraSnap through the "NGUI Sound" object.
		am.HatPlaced();
		Assert.True(Is("Show") && am.photoPanel.activeSelf);
		am.TakePhoto();
		Assert.True(am.photo.activeSelf && !am.photoPanel.activeSelf);
		Assert.Same(am.cameraSnap, GameObject.Find("NGUI Sound").GetComponent<AudioSource>().clip);
	}

	[Fact]
	public void JunglePlayThroughReachesPhoto()
	{
		// Marked bought before Build, so Feed(true) expects every food item to keep its colour.
		PurchasingHost.MarkBought("HatFoodPackFree");
		Build(false);
		Intro();
		Feed(true);
		River();
		MudAndBath();
		HatAndPhoto();
	}

	[Fact]
	public void OceanPlayThroughReachesPhoto()
	{
		Build(true);
		Intro();
		Feed(false);
		Ocean();
		HatAndPhoto();
	}

	// A second tap during Hit adds no stars; the food prompt runs once (0.4 units a second).
	[Fact]
	public void TapShowsStarsAndTutorialPlaysOnceUntilProgress()
	{
		Build(false);
		RunSeconds(1.1f);
		// Two zero-length drags on a point half a unit above the animal, at its collider centre,
		// count as two taps; only one StarsHit instance may appear under the hat position.
		for (int i = 0; i < 2; i++)
			Drag(am.mainCamera.WorldToScreenPoint(am.character.transform.position + Vector3.up * 0.5f), Vector2.zero);
		Assert.True(Is("Hit"));
		Assert.Single(am.GetHatPos().GetComponentsInChildren<StarsHit>());

		var hint = TutorialPathPlayer.Instance.GetComponent<UISprite>();
		// The hint is still hidden at 5.6 s after start. Between 7.3 s and 7.8 s it is shown and
		// has moved 0.2 units left, which over 0.5 s is the 0.4 units a second stated above.
		RunSeconds(4.5f);
		Assert.False(hint.enabled);
		RunSeconds(1.7f);
		float x = hint.transform.position.x;
		RunSeconds(0.5f);
		Assert.True(hint.enabled);
		Assert.Equal(-0.2, hint.transform.position.x - x, 2);
		// Dragging a food item counts as progress, so the hint stays hidden after it.
		DragOnUI(grid.transform.GetChild(0).GetChild(0), 120f);
		RunSeconds(1.1f);
		Assert.False(hint.enabled);
	}

	[Fact]
	public void LeavingRemovesAnimalsPlaysHomeAndClearsColouring()
	{
		Build(false);
		var colours = TypedSingleton<ColouringManager>.Instance;
		colours.SetColouredPicture(Pic, new Texture2D(4, 4));
		GameObject mother = am.character, baby = am.baby;
		// Deactivating the manager destroys both animals and switches the music to the Home track;
		// destroying it then clears the coloured picture stored for Pic.
		am.gameObject.SetActive(false);
		Frame();
		Assert.True(mother == null && baby == null);
		Assert.True(MusicManager.Instance.IsTrackPlaying(MusicManager.MusicTrack.Home));
		Object.Destroy(am.gameObject);
		Frame();
		Assert.Null(colours.GetColouredPicture(Pic));
	}
}
