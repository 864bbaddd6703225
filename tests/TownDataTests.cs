using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The town scene's data side: grid, save and load, ground painting, highlights, points and painted objects.</summary>
public class TownDataTests : WorldTest
{
	const int GridLayer = 8;
	GameObject prefabs, house, roadParticle;
	GridLocationConfig config;
	PointManager pointManager;

	static Material Mat(string name) { var m = new Material((Shader)null); m.name = name; return m; }

	static GridTypeData Ground(string id, GridLocation.Type kind, GameObject particle = null)
	{
		return new GridTypeData { name = id, particlePrefab = particle,
			choices = new[] { new GridTypeDataChoice { id = id, gridType = kind, material = Mat(id) } } };
	}

	static T Add<T>(GameObject parent, string name) where T : Component { return Make(name, parent.transform).AddComponent<T>(); }

	GameObject Prefab(string id, params System.Type[] types)
	{
		GameObject p = Make(id, prefabs.transform);
		p.AddComponent<SaveableObject>().saveId = id;
		foreach (System.Type t in types) p.AddComponent(t);
		return p;
	}

	GameObject Preview(GameObject prefab) { var p = Make("Preview " + prefab.name, prefabs.transform); p.AddComponent<PreviewObject>().prefabToSpawn = prefab; return p; }

	/// <summary>Builds the town scene as its file holds it; its objects wake together, as on a scene load.</summary>
	GameObject Town(string defaultLevel = "<LevelData/>")
	{
		EngineHost.NameLayer(GridLayer, "Grid");
		if (prefabs == null) {
			prefabs = Make("Prefabs"); prefabs.SetActive(false);
			GameObject cell = Make("Cell", prefabs.transform);
			cell.layer = GridLayer;
			foreach (var t in new[] { typeof(BoxCollider), typeof(MeshRenderer), typeof(GridLocation), typeof(GridLocationHighlight) }) cell.AddComponent(t);
			cell.GetComponent<GridLocationHighlight>().highlightMaxTime = 0.5f;
			house = Prefab("House", typeof(BoxCollider), typeof(MeshRenderer), typeof(BuildingObject), typeof(TownColouringInfoData), typeof(GridObjectHighlight));
			house.GetComponent<MeshRenderer>().material = Mat("house");
			house.GetComponent<TownColouringInfoData>().data.revealEffectEnabled = false;
			roadParticle = Make("RoadParticle", prefabs.transform); roadParticle.AddComponent<ParticleSystem>();
			GameObject highlight = Make("Highlight", prefabs.transform);
			highlight.AddComponent<ParticleSystem>(); highlight.AddComponent<ParticleGridHighlight>();
			Make("Pickup", prefabs.transform).AddComponent<TouchableParticleFollower>();
			Make("Fireworks", prefabs.transform);
		}
		GameObject scene = Make("Town"); scene.SetActive(false);
		GameObject cam = Make("Main Camera", scene.transform);
		cam.tag = "MainCamera"; cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(1, 10, 1); cam.transform.rotation = Quaternion.Euler(90, 0, 0);

		config = Add<GridLocationConfig>(scene, "GridConfig");
		config.availableTypes = new[] { Ground("grass", GridLocation.Type.Grass), Ground("road", GridLocation.Type.Road, roadParticle), Ground("water", GridLocation.Type.Water) };
		config.defaultGridChoiceId = "grass";
		config.highlightMaterial = Mat("highlight"); config.invalidHighlightMaterial = Mat("invalid");
		GridManager grid = Add<GridManager>(scene, "Grid");
		grid.gameObject.AddComponent<SaveableObject>().saveId = "Grid";
		grid.gridLocationPrefab = prefabs.transform.Find("Cell").gameObject;
		grid.defaultWidth = grid.defaultHeight = 3;
		Add<GridOptionConfig>(scene, "GridOptions");
		pointManager = Add<PointManager>(scene, "Points");
		Add<LevelDataHolder>(scene, "Holder");
		Add<CreationManager>(scene, "Creation").limits = new[] { CreationManager.ObjectType.Character, CreationManager.ObjectType.Item, CreationManager.ObjectType.Car }
			.Select(t => new Limit { type = t, max = 1 }).ToArray();
		Add<PaintableManager>(scene, "Paintables");
		Add<SoundManager>(scene, "Sound");
		Add<TownSoundConfig>(scene, "Sounds");
		Add<ParticleManager>(scene, "Particles");
		ParticleConfig particles = Add<ParticleConfig>(scene, "ParticleConfig");
		particles.locationHighlightPrefab = prefabs.transform.Find("Highlight").gameObject;
		particles.pickedUpCharacterPrefab = particles.pickedUpItemPrefab = prefabs.transform.Find("Pickup").gameObject;
		particles.fireworksPrefab = prefabs.transform.Find("Fireworks").gameObject;
		Add<SelectionManager>(scene, "Selection");
		Add<TouchManager>(scene, "Touch").gridLayer = 1 << GridLayer;
		CreationConfig creation = Add<CreationConfig>(scene, "CreationConfig");
		creation.creationOptions = new[] { new ObjectGroupData { type = CreationConfig.Type.Residential, unlockables = new[] {
			Preview(house), Preview(Prefab("Kid", typeof(Character), typeof(TownColouringInfoData))),
			Preview(Prefab("Ball", typeof(Item))), Preview(Prefab("Car", typeof(BasicCarController), typeof(RoadPathfinder))) } } };
		Add<LevelDataManager>(scene, "Level").defaultLevel = defaultLevel;
		scene.SetActive(true);
		return scene;
	}

	static GridLocation Cell(int x, int y) { return GridManager.instance.GetGridLocation(new Vector2(x, y)); }

	static Vector2 Screen(int x, int y) { return Camera.main.WorldToScreenPoint(Cell(x, y).transform.position); }

	static string Obj(string tag, string name, float x, float y, float z, string extra = "")
	{
		return $"<{tag}><position><x>{x}</x><y>{y}</y><z>{z}</z></position><XmlQuaternion><x>0</x><y>0</y><z>0</z><w>1</w></XmlQuaternion><prefabName>{name}</prefabName>{extra}</{tag}>";
	}

	/// <summary>A 3x3 town: a road down x = 1, an unknown ground id at (2,2), a house, an unknown building, a kid, a ball and a car on the road.</summary>
	static readonly string DefaultLevel = "<LevelData><grid><width>3</width><height>3</height>"
		+ string.Concat("grass grass grass road road road grass grass lava".Split(' ').Select(id => $"<grid>{id}</grid>")) + "</grid>"
		+ Obj("buildings", "House", 0, 0, 2, "<paintIndex>-1</paintIndex><gridLocations><x>0</x><y>2</y></gridLocations>")
		+ Obj("buildings", "Ghost", 2, 0, 0, "<paintIndex>-1</paintIndex><gridLocations><x>2</x><y>0</y></gridLocations>")
		+ Obj("characters", "Kid", 2, 0, 1, "<paintIndex>-1</paintIndex>") + Obj("items", "Ball", 0, 0, 0)
		+ Obj("vehicles", "Car", 1, 0, 1, "<gridLocation><x>1</x><y>1</y></gridLocation>") + "</LevelData>";

	void EndScene()
	{
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.parent == null && t.gameObject != prefabs) Object.Destroy(t.gameObject);
		EngineHost.Frame();
	}

	static int Count(CreationManager.ObjectType type) { return CreationManager.instance.limits.First(l => l.type == type).current; }

	[Fact]
	public void SavedTownIsRebuiltTheSameByTheNextScene()
	{
		Town(DefaultLevel);
		EngineHost.Frames(2);
		// No save yet: the default level, with the unknown ground read as the default and the unknown building skipped.
		Assert.Equal(new[] { "road", "road", "grass" }, new[] { Cell(1, 0), Cell(1, 2), Cell(2, 2) }.Select(c => c.GetGridChoiceId()));
		BuildingObject built = Assert.Single(Object.FindObjectsOfType<BuildingObject>());
		Assert.Same(built, Cell(0, 2).Occupier);
		Assert.Equal(Item.FLOAT_HEIGHT, Object.FindObjectOfType<Item>().transform.position.y);
		Assert.Same(Cell(1, 1), Object.FindObjectOfType<RoadPathfinder>().currentLocation);
		Assert.All(new[] { CreationManager.ObjectType.Character, CreationManager.ObjectType.Item, CreationManager.ObjectType.Car }, t => Assert.Equal(1, Count(t)));

		Cell(2, 2).SetGroundType(config.availableGridTypeChoices["water"]);
		pointManager.ChangePoints(120f, true);
		EngineHost.RunSeconds(0.3f);
		GridLocation carCell = Object.FindObjectOfType<RoadPathfinder>().currentLocation;
		Assert.NotSame(Cell(1, 1), carCell);
		Vector3 kid = Object.FindObjectOfType<Character>().transform.position, ball = Object.FindObjectOfType<Item>().transform.position;
		string[] ground = Object.FindObjectsOfType<GridLocation>().OrderBy(c => c.name).Select(c => c.GetGridChoiceId()).ToArray();
		LevelDataManager.instance.SaveCurrentLevel();
		Assert.True(File.Exists(LevelDataHolder.instance.GetSaveLocation()) && File.Exists(LevelDataHolder.instance.GetSaveOverviewLocation()));

		EndScene();
		Town(DefaultLevel);
		EngineHost.Frames(2);
		Assert.Equal(carCell.GridCoord, Object.FindObjectOfType<RoadPathfinder>().currentLocation.GridCoord);
		EngineHost.Frame();
		Assert.Equal(ground, Object.FindObjectsOfType<GridLocation>().OrderBy(c => c.name).Select(c => c.GetGridChoiceId()));
		built = Assert.Single(Object.FindObjectsOfType<BuildingObject>());
		Assert.Equal(new[] { Cell(0, 2) }, built.GetGridLocation());
		Assert.Same(built, Cell(0, 2).Occupier);
		Assert.Equal(kid, Object.FindObjectOfType<Character>().transform.position);
		Assert.Equal(ball, Object.FindObjectOfType<Item>().transform.position);
		Assert.Equal(120f, pointManager.points);
		Assert.Equal(2.2f, pointManager.level, 3);
	}

	[Fact]
	public void GroundPaintingPaintsEachCellOncePerStroke()
	{
		Town();
		GameObject panel = Make("Painter"); panel.SetActive(false);
		GroundPaintingUIController painter = panel.AddComponent<GroundPaintingUIController>();
		painter.gridLayer = 1 << GridLayer;
		GridTypeDataButton[] buttons = Enumerable.Range(0, 3).Select(i => Add<GridTypeDataButton>(panel, "Button" + i)).ToArray();
		panel.SetActive(true);
		EngineHost.Frame();
		Assert.Same(buttons[0], painter.selectedButton);
		GameObject building = Object.Instantiate(house);
		building.GetComponent<BuildingObject>().placedBefore = true;
		Assert.True(GridManager.instance.AttemptPlaceGridObject(building.GetComponent<BuildingObject>(), new[] { new Vector2(1, 1) }));
		Cell(2, 0).SetGroundType(config.availableGridTypeChoices["road"]);

		buttons[1].OnPointerClick(null);
		painter.StartPainting(Screen(0, 0));
		Assert.Equal("road", Cell(0, 0).GetGridChoiceId());
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
		buttons[0].OnPointerClick(null);
		painter.FirePaintingRay(Screen(0, 0));
		Assert.Equal("road", Cell(0, 0).GetGridChoiceId());

		buttons[1].OnPointerClick(null);
		painter.FirePaintingRay(Screen(1, 1));
		Assert.Equal("grass", Cell(1, 1).GetGridChoiceId());
		painter.FirePaintingRay(Screen(2, 0));
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>());

		buttons[0].OnPointerClick(null);
		painter.StartPainting(Screen(0, 0));
		Assert.Equal("grass", Cell(0, 0).GetGridChoiceId());
	}

	[Fact]
	public void HighlightsShowValidOrInvalidAndClearThemselves()
	{
		Town();
		EngineHost.Frame();
		BuildingObject building = Object.Instantiate(house).GetComponent<BuildingObject>();
		building.placedBefore = true;
		GridManager.instance.AttemptPlaceGridObject(building, new[] { new Vector2(1, 0) });
		Material Shown(GridLocation c) => c.GetComponent<MeshRenderer>().sharedMaterial;
		Color Tint() => building.GetComponent<MeshRenderer>().materials[0].color;

		TouchManager.instance.HandleHighlights(new[] { Cell(0, 0), Cell(0, 1) });
		Assert.Same(config.highlightMaterial, Shown(Cell(0, 1)));
		Assert.Equal(2, Object.FindObjectsOfType<ParticleGridHighlight>().Length);
		TouchManager.instance.HandleHighlights(new[] { Cell(0, 0), Cell(1, 0) });
		Assert.Same(config.invalidHighlightMaterial, Shown(Cell(0, 0)));
		Assert.Equal(GridOptionConfig.instance.invalidColor, Tint());
		TouchManager.instance.selected = building;
		TouchManager.instance.HandleHighlights(new[] { Cell(0, 0), Cell(1, 0) });
		Assert.Same(config.highlightMaterial, Shown(Cell(1, 0)));
		Assert.Equal(GridOptionConfig.instance.validColor, Tint());

		Cell(0, 1).transform.position = new Vector3(0, 0, 5);
		EngineHost.Frame();
		Assert.Contains(Object.FindObjectsOfType<ParticleGridHighlight>(), p => p.transform.position == new Vector3(0, 0, 5));
		for (int i = 0; i < 40; i++) { TouchManager.instance.HandleHighlights(new[] { Cell(0, 0) }); EngineHost.Frame(); }
		Assert.Same(config.availableGridTypeChoices["grass"].material, Shown(Cell(0, 1)));
		Assert.Equal(GridOptionConfig.instance.normalColor, Tint());
		Assert.Same(config.highlightMaterial, Shown(Cell(0, 0)));
		EngineHost.RunSeconds(3f);
		Assert.Same(config.availableGridTypeChoices["grass"].material, Shown(Cell(0, 0)));
		Assert.Empty(Object.FindObjectsOfType<ParticleGridHighlight>());
	}

	[Fact]
	public void PointsRaiseTheirEventsAndTheDisplaysFollow()
	{
		GameObject scene = Town();
		pointManager.pointsPerLevel = 100f;
		Text text = Make("PointText").AddComponent<Text>();
		Image fill = Make("Fill").AddComponent<Image>();
		fill.gameObject.AddComponent<RectTransform>();
		GameObject displays = Make("Displays"); displays.SetActive(false);
		displays.AddComponent<PointDisplay>().valueText = text;
		LevelDisplay levelDisplay = displays.AddComponent<LevelDisplay>();
		levelDisplay.perLevelFill = fill; levelDisplay.baseX = 600f;
		displays.SetActive(true);
		int pointEvents = 0, levelEvents = 0;
		System.Action countPoints = () => pointEvents++, countLevels = () => levelEvents++;
		PointManager.ChangedPoints += countPoints; PointManager.ChangedLevel += countLevels;
		try {
			pointManager.ChangePoints(50f, false);
			pointManager.ChangePoints(0f, false);
			Assert.Equal((1, 1), (pointEvents, levelEvents));
			EngineHost.RunSeconds(1f);
			Assert.Equal("50", text.text);
			Assert.Equal(300f, fill.GetComponent<RectTransform>().sizeDelta.x, 3);

			BuildingObject building = Object.Instantiate(house).GetComponent<BuildingObject>();
			pointManager.rollChance = 0;
			pointManager.RollForPoints(building);
			Assert.Equal(50f, pointManager.points);
			pointManager.rollChance = 100;
			pointManager.RollForPoints(building);
			Assert.Equal(50f + pointManager.buildingRollPoints, pointManager.points);
		} finally {
			PointManager.ChangedPoints -= countPoints; PointManager.ChangedLevel -= countLevels;
		}
	}

	[Fact]
	public void BuildingsClaimOnlyFreeCellsOnTheGrid()
	{
		Town();
		EngineHost.Frame();
		BuildingObject a = Object.Instantiate(house).GetComponent<BuildingObject>(), b = Object.Instantiate(house).GetComponent<BuildingObject>();
		a.footprint = new[] { Vector2.zero, new Vector2(1, 0) };
		Assert.True(GridManager.instance.AttemptPlaceGridObject(a, new[] { new Vector2(0, 0), new Vector2(1, 0) }));
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Fireworks"));
		Assert.False(GridManager.instance.AttemptPlaceGridObject(b, new[] { new Vector2(1, 0) }));
		Assert.False(GridManager.instance.AttemptPlaceGridObject(b, new[] { new Vector2(3, 0) }));
		Assert.Empty(b.GetGridLocation());

		// A quarter turn swings the footprint from (1,0) to (0,-1), off the grid, so the turn is undone; from row 1 it fits.
		a.Rotate(90f, true);
		Assert.Equal(0f, a.targetRotation);
		Assert.True(GridManager.instance.AttemptPlaceGridObject(a, new[] { new Vector2(0, 1), new Vector2(1, 1) }));
		Assert.Null(Cell(0, 0).Occupier);
		a.Rotate(90f, true);
		Assert.Equal(new[] { Cell(0, 1), Cell(0, 0) }, a.GetGridLocation());
		Assert.Null(Cell(1, 1).Occupier);
		Assert.True(CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Car));
		Assert.False(CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Car));
		Assert.True(CreationManager.instance.AttemptAddType(CreationManager.ObjectType.Building));
	}
}
