/*
 * Drives a town built in code through the calls the event system would make and checks what the
 * child can do: select and destroy buildings, roll points from panels, drag buildings and previews
 * onto the grid, switch creation categories within limits, watch desires, pan the camera, scroll
 * previews and hit demo locks. Town assembles the scene under an inactive root, activates it,
 * constructs the grid and runs a frame. Press, DragTo and Release move the host mouse and run a
 * frame around each TouchHandler callback. Assertions follow runs of frames or seconds that let
 * the camera, particles and AI settle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using H = UnityEngine.EngineHost;

// The town handled by the child: selecting, dragging, the creation panel, desires, camera and demo locks.
public class TownHandlingTests : WorldTest
{
	/// <summary>
	/// Set by Town: house and kid are prefabs, cam is the main camera, bar is the preview canvas,
	/// and store is the demo store, which exists only in demo scenes.
	/// </summary>
	GameObject prefabs, scene, house, kid, cam, bar, store;
	/// <summary>
	/// The preview list's content; its children are the previews of the current creation category,
	/// in their listed order.
	/// </summary>
	Transform slots;
	SelectionManager sel;
	CreationDataController creation;
	GridLocationConfig grid;

	static Material Mat() { return new Material((Shader)null); }
	/// <summary>
	/// Adds T on a new child named after the type, under the scene root unless another parent is
	/// given.
	/// </summary>
	T Add<T>(GameObject parent = null) where T : Component { return Make(typeof(T).Name, (parent ?? scene).transform).AddComponent<T>(); }
	static T[] All<T>() where T : Component { return Object.FindObjectsOfType<T>(); }

	GameObject Prefab(string name, params System.Type[] types)
	{
		GameObject p = Make(name, prefabs.transform);
		foreach (System.Type t in types) p.AddComponent(t);
		return p;
	}

	/// <summary>
	/// A draggable preview that spawns prefab; passing false for free makes it one of the previews
	/// the demo test finds locked.
	/// </summary>
	GameObject Preview(GameObject prefab, bool free = true)
	{
		var p = Prefab("Preview " + prefab.name, typeof(BoxCollider), typeof(DragTouchHandler)).AddComponent<PreviewObject>();
		p.prefabToSpawn = prefab; p.freeInDemo = free;
		return p.gameObject;
	}

	// The town scene: a 3x3 grid seen from above, the panels, the creation panel and the preview bar.
	void Town(bool demo = false)
	{
		// Layer 8 holds the cells; TouchManager gets the mask 1 << 8.
		H.NameLayer(8, "Grid");
		prefabs = Make("Prefabs"); prefabs.SetActive(false);
		GameObject cell = Prefab("Cell", typeof(BoxCollider), typeof(MeshRenderer), typeof(GridLocation));
		cell.layer = 8;
		cell.AddComponent<GridLocationHighlight>().highlightMaxTime = 0.5f;
		house = Prefab("House", typeof(BoxCollider), typeof(BuildingObject), typeof(GridObjectHighlight), typeof(CameraTransformParameters), typeof(DragTouchHandler));
		house.AddComponent<MeshRenderer>().material = Mat();
		kid = Prefab("Kid", typeof(Character), typeof(CharacterAI), typeof(DragTouchHandler));

		scene = Make("Town"); scene.SetActive(false);
		if (demo) Add<UnityIAPManager>();
		cam = Make("Main Camera", scene.transform);
		cam.tag = "MainCamera"; cam.AddComponent<Camera>(); cam.AddComponent<MainCameraController>();
		cam.transform.position = new Vector3(1, 10, 1); cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		grid = Add<GridLocationConfig>();
		// Only grass is free in the demo, so road is the ground button the demo test expects to be
		// locked.
		grid.availableTypes = new[] { "grass", "road" }.Select(id => new GridTypeData { freeInDemo = id == "grass",
			choices = new[] { new GridTypeDataChoice { id = id, material = Mat() } } }).ToArray();
		grid.defaultGridChoiceId = "grass";
		grid.highlightMaterial = Mat(); grid.invalidHighlightMaterial = Mat();
		GridManager gm = Add<GridManager>();
		gm.gridLocationPrefab = cell; gm.defaultWidth = gm.defaultHeight = 3;
		Add<PointManager>().rollChance = 100;
		// Only characters are limited, to one, which the creation test relies on.
		Add<CreationManager>().limits = new[] { new Limit { type = CreationManager.ObjectType.Character, max = 1 } };
		Add<GridOptionConfig>(); Add<SoundManager>(); Add<TownSoundConfig>(); Add<ParticleManager>();
		ParticleConfig particles = Add<ParticleConfig>();
		particles.pickedUpCharacterPrefab = Prefab("Pickup", typeof(ParticleSystem), typeof(TouchableParticleFollower));
		particles.locationHighlightPrefab = Prefab("Highlight", typeof(ParticleSystem), typeof(ParticleGridHighlight));
		particles.fireworksPrefab = Prefab("Fireworks");
		Add<TouchManager>().gridLayer = 1 << 8;
		Add<CharacterConfig>().indicators = new[] { new DesireIndicator { type = Desire.Type.Food, icon = new Sprite() } };
		// Residential holds the house and kid previews in that order, and Nature holds only the
		// ball; the tests read slots by these indexes.
		Add<CreationConfig>().creationOptions = new[] {
			new ObjectGroupData { type = CreationConfig.Type.Residential, unlockables = new[] { Preview(house), Preview(kid, false) } },
			new ObjectGroupData { type = CreationConfig.Type.Nature, unlockables = new[] { Preview(Prefab("Ball", typeof(Item))) } } };
		PreviewCanvas canvas = Add<PreviewCanvas>();
		// The scrollbar starts at 0.5 with valueMod 0.01, so a 10-pixel drag moves it to 0.5 + 10
		// * 0.01 = 0.6.
		canvas.scrollbar = Add<Scrollbar>(canvas.gameObject); canvas.scrollbar.value = 0.5f; canvas.valueMod = 0.01f;
		PreviewManager previews = Add<PreviewManager>();
		bar = previews.previewRoot = canvas.gameObject;
		slots = previews.previewParent = Make("Content", bar.transform).transform;
		// The previews sit at z = -5, away from the cells at 0 to 2, so a short drag within the
		// bar stays off the town.
		slots.position = new Vector3(0, 0, -5);

		sel = Add<SelectionManager>();
		// These public GameObject fields are filled by reflection with empty objects whose active
		// state the tests read.
		foreach (string n in new[] { "pointOverlay", "paintButton", "buildButton", "backoutButton", "mainMenuButton" })
			typeof(SelectionManager).GetField(n).SetValue(sel, Make(n, scene.transform));
		sel.buildingSelectionUI = Add<BuildingSelectionUIController>();
		sel.characterSelectionUI = Add<CharacterSelectionUIController>();
		foreach (int num in new[] { 0, 1 }) {
			DesireDisplay d = Add<DesireDisplay>(sel.characterSelectionUI.gameObject);
			d.num = num; d.icon = Add<Image>(d.gameObject); d.slider = Add<Image>(d.gameObject);
			d.slider.gameObject.AddComponent<RectTransform>();
		}
		// The selection panels start inactive; the tests expect them to open only when something
		// is selected.
		foreach (var ui in scene.GetComponentsInChildren<SelectionUIController>(true)) ui.gameObject.SetActive(false);
		sel.creationPanel = Make("CreationPanel", scene.transform);
		creation = sel.creationPanel.AddComponent<CreationDataController>();
		creation.displayedType = Add<Image>(sel.creationPanel);
		// Demo only: two ground buttons, the store with its age gate, and the DemoManager with its
		// lock prefab.
		if (demo) {
			var painting = Add<GroundPaintingUIController>().gameObject;
			foreach (int i in new[] { 0, 1 }) Make("Ground" + i, painting.transform).AddComponent<Button>().gameObject.AddComponent<GridTypeDataButton>();
			store = Make("Store", scene.transform);
			var shop = store.AddComponent<ContainerStoreMasterControl>();
			shop.store = Add<ContainerStore>(store); shop.ageGate = Make("AgeGate", store.transform);
			DemoManager dm = Add<DemoManager>();
			dm.containerStore = shop;
			dm.previewLockPrefab = dm.previewLockImagePrefab = Prefab("Lock", typeof(UnlockDemoButton));
		}
		scene.SetActive(true);
		// The grid is constructed explicitly with no level, then one frame runs.
		gm.ConstructGrid(null);
		H.Frame();
	}

	static GridLocation Cell(int x, int y) { return GridManager.instance.GetGridLocation(new Vector2(x, y)); }
	static Vector2 Screen(int x, int y) { return Camera.main.WorldToScreenPoint(Cell(x, y).transform.position); }
	/// <summary>
	/// An event carrying only a horizontal delta, used for scroll drags.
	/// </summary>
	static PointerEventData Ev(float dx = 0) { return new PointerEventData { delta = new Vector2(dx, 0) }; }
	static Material Shown(int x, int y) { return Cell(x, y).GetComponent<MeshRenderer>().sharedMaterial; }
	/// <summary>
	/// Drops the height so that positions are compared in the ground plane only.
	/// </summary>
	static Vector3 Flat(Component c) { return Vector3.Scale(c.transform.position, new Vector3(1, 0, 1)); }
	static void Near(Vector3 want, Vector3 got, float tolerance = 0.05f) { Assert.True(Vector3.Distance(want, got) < tolerance); }

	// The event system's calls for a drag that starts over cell (0,0) unless told otherwise.
	static TouchHandler Th(Component c) { return c.GetComponent<TouchHandler>(); }
	/// <summary>
	/// The mouse state changes and a frame runs before the drag callback; Release calls OnEndDrag
	/// before its frame.
	/// </summary>
	static void Press(Component c, int x = 0, int y = 0) { H.MouseDown(Screen(x, y)); H.Frame(); Th(c).OnBeginDrag(Ev()); }
	static void DragTo(Component c, int x, int y) { H.MouseMove(Screen(x, y)); H.Frame(); Th(c).OnDrag(Ev()); }
	static void Release(Component c) { H.MouseUp(); Th(c).OnEndDrag(Ev()); H.Frame(); }
	/// <summary>
	/// Drag always starts over (0,0), because Press defaults there.
	/// </summary>
	static void Drag(Component c, int x, int y) { Press(c); DragTo(c, x, y); Release(c); }

	/// <summary>
	/// Places a fresh house on one cell and fails the test if that cell is not free.
	/// </summary>
	BuildingObject Build(int x, int y)
	{
		var b = Object.Instantiate(house).GetComponent<BuildingObject>();
		Assert.True(GridManager.instance.AttemptPlaceGridObject(b, new[] { new Vector2(x, y) }));
		return b;
	}

	[Fact]
	public void ClickedBuildingIsSelectedFollowedByTheCameraAndDestroyedFromItsPanel()
	{
		Town();
		Vector3 home = cam.transform.position;
		BuildingObject b = Build(2, 2);
		// A click selects the building; 120 frames let the camera reach the building's offset view
		// and the panel settle over its screen point.
		Th(b).OnPointerClick(Ev());
		H.Frames(120);
		var panel = sel.buildingSelectionUI;
		Assert.Same(b.gameObject, panel.Selection);
		Assert.True(panel.gameObject.activeSelf && sel.backoutButton.activeSelf);
		// While a building is selected, the creation panel, the build and paint buttons and the
		// preview bar are hidden.
		Assert.False(sel.creationPanel.activeSelf || sel.buildButton.activeSelf || sel.paintButton.activeSelf || bar.activeSelf);
		Near(b.transform.position + b.GetComponent<CameraTransformParameters>().offset, cam.transform.position);
		Near(Camera.main.WorldToScreenPoint(b.transform.position), panel.transform.position, 1f);

		// After the destroy, 180 frames let the camera return to where it started and the creation
		// panel reappear.
		panel.DestroySelection();
		H.Frames(180);
		Assert.True(b == null && panel.Selection == null && !panel.gameObject.activeSelf && sel.creationPanel.activeSelf);
		Near(home, cam.transform.position);
	}

	[Fact]
	public void PanelsRollPointsOncePerCooldownAndPreviewsAreNotBuildings()
	{
		Town();
		PointManager points = PointManager.instance;
		var c = Object.Instantiate(kid);
		// rollChance is 100, so selecting the kid adds characterRollPoints at once.
		Th(c.transform).OnPointerClick(Ev());
		Assert.Same(c, sel.characterSelectionUI.Selection);
		Assert.Equal(points.characterRollPoints, points.points);
		sel.Backout();
		Assert.False(sel.characterSelectionUI.gameObject.activeSelf);

		BuildingObject b = Build(0, 0);
		sel.SelectObject(b.gameObject);
		// Two quick rotations turn the building to 180 degrees but roll points only once; after
		// 1.1 s a third rotation rolls again.
		sel.buildingSelectionUI.RotateSelection(90);
		sel.buildingSelectionUI.RotateSelection(90);
		Assert.Equal(180f, b.targetRotation);
		Assert.Equal(points.characterRollPoints + points.buildingRollPoints, points.points);
		H.RunSeconds(1.1f);
		sel.buildingSelectionUI.RotateSelection(90);
		Assert.Equal(points.characterRollPoints + 2 * points.buildingRollPoints, points.points);

		sel.Backout();
		// A preview slot passed to the building panel is not selected, and no panel opens.
		sel.buildingSelectionUI.Select(slots.GetChild(0).gameObject);
		Assert.True(sel.currentSelectionUI == null && !sel.buildingSelectionUI.gameObject.activeSelf);
	}

	[Fact]
	public void DraggedBuildingShowsItsFootprintAndLandsOnFreeCellsOrGoesBack()
	{
		Town();
		BuildingObject b = Build(0, 0), other = Build(2, 2);
		sel.SelectObject(other.gameObject);
		// Pressing b while another building is selected clears that selection, makes b the touched
		// object and spawns one particle follower.
		Press(b);
		Assert.True(sel.currentSelectionUI == null && TouchManager.instance.selected == (ITouchable)b);
		var follower = All<TouchableParticleFollower>().Single();
		// Over a free cell the highlight is valid; a frame later b hovers over (1,0) and the
		// follower tracks it.
		DragTo(b, 1, 0);
		Assert.Same(grid.highlightMaterial, Shown(1, 0));
		H.Frame();
		Near(Cell(1, 0).transform.position, Flat(b), 0.2f);
		Near(b.transform.position, follower.transform.position);
		// (2,2) holds the other building, so it shows invalid and releasing there returns b to
		// (0,0).
		DragTo(b, 2, 2);
		Assert.Same(grid.invalidHighlightMaterial, Shown(2, 2));
		Release(b);
		Assert.True(Cell(0, 0).Occupier == b && Cell(2, 2).Occupier == other);
		Near(Cell(0, 0).transform.position, Flat(b));

		// A full drag to the free cell (1,0) moves b and frees (0,0); the follower is gone 1.5 s
		// later.
		Drag(b, 1, 0);
		Assert.True(Cell(1, 0).Occupier == b && Cell(0, 0).Occupier == null);
		H.RunSeconds(1.5f);
		Assert.Empty(All<TouchableParticleFollower>());

		// The kid tapped on its cell, then a short drag within the house's own cell: it stays.
		H.MouseDown(Screen(0, 2)); H.Frame();
		Th(Object.Instantiate(kid).transform).OnPointerClick(Ev());
		Press(b, 1, 0);
		Release(b);
		Assert.True(Cell(1, 0).Occupier == b && Cell(0, 2).Occupier == null);
	}

	[Fact]
	public void CreationPanelShowsCategoriesAndDraggedPreviewsBuildWithinLimits()
	{
		Town();
		// Residential is the category shown at start, with house and kid previews; Nature shows
		// only the ball.
		Assert.True(bar.activeSelf);
		Assert.Equal(2, slots.childCount);
		creation.SetType(CreationConfig.Type.Nature);
		H.Frame();
		Assert.Equal(1, slots.childCount);
		// Selecting a building hides the preview bar; TurnOn after Backout shows the bar and the
		// panel again.
		sel.SelectObject(Build(2, 2).gameObject);
		Assert.False(bar.activeSelf);
		sel.Backout();
		creation.TurnOn();
		H.Frame();
		Assert.True(bar.activeSelf && sel.creationPanel.activeSelf);

		creation.SetType(CreationConfig.Type.Residential);
		H.Frame();
		// Slots are read after a frame, once the list has been rebuilt for Residential.
		Transform housePreview = slots.GetChild(0), kidPreview = slots.GetChild(1);
		Drag(housePreview, 1, 1);
		Assert.NotNull(Cell(1, 1).Occupier);
		Drag(kidPreview, 2, 0);
		Drag(kidPreview, 0, 2); // one character at most
		// Only one active character exists, at (2,0), because the second drag hit the limit of
		// one.
		Near(Cell(2, 0).transform.position, All<Character>().Single(o => o.gameObject.activeInHierarchy).transform.position);

		// A ball preview dragged a little within the bar, never over the town, builds nothing.
		creation.SetType(CreationConfig.Type.Nature);
		H.Frame();
		Transform ballPreview = slots.GetChild(0);
		// The drag starts at the ball preview's own screen point and moves 5 pixels, so it stays
		// within the bar.
		Vector2 start = Camera.main.WorldToScreenPoint(ballPreview.position);
		H.MouseDown(start); H.Frame(); Th(ballPreview).OnBeginDrag(Ev());
		H.MouseMove(start + new Vector2(5, 0)); H.Frame(); Th(ballPreview).OnDrag(Ev(5));
		Release(ballPreview);
		Assert.DoesNotContain(All<Item>(), o => o.gameObject.activeInHierarchy);
	}

	[Fact]
	public void DesiresRiseUntilASatisfierLowersThemAndTheDisplayShowsThem()
	{
		Town();
		var ai = Object.Instantiate(kid).GetComponent<CharacterAI>();
		// Food starts at 10 and rises by desireTickRate 2, so 12 is expected after 1.5 s.
		ai.desires = new[] { new Desire { type = Desire.Type.Food, currentDesire = 10, desireTickRate = 2 } };
		GameObject place = Make("Cafe"); place.SetActive(false);
		var cafe = place.AddComponent<DesireSatisfier>();
		// A food satisfier of 5 at (2,2), built inactive so its setup desires are in place when it
		// wakes.
		cafe.setupDesires = new[] { new DesireSatiation(Desire.Type.Food, 5) };
		cafe.transform.position = new Vector3(2, 0, 2); place.SetActive(true);
		H.RunSeconds(1.5f);
		Assert.Equal(12f, ai.desires[0].currentDesire);
		Th(ai).OnPointerClick(Ev());
		H.Frame();
		var shown = sel.characterSelectionUI.GetComponentsInChildren<DesireDisplay>(true);
		// The slider width is the desire out of 50 times MAX_WIDTH, for example 12 / 50 *
		// MAX_WIDTH.
		System.Func<float> width = () => shown[0].slider.GetComponent<RectTransform>().sizeDelta.x;
		Assert.Same(CharacterConfig.instance.desireIndicators[Desire.Type.Food].icon, shown[0].icon.sprite);
		Assert.Equal(12f / 50f * DesireDisplay.MAX_WIDTH, width());
		// The kid has only one desire, so the second display hides its icon.
		Assert.False(shown[1].icon.gameObject.activeSelf);
		// Within 3 s the kid reaches the cafe to within about a unit and food drops to 2.
		H.RunSeconds(3f);
		Assert.Equal(2f, ai.desires[0].currentDesire);
		Near(cafe.transform.position, ai.transform.position, 1.01f);
		Assert.Equal(2f / 50f * DesireDisplay.MAX_WIDTH, width());
	}

	[Fact]
	public void CameraButtonPansWhileHeldAndDragsScrollThePreviewList()
	{
		Town();
		var button = Add<MoveCameraButton>();
		// Held for one second at speed 6 along -x, the camera moves from x = 1 to 1 - 6 = -5; the
		// second after release adds no movement.
		button.moveVector = new Vector2(-1, 0); button.speed = 6;
		button.OnPointerDown(Ev());
		H.RunSeconds(1f);
		button.OnPointerUp(Ev());
		H.RunSeconds(1f);
		Near(new Vector3(-5, 10, 1), cam.transform.position, 0.2f);

		var background = Add<PreviewBackground>();
		background.scrollbar = PreviewCanvas.instance.scrollbar; background.valueMod = 0.01f;
		// With valueMod 0.01, a 10-pixel drag adds 0.1 to the scrollbar, taking it from 0.5 to
		// 0.6.
		background.OnDrag(Ev(10));
		Assert.Equal(0.6f, PreviewCanvas.instance.scrollbar.value, 3);
	}

	[Fact]
	public void DemoLocksBlockPreviewsAndGroundsUntilTheDemoUnlocks()
	{
		// The static flag is set before the scene is built and reset in finally, so later tests
		// start outside the container.
		ContainerSceneSelect.isInContainer = true;
		try {
			Town(demo: true);
			Transform kidPreview = slots.GetChild(1);
			var locks = All<UnlockDemoButton>();
			// There are two locks: one for the kid preview (freeInDemo false) and one for road;
			// the locked preview's collider is off and the road button is not interactable.
			Assert.Equal(2, locks.Length);
			Assert.True(slots.GetChild(0).GetComponent<Collider>().enabled && !kidPreview.GetComponent<Collider>().enabled);
			var grounds = All<GridTypeDataButton>().OrderBy(g => g.name).Select(g => g.GetComponent<Button>()).ToArray();
			Assert.True(grounds[0].interactable && !grounds[1].interactable);
			GroundPaintingUIController painter = All<GroundPaintingUIController>().Single();
			// Clicking the locked ground keeps the grass button selected.
			grounds[1].GetComponent<GridTypeDataButton>().OnPointerClick(Ev());
			Assert.Same(grounds[0].GetComponent<GridTypeDataButton>(), painter.selectedButton);

			// The kid preview's lock is the one at the root of the hierarchy.
			var kidLock = locks.Single(l => l.transform.parent == null);
			// Dragging a lock scrolls the bar as the background does; clicking it opens the store.
			kidLock.OnDrag(Ev(10));
			Assert.Equal(0.6f, PreviewCanvas.instance.scrollbar.value, 3);
			kidLock.OnPointerClick(Ev());
			Assert.True(store.activeSelf);
			var toy = Make("Preview Toy").AddComponent<PreviewObject>(); // its collider on a child
			var toyCollider = Make("Model", toy.transform).AddComponent<BoxCollider>();
			// A lock on a preview whose collider is on a child disables that child collider.
			DemoManager.instance.CreateLockObject(toy);
			Assert.False(toyCollider.enabled);

			// Unlocking re-enables the preview colliders and the road button and removes every
			// lock, after which road can be selected.
			DemoManager.instance.DemoUnlocked();
			H.Frame();
			Assert.True(kidPreview.GetComponent<Collider>().enabled && toyCollider.enabled && grounds[1].interactable);
			grounds[1].GetComponent<GridTypeDataButton>().OnPointerClick(Ev());
			Assert.Same(grounds[1].GetComponent<GridTypeDataButton>(), painter.selectedButton);
			Assert.Empty(All<UnlockDemoButton>());
		} finally {
			ContainerSceneSelect.isInContainer = false;
		}
	}
}
