/*
 * Builds a small town scene in code and checks its data side: a 3x3 grid loaded from level XML, a
 * save rebuilt in a fresh scene, ground painting, cell and building highlights, points and their
 * displays, a painted building's texture surviving a save, and placing and rotating buildings.
 * Town adds every manager under an inactive root and activates it at the end, so all components
 * wake together with their fields already set. MakePrefabs runs only on the first Town call. Its
 * inactive Prefabs root survives EndScene, so a second Town in the same test reuses the same
 * prefabs. Tests advance time with EngineHost frames or seconds before asserting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The town's data side: grid, save and load, ground painting, highlights, points, painted objects.</summary>
public class TownDataTests : WorldTest
{
	/// <summary>
	/// The Cell prefab's layer; TouchManager and the painter get the mask 1 &lt;&lt; 8 (256) built
	/// from it.
	/// </summary>
	const int GridLayer = 8;
	GameObject prefabs, house, road, scene;
	/// <summary>
	/// The preview objects handed to CreationConfig, in the order House, Kid, Ball, Car.
	/// </summary>
	GameObject[] previews;
	GridLocationConfig config;
	PointManager points;

	/// <summary>
	/// The material is named after its id, so each ground choice gets a distinct material that
	/// assertions can compare by reference.
	/// </summary>
	static Material Mat(string name) { var m = new Material((Shader)null); m.name = name; return m; }
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	static T[] All<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
	/// <summary>
	/// Creates a named child of parent and adds T; Put uses it to hang each manager off the scene
	/// root under its type name.
	/// </summary>
	static T Add<T>(GameObject parent, string name) where T : Component { return Make(name, parent.transform).AddComponent<T>(); }
	T Put<T>() where T : Component { return Add<T>(scene, typeof(T).Name); }
	static GridManager Grid => GridManager.instance;
	static GridLocation Cell(int x, int y) { return Grid.GetGridLocation(new Vector2(x, y)); }
	/// <summary>
	/// A cell centre's screen point through the main camera, used as the pointer position for
	/// painting rays.
	/// </summary>
	static Vector2 At(int x, int y) { return Camera.main.WorldToScreenPoint(Cell(x, y).transform.position); }
	BuildingObject NewHouse() { return Object.Instantiate(house).GetComponent<BuildingObject>(); }
	GridTypeDataChoice Choice(string id) { return config.availableGridTypeChoices[id]; }
	static Material Shown(GridLocation c) { return c.GetComponent<MeshRenderer>().sharedMaterial; }

	/// <summary>
	/// One ground type with a single choice whose id also names its material; only road passes a
	/// particle prefab, which the painting test counts as ParticleSystems.
	/// </summary>
	static GridTypeData Ground(string id, GridLocation.Type kind, GameObject particle = null)
	{
		return new GridTypeData { particlePrefab = particle, choices = new[] { new GridTypeDataChoice { id = id, gridType = kind, material = Mat(id) } } };
	}

	GameObject Prefab(string id, params System.Type[] types)
	{
		GameObject p = Make(id, prefabs.transform);
		foreach (System.Type t in types) p.AddComponent(t);
		return p;
	}

	/// <summary>
	/// The house preview spawns the House prefab itself, while Kid, Ball and Car exist only to be
	/// spawned by their previews.
	/// </summary>
	void MakePrefabs()
	{
		// Prefabs wait under an inactive root: they neither wake nor get saved, and their copies start active.
		prefabs = Make("Prefabs"); prefabs.SetActive(false);
		// Cells carry a collider on GridLayer and a renderer whose sharedMaterial the tests read
		// as the shown ground or highlight; highlights are given 0.5 s before they expire.
		GameObject cell = Prefab("Cell", typeof(BoxCollider), typeof(MeshRenderer), typeof(GridLocation), typeof(GridLocationHighlight));
		cell.layer = GridLayer;
		cell.GetComponent<GridLocationHighlight>().highlightMaxTime = 0.5f;
		house = Prefab("House", typeof(SaveableObject), typeof(BoxCollider), typeof(MeshRenderer), typeof(BuildingObject), typeof(TownColouringInfoData), typeof(GridObjectHighlight));
		house.GetComponent<MeshRenderer>().material = Mat("house");
		house.GetComponent<TownColouringInfoData>().data.revealEffectEnabled = false;
		road = Prefab("Road", typeof(ParticleSystem));
		Prefab("Highlight", typeof(ParticleSystem), typeof(ParticleGridHighlight));
		Prefab("Pickup", typeof(TouchableParticleFollower));
		Prefab("Fireworks");
		// Each spawnable gets its own name as saveId and is then wrapped by a Preview object that
		// points at it.
		previews = new[] { house, Prefab("Kid", typeof(SaveableObject), typeof(Character), typeof(TownColouringInfoData)), Prefab("Ball", typeof(SaveableObject), typeof(Item)),
			Prefab("Car", typeof(SaveableObject), typeof(BasicCarController), typeof(RoadPathfinder)) }.Select(p => {
				p.GetComponent<SaveableObject>().saveId = p.name;
				GameObject preview = Make("Preview", prefabs.transform);
				preview.AddComponent<PreviewObject>().prefabToSpawn = p;
				return preview; }).ToArray();
	}

	/// <summary>
	/// Looks up a prefab by name under the Prefabs root; an absent name fails, because Find returns
	/// null before .gameObject is read.
	/// </summary>
	GameObject Ref(string name) { return prefabs.transform.Find(name).gameObject; }

	/// <summary>The town scene as its file holds it; its objects wake together, as on a scene load.</summary>
	void Town(string defaultLevel = "<LevelData/>")
	{
		// The layer is named before any cell exists, and the final SetActive comes only after
		// every manager field is filled in.
		EngineHost.NameLayer(GridLayer, "Grid");
		if (prefabs == null) MakePrefabs();
		scene = Make("Town"); scene.SetActive(false);
		Camera cam = Put<Camera>();
		cam.gameObject.tag = "MainCamera";
		// The camera sits 10 units above (1,1) looking straight down, so the whole 3x3 grid is on
		// screen for At and for rays.
		cam.transform.position = new Vector3(1, 10, 1); cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		config = Put<GridLocationConfig>();
		// The painting test relies on button 1 painting road, so the order grass, road, water
		// matters.
		config.availableTypes = new[] { Ground("grass", GridLocation.Type.Grass), Ground("road", GridLocation.Type.Road, road), Ground("water", GridLocation.Type.Water) };
		config.defaultGridChoiceId = "grass";
		config.highlightMaterial = Mat("highlight"); config.invalidHighlightMaterial = Mat("invalid");
		GridManager grid = Put<GridManager>();
		grid.gameObject.AddComponent<SaveableObject>().saveId = "Grid";
		grid.gridLocationPrefab = Ref("Cell");
		grid.defaultWidth = grid.defaultHeight = 3;
		Put<GridOptionConfig>();
		points = Put<PointManager>();
		Put<LevelDataHolder>();
		// Each of the three object types may exist once; DefaultLevel loads one of each, which the
		// load test checks as current = 1.
		Put<CreationManager>().limits = new[] { CreationManager.ObjectType.Character, CreationManager.ObjectType.Item, CreationManager.ObjectType.Car }
			.Select(t => new Limit { type = t, max = 1 }).ToArray();
		Put<PaintableManager>();
		Put<SoundManager>();
		Put<TownSoundConfig>().dropSound = new AudioClip("drop");
		Put<ParticleManager>();
		ParticleConfig particles = Put<ParticleConfig>();
		particles.locationHighlightPrefab = Ref("Highlight");
		particles.pickedUpCharacterPrefab = particles.pickedUpItemPrefab = Ref("Pickup");
		particles.fireworksPrefab = Ref("Fireworks");
		Put<SelectionManager>();
		Put<TouchManager>().gridLayer = 1 << GridLayer;
		Put<CreationConfig>().creationOptions = new[] { new ObjectGroupData { type = CreationConfig.Type.Residential, unlockables = previews } };
		// This level is used when no save file exists; tests pass DefaultLevel or an empty
		// LevelData.
		Put<LevelDataManager>().defaultLevel = defaultLevel;
		scene.SetActive(true);
	}

	void EndScene()
	{
		// Destroys every root object except the Prefabs root, including the old scene and loose
		// objects the test made; the frame lets the deferred destruction finish before the next
		// Town.
		foreach (Transform t in All<Transform>()) if (t.parent == null && t.gameObject != prefabs) Object.Destroy(t.gameObject);
		EngineHost.Frame();
	}

	/// <summary>
	/// XML for one saved object at (x, z) with identity rotation; extra defaults to a paintIndex of
	/// -1 and can carry grid cells instead.
	/// </summary>
	static string Obj(string tag, string name, float x, float z, string extra = "<paintIndex>-1</paintIndex>")
	{
		return $"<{tag}><position><x>{x}</x><z>{z}</z></position><XmlQuaternion><w>1</w></XmlQuaternion><prefabName>{name}</prefabName>{extra}</{tag}>";
	}

	/// <summary>3x3: a road down x = 1, an unknown ground id at (2,2), a house, an unknown building, a kid, a ball, a car on the road.</summary>
	static readonly string DefaultLevel = "<LevelData><grid><width>3</width><height>3</height>"
		+ string.Concat("grass grass grass road road road grass grass lava".Split(' ').Select(id => $"<grid>{id}</grid>")) + "</grid>"
		+ Obj("buildings", "House", 0, 2, "<paintIndex>-1</paintIndex><gridLocations><x>0</x><y>2</y></gridLocations>")
		+ Obj("buildings", "Ghost", 2, 0, "<paintIndex>-1</paintIndex><gridLocations><x>2</x><y>0</y></gridLocations>")
		+ Obj("characters", "Kid", 2, 1) + Obj("items", "Ball", 0, 0, "")
		+ Obj("vehicles", "Car", 1, 1, "<gridLocation><x>1</x><y>1</y></gridLocation>") + "</LevelData>";

	[Fact]
	public void SavedTownIsRebuiltTheSameByTheNextScene()
	{
		// With no save file, DefaultLevel is loaded; its ids run x-major (index x*3 + y), so ids 3
		// to 5 are the road at x = 1 and the last one, lava, is (2,2).
		Town(DefaultLevel);
		EngineHost.Frames(2);
		// No save yet: the default level; the unknown ground reads as the default, the unknown building is skipped.
		Assert.Equal(new[] { "road", "road", "grass" }, new[] { Cell(1, 0), Cell(1, 2), Cell(2, 2) }.Select(c => c.GetGridChoiceId()));
		BuildingObject built = Assert.Single(All<BuildingObject>());
		Assert.Same(built, Cell(0, 2).Occupier);
		Assert.Equal(Item.FLOAT_HEIGHT, Find<Item>().transform.position.y);
		Assert.Same(Cell(1, 1), Find<RoadPathfinder>().currentLocation);
		Assert.All(CreationManager.instance.limits, l => Assert.Equal(1, l.current));

		// Changes made before saving: (2,2) becomes water, 120 points are added, and 0.3 s lets
		// the car leave (1,1).
		Cell(2, 2).SetGroundType(Choice("water"));
		points.ChangePoints(120f, true);
		EngineHost.RunSeconds(0.3f);
		GridLocation carCell = Find<RoadPathfinder>().currentLocation;
		Assert.NotSame(Cell(1, 1), carCell);
		Vector3 kid = Find<Character>().transform.position, ball = Find<Item>().transform.position;
		// All nine ids joined in cell-name order, a fingerprint of the whole ground that is
		// compared after the reload.
		string Ground() => string.Concat(All<GridLocation>().OrderBy(c => c.name).Select(c => c.GetGridChoiceId()));
		string ground = Ground();
		// Leaving through the scene button is expected to write both the save file and its
		// overview file.
		Make("Back").AddComponent<ChangeSceneButton>().OnPointerClick(null);
		Assert.True(File.Exists(LevelDataHolder.instance.GetSaveLocation()) && File.Exists(LevelDataHolder.instance.GetSaveOverviewLocation()));

		EndScene();
		// The same DefaultLevel is passed again, so matching values show that the save was loaded,
		// not the default.
		Town(DefaultLevel);
		EngineHost.Frames(2);
		// Cells are new objects after the reload, so the car is compared by grid coordinate, not
		// by reference.
		Assert.Equal(carCell.GridCoord, Find<RoadPathfinder>().currentLocation.GridCoord);
		EngineHost.Frame();
		Assert.Equal(ground, Ground());
		built = Assert.Single(All<BuildingObject>());
		Assert.Equal(new[] { Cell(0, 2) }, built.GetGridLocation());
		Assert.Same(built, Cell(0, 2).Occupier);
		Assert.Equal(kid, Find<Character>().transform.position);
		Assert.Equal(ball, Find<Item>().transform.position);
		Assert.Equal((120f, 2.2f), (points.points, points.level));
		Assert.All(CreationManager.instance.limits, l => Assert.Equal(1, l.current));
	}

	[Fact]
	public void GroundPaintingPaintsEachCellOncePerStroke()
	{
		// The painter panel is built inactive so its three buttons exist when it wakes; it then
		// selects the first button.
		Town();
		GameObject panel = Make("Painter"); panel.SetActive(false);
		GroundPaintingUIController painter = panel.AddComponent<GroundPaintingUIController>();
		painter.gridLayer = 1 << GridLayer;
		GridTypeDataButton[] buttons = Enumerable.Range(0, 3).Select(i => Add<GridTypeDataButton>(panel, "Button" + i)).ToArray();
		panel.SetActive(true);
		EngineHost.Frame();
		Assert.Same(buttons[0], painter.selectedButton);
		// Setup: a house on (1,1) and road already on (2,0), to test an occupied cell and a cell
		// that already has the chosen type.
		Grid.AttemptPlaceGridObject(NewHouse(), new[] { new Vector2(1, 1) });
		Cell(2, 0).SetGroundType(Choice("road"));
		AudioSource sound = SoundManager.instance.GetComponent<AudioSource>();

		buttons[1].OnPointerClick(null);
		// The stroke starts with road: (0,0) turns road and the road's particle prefab leaves
		// exactly one ParticleSystem.
		painter.StartPainting(At(0, 0));
		Assert.Equal("road", Cell(0, 0).GetGridChoiceId());
		Assert.Single(All<ParticleSystem>());
		// Switching to grass mid-stroke and firing at (0,0) again leaves it road, because each
		// cell is painted at most once per stroke.
		buttons[0].OnPointerClick(null);
		painter.FirePaintingRay(At(0, 0));
		Assert.Equal("road", Cell(0, 0).GetGridChoiceId());

		buttons[1].OnPointerClick(null);
		// The clip is cleared so the next assertion shows that the occupied cell set the drop
		// sound.
		sound.clip = null;
		// (1,1) holds the house, so it stays grass and the drop sound is set instead.
		painter.FirePaintingRay(At(1, 1));
		Assert.Equal("grass", Cell(1, 1).GetGridChoiceId());
		Assert.Same(TownSoundConfig.instance.dropSound, sound.clip);
		// (2,0) is already road, so no second particle system appears.
		painter.FirePaintingRay(At(2, 0));
		Assert.Single(All<ParticleSystem>());

		buttons[0].OnPointerClick(null);
		// A new stroke may paint (0,0) again.
		painter.StartPainting(At(0, 0));
		Assert.Equal("grass", Cell(0, 0).GetGridChoiceId());
	}

	[Fact]
	public void HighlightsShowValidOrInvalidAndClearThemselves()
	{
		Town();
		EngineHost.Frame();
		BuildingObject building = NewHouse();
		Grid.AttemptPlaceGridObject(building, new[] { new Vector2(1, 0) });
		Color Tint() => building.GetComponent<MeshRenderer>().materials[0].color;
		TouchManager touch = TouchManager.instance;

		// Both cells are free, so both show the highlight material and each gets a particle
		// highlight.
		touch.HandleHighlights(new[] { Cell(0, 0), Cell(0, 1) });
		Assert.Same(config.highlightMaterial, Shown(Cell(0, 1)));
		Assert.Equal(2, All<ParticleGridHighlight>().Length);
		// (1,0) holds the building and nothing is selected, so the whole set is invalid: the free
		// cell shows the invalid material and the building is tinted invalidColor.
		touch.HandleHighlights(new[] { Cell(0, 0), Cell(1, 0) });
		Assert.Same(config.invalidHighlightMaterial, Shown(Cell(0, 0)));
		Assert.Equal(GridOptionConfig.instance.invalidColor, Tint());
		// With the building itself selected, its own cell counts as free and the same two cells
		// become valid.
		touch.selected = building;
		touch.HandleHighlights(new[] { Cell(0, 0), Cell(1, 0) });
		Assert.Same(config.highlightMaterial, Shown(Cell(1, 0)));
		Assert.Equal(GridOptionConfig.instance.validColor, Tint());

		// When a highlighted cell moves, its particle highlight follows it within one frame.
		Cell(0, 1).transform.position = new Vector3(0, 0, 5);
		EngineHost.Frame();
		Assert.Contains(All<ParticleGridHighlight>(), p => p.transform.position == new Vector3(0, 0, 5));
		// Only (0,0) is refreshed each frame, so (0,1) and the building's tint time out while
		// (0,0) stays highlighted.
		for (int i = 0; i < 40; i++) { touch.HandleHighlights(new[] { Cell(0, 0) }); EngineHost.Frame(); }
		Assert.Same(Choice("grass").material, Shown(Cell(0, 1)));
		Assert.Equal(GridOptionConfig.instance.normalColor, Tint());
		Assert.Same(config.highlightMaterial, Shown(Cell(0, 0)));
		// Three seconds without refreshes exceed the 0.5 s highlightMaxTime: (0,0) reverts to
		// grass and the particle highlights are gone.
		EngineHost.RunSeconds(3f);
		Assert.Same(Choice("grass").material, Shown(Cell(0, 0)));
		Assert.Empty(All<ParticleGridHighlight>());
	}

	[Fact]
	public void PointsRaiseTheirEventsAndTheDisplaysFollow()
	{
		Town();
		// The displays are built inactive so their text and fill are assigned before they wake.
		Text text = Make("Text").AddComponent<Text>();
		Image fill = Make("Fill").AddComponent<Image>();
		fill.gameObject.AddComponent<RectTransform>();
		GameObject displays = Make("Displays"); displays.SetActive(false);
		displays.AddComponent<PointDisplay>().valueText = text;
		displays.AddComponent<LevelDisplay>().perLevelFill = fill;
		displays.SetActive(true);
		int pointEvents = 0, levelEvents = 0;
		PointManager.ChangedPoints += () => pointEvents++;
		PointManager.ChangedLevel += () => levelEvents++;
		// A change of 0 raises neither event, so only the first call is counted.
		points.ChangePoints(50f, false);
		points.ChangePoints(0f, false);
		Assert.Equal((1, 1), (pointEvents, levelEvents));
		EngineHost.RunSeconds(1f);
		Assert.Equal("50", text.text);
		Assert.Equal(600f * 0.5f, fill.GetComponent<RectTransform>().sizeDelta.x, 3);

		// rollChance 0 awards nothing and 100 awards buildingRollPoints, which makes both rolls
		// deterministic.
		points.rollChance = 0;
		points.RollForPoints(NewHouse());
		Assert.Equal(50f, points.points);
		points.rollChance = 100;
		points.RollForPoints(NewHouse());
		Assert.Equal(50f + points.buildingRollPoints, points.points);
	}

	[Fact]
	public void PaintedObjectGetsItsDrawingBackAfterSaveAndLoad()
	{
		Town(DefaultLevel);
		Make("Music").AddComponent<MusicManager>();
		Make("Colouring").AddComponent<ColouringManager>();
		GameObject ui = Make("UI Root (2D)"); ui.SetActive(false);
		GameObject board = Make("Painting", ui.transform);
		board.AddComponent<MeshRenderer>().material = Mat("board");
		TownFingerPainting painting = board.AddComponent<TownFingerPainting>();
		Camera strokes = Add<Camera>(board, "StrokeCamera");
		// Both stroke cameras render into one 16x4 texture; its width of 16 is what the assertions
		// look for in paint texture 0 and in the reloaded house's _ColouringTex.
		strokes.targetTexture = Add<Camera>(strokes.gameObject, "StrokeCamera1").targetTexture = new RenderTexture(16, 4, 0, RenderTextureFormat.ARGB32);
		Add<MeshFilter>(strokes.gameObject, "StrokeBackground").gameObject.AddComponent<MeshRenderer>().material = Mat("background");
		painting.strokeCameraRoot = strokes.gameObject;
		painting.regularBrushMaterialTemplate = Mat("brush");
		painting.colourSets = Enumerable.Range(0, 12).Select(i => new FingerPainting.ColourSet()).ToArray();
		painting.homeButtonCollider = board.AddComponent<BoxCollider>();
		painting.magicWandProgressBar = board.AddComponent<MagicWandProgressBar>();
		painting.magnifierCheckbox = board.AddComponent<UIToggle>();
		painting.confirmClearPopup = Make("Popup");
		painting.sparkleClips = new AudioClip[0];
		Screen.autorotateToPortrait = false;
		PaintableManager.instance.paintingPanel = ui;
		PaintableManager.instance.fingerPainting = painting;
		EngineHost.Frames(2);
		// The house loaded from DefaultLevel is painted, and the done button receives OnClick by
		// message.
		PaintableManager.instance.StartPainting(Find<BuildingObject>().gameObject);
		EngineHost.Frame();
		Make("Done").AddComponent<TownButtonPaintingDone>().gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(16, PaintableConfig.FindPaintTexture(0).width);
		// After 3.5 s the painting panel is expected to have closed.
		EngineHost.RunSeconds(3.5f);
		Assert.False(ui.activeSelf);
		// The save is written directly here rather than through the scene button.
		LevelDataManager.instance.SaveCurrentLevel();

		EndScene();
		Town(DefaultLevel);
		EngineHost.Frames(2);
		Assert.Equal(16, Find<BuildingObject>().GetComponent<Renderer>().material.GetTexture("_ColouringTex").width);
	}

	[Fact]
	public void BuildingsClaimOnlyFreeCellsOnTheGridAndTypesKeepTheirLimits()
	{
		Town();
		EngineHost.Frame();
		BuildingObject a = NewHouse(), b = NewHouse();
		// a covers its origin and the cell to its right, so it is placed on (0,0) and (1,0).
		a.footprint = new[] { Vector2.zero, new Vector2(1, 0) };
		Assert.True(Grid.AttemptPlaceGridObject(a, new[] { new Vector2(0, 0), new Vector2(1, 0) }));
		// A successful placement spawns one fireworks object.
		Assert.Single(All<Transform>(), t => t.name.StartsWith("Fireworks"));
		// b fails on the cell a holds and on (3,0), which is off the 3x3 grid, and ends with no
		// cells.
		Assert.False(Grid.AttemptPlaceGridObject(b, new[] { new Vector2(1, 0) }));
		Assert.False(Grid.AttemptPlaceGridObject(b, new[] { new Vector2(3, 0) }));
		Assert.Empty(b.GetGridLocation());

		// A quarter turn swings the second cell from (1,0) to (0,-1), off the grid, so the turn is undone; from row 1 it fits.
		a.Rotate(90f, true);
		Assert.Equal(0f, a.targetRotation);
		// Moving a up to row 1 frees (0,0); the next quarter turn swings its second cell from
		// (1,1) to (0,0), which frees (1,1).
		Grid.AttemptPlaceGridObject(a, new[] { new Vector2(0, 1), new Vector2(1, 1) });
		Assert.Null(Cell(0, 0).Occupier);
		a.Rotate(90f, true);
		Assert.Equal(new[] { Cell(0, 1), Cell(0, 0) }, a.GetGridLocation());
		Assert.Null(Cell(1, 1).Occupier);

		CreationManager creation = CreationManager.instance;
		// The Car limit is 1 and the empty level loads no car, so the first add succeeds and the
		// second fails.
		Assert.True(creation.AttemptAddType(CreationManager.ObjectType.Car));
		Assert.False(creation.AttemptAddType(CreationManager.ObjectType.Car));
	}
}
