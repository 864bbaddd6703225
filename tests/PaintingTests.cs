using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Colouring and finger painting, with the scene joined as the editor joins it: pictures with reveal prefabs under
/// ColouringManager; FingerPainting on its pad under the UI camera, with stroke cameras, panels and the done button;
/// FingerGestures turning the mouse into finger events; rooms, music and the store.</summary>
public class PaintingTests : WorldTest, System.IDisposable
{
	const int Ball = (int)ColouringManager.PictureId.Ball, Cat = (int)ColouringManager.PictureId.Cat;
	static readonly Vector2 Centre = new Vector2(400, 300);
	ColouringManager manager;
	FingerPainting fp;
	UICamera uiCam;
	GameObject prefabs, paintPanel, galleryPanel, roomPanel, rooms;
	ButtonPaintingDone done;
	IAPManager iap;

	// Unity disables a scene's behaviours when it goes; the world reset does not, so the painting lets go of the
	// FingerGestures events here.
	public new void Dispose()
	{
		if (fp != null && fp.gameObject.activeInHierarchy) fp.enabled = false;
		base.Dispose();
	}

	static GameObject Inactive(string name, Transform parent = null) { GameObject go = Make(name, parent); go.SetActive(false); return go; }

	static Mesh Quad()
	{
		Mesh m = new Mesh();
		m.vertices = new[] { new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0) };
		m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		return m;
	}

	static Material Mat(string shader) { return new Material(Shader.Find(shader)); }

	GameObject Model(string name, bool animal)
	{
		GameObject m = Make(name, prefabs.transform);
		m.AddComponent<MeshFilter>().sharedMesh = Quad();
		m.AddComponent<MeshRenderer>().sharedMaterial = Mat("Toon");
		if (animal) m.AddComponent<Animator>();
		Make("uvCamera", m.transform);
		return m;
	}

	void NewManager()
	{
		GameObject go = Inactive("ColouringManager");
		foreach (int id in new[] { Ball, Cat }) {
			ColouringManager.ColouringInfo info = Make(id.ToString(), go.transform).AddComponent<ColouringInfoData>().data;
			info.pictureId = (ColouringManager.PictureId)id;
			info.name = info.pictureId.ToString();
			info.alwaysClear = info.isFree = id == Cat;
			info.revealObjectPrefab = Model(info.name + "Model", id == Cat);
			info.colouringLineThumb = new Texture2D(4, 4);
		}
		manager = go.AddComponent<ColouringManager>();
		go.SetActive(true);
	}

	static T Button<T>(string name, Transform parent, float y) where T : Component
	{
		GameObject b = Make(name, parent);
		b.transform.position = new Vector3(1.2f, y, 0);
		b.transform.localScale = Vector3.one * 0.2f;
		b.AddComponent<BoxCollider>();
		return b.AddComponent<T>();
	}

	static void Press(Vector2 at) { EngineHost.MouseDown(at); EngineHost.Frame(); }
	static void Move(Vector2 to) { EngineHost.MouseMove(to); EngineHost.Frame(); }
	static void Release() { EngineHost.MouseUp(); EngineHost.Frame(); }
	static void Click(Vector2 at) { Press(at); Release(); }
	void Click(Component c) { Click((Vector2)uiCam.GetComponent<Camera>().WorldToScreenPoint(c.transform.position)); }

	static UIPanel Panel(GameObject go) { return go.AddComponent<UIPanel>(); }

	void Build()
	{
		EngineHost.SetScreenSize(800, 600);
		EngineHost.NameLayer(8, "InklineModel");
		EngineHost.NameLayer(9, "MagicPaintingModel");
		EngineHost.NameLayer(10, "InklinePreview");
		UnityEngine.Screen.autorotateToPortrait = false;
		prefabs = Inactive("Prefabs");
		NewManager();
		Make("Music").AddComponent<MusicManager>().tracks = new[] { new AudioClip("home", 60) };
		Make("FingerGestures").AddComponent<FingerGestures>();
		iap = Make("IAP").AddComponent<IAPManager>();

		GameObject root = Make("UI Root (2D)");
		root.transform.position = new Vector3(0, 0, -10);
		Camera cam = root.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1;
		uiCam = root.AddComponent<UICamera>();
		paintPanel = Inactive("PaintPanel", root.transform);
		galleryPanel = Inactive("GalleryPanel", root.transform);
		roomPanel = Inactive("RoomPanel", root.transform);

		GameObject strokeRoot = Make("StrokeCameraRoot");
		strokeRoot.transform.position = new Vector3(100, 0, 0);
		foreach (Camera c in new[] { strokeRoot.AddComponent<Camera>(), Make("StrokeCamera1", strokeRoot.transform).AddComponent<Camera>() }) {
			c.targetTexture = new RenderTexture(8, 8, 0, RenderTextureFormat.ARGB32);
			c.backgroundColor = Color.green;
		}
		GameObject back = Make("StrokeBackground", strokeRoot.transform);
		back.AddComponent<MeshFilter>().sharedMesh = Quad();
		back.AddComponent<MeshRenderer>().sharedMaterial = Mat("Unlit");

		GameObject pad = Make("FingerPainting", paintPanel.transform);
		pad.transform.position = Vector3.zero;
		pad.AddComponent<MeshFilter>().sharedMesh = Quad();
		pad.AddComponent<MeshRenderer>().sharedMaterial = Mat("FingerPainting");
		pad.AddComponent<MeshCollider>();
		pad.SetActive(false);
		fp = pad.AddComponent<FingerPainting>();
		fp.strokeCameraRoot = strokeRoot;
		fp.uiCamera = cam;
		fp.dynamicPointLight = Make("PointLight").AddComponent<Light>();
		fp.homeButtonCollider = Button<BoxCollider>("Home", paintPanel.transform, 0.8f);
		fp.magicWandProgressBar = Make("Bar", paintPanel.transform).AddComponent<MagicWandProgressBar>();
		fp.revealLight = Make("RevealLight", prefabs.transform);
		fp.UnlitMagicMaterial = Mat("UnlitMagic");
		fp.magnifierCheckbox = Make("Magnifier", paintPanel.transform).AddComponent<UIToggle>();
		fp.confirmClearPopup = Inactive("ConfirmClear", paintPanel.transform);
		fp.particleTrail = Make("Trail").AddComponent<ParticleSystem>();
		fp.spawner = Make("Spawner").AddComponent<SimpleSpawner>();
		fp.returnToGallerySwitch = Make("ToGallery", paintPanel.transform).AddComponent<NGUISwitchMenu>();
		fp.returnToGallerySwitch.currentPanel = Panel(paintPanel);
		fp.returnToGallerySwitch.nextPanel = Panel(galleryPanel);
		fp.RevealPanel = Inactive("RevealPanel", paintPanel.transform);
		fp.regularBrushMaterialTemplate = Mat("Brush");
		fp.magicBrushMaterial = Mat("MagicBrush");
		fp.strokeShader = Shader.Find("Stroke");
		fp.magicBrushStrokeShader = Shader.Find("MagicStroke");
		fp.transparentZero16x16 = new Texture2D(16, 16);
		fp.defaultWhiteBackgroundTexture = new Texture2D(4, 4);
		fp.sparkleClips = new[] { new AudioClip("sparkle") };
		for (int i = 0; i < fp.colourSets.Length; i++) fp.colourSets[i] = new FingerPainting.ColourSet();
		pad.SetActive(true);

		done = Button<ButtonPaintingDone>("Done", paintPanel.transform, 0.4f);
		done.currentPanel = paintPanel.GetComponent<UIPanel>();
		done.nextPanel = Panel(roomPanel);

		rooms = Make("Rooms");
		DorteroSceneManager scenes = rooms.AddComponent<DorteroSceneManager>();
		scenes.sceneObjects = new[] { "Playroom", "DressingRoom", "Lab", "Garden" }.Select(n => Make(n, rooms.transform)).ToArray();
		scenes.sceneCameras = scenes.sceneObjects.Select(r => r.AddComponent<Camera>()).ToArray();
	}

	void Open(int picture, bool locked = false)
	{
		Build();
		fp.OnSelectPicture(picture, locked);
		paintPanel.SetActive(true);
		EngineHost.Frame();
	}

	Transform Strokes { get { return fp.strokeCameraRoot.transform; } }

	int Dabs()
	{
		Mesh m = (Mesh)typeof(FingerPainting).GetField("currentStrokeMesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fp);
		return m.vertices.Length / 4;
	}

	static string PictureFile(string name) { return Path.Combine(Application.persistentDataPath, "Pictures", name + ".png"); }

	static Color32 Pixel(Texture t)
	{
		RenderTexture.active = (RenderTexture)t;
		Texture2D copy = new Texture2D(t.width, t.height);
		copy.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
		return copy.GetPixels32()[0];
	}

	[Fact]
	public void SavedColouringIsWrittenThenLoadedOntoTheRevealModelByALaterRun()
	{
		Build();
		Texture2D tex = new Texture2D(4, 4) { name = "Painted" };
		tex.SetPixels32(Enumerable.Repeat(new Color32(255, 0, 0, 255), 16).ToArray());
		manager.UpdateColouredImage(Ball, tex, 0.7f);
		Assert.True(File.Exists(PictureFile("Ball")));
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("Magic_Ball"));

		string earlierRun = Application.persistentDataPath;
		EngineHost.Reset();
		EngineHost.SetPersistentDataPath(earlierRun);
		prefabs = Inactive("Prefabs");
		NewManager();
		EngineHost.Frames(2);
		Texture loaded = manager.GetColouredPicture(Ball);
		Assert.Equal("ColouredImage_Loaded_Ball", loaded.name);
		Assert.Equal(new Color32(255, 0, 0, 255), Pixel(loaded));
		Assert.Equal(0.7f, manager.GetColouringInfo(Ball).MagicLevel);
		Assert.Same(loaded, manager.GetColouringInfo(Ball).revealObjectPrefab.GetComponent<Renderer>().sharedMaterial.GetTexture("_ColouringTex"));

		manager.UpdateColouredImage(Cat, new Texture2D(2, 2), 0f);
		Assert.NotNull(manager.GetColouredPicture(Cat));
		Assert.True(File.Exists(PictureFile("Cat")));
	}

	[Fact]
	public void FingerOnThePadPaintsStrokesOfDabsAndClearRemovesThem()
	{
		Open(Ball);
		Press(Centre);
		Assert.NotNull(Strokes.Find("Stroke0"));
		Assert.Equal(fp.magicPerTap, fp.magicWandProgressBar.currentValue, 4);
		Move(Centre + new Vector2(100, 0));
		Assert.Equal(17, Dabs()); // 100 px of a 600 px pad, one dab per 0.01 of UV
		Move(Centre + new Vector2(102, 0));
		Assert.Equal(10, Dabs()); // never fewer than 10
		Assert.Equal(fp.magicPerTap + 2 * fp.magicPerSecondDrawing / 60f, fp.magicWandProgressBar.currentValue, 4);
		Release();

		Press(new Vector2(20, 300));
		Move(Centre);
		Release();
		Assert.Null(Strokes.Find("Stroke1"));

		fp.brushColour = new Color(0, 0, 0, 0);
		EngineHost.KeyDown(KeyCode.LeftControl);
		EngineHost.Frame();
		EngineHost.KeyUp(KeyCode.LeftControl);
		EngineHost.Frame();
		Assert.Same(fp.magicBrushStrokeShader, Strokes.Find("Stroke1").GetComponent<Renderer>().sharedMaterial.shader);

		fp.Clear();
		EngineHost.Frame();
		Assert.Equal(new[] { "StrokeCamera1", "StrokeBackground" }, Strokes.Cast<Transform>().Select(t => t.name).ToArray());
		Assert.Equal(0f, fp.magicWandProgressBar.currentValue);
		Assert.Equal(0f, fp.magicWandProgressBar.shownValue);
	}

	[Fact]
	public void FirstTapAfterEnablingIsIgnoredAndLaterTapsPaintOneDab()
	{
		Open(Ball);
		Click(Centre);
		Assert.Equal(1, Strokes.childCount - 2); // the finger-down's stroke only
		Click(Centre);
		Assert.Equal(3, Strokes.childCount - 2); // finger-down, then the tap's own stroke
		Assert.Equal(1, Dabs());
	}

	[Fact]
	public void AwakeBuildsTheTwelvePalettesFromTheWebSafeTableAndGreyRamps()
	{
		Open(Ball);
		FingerPainting.ColourSet[] sets = fp.colourSets;
		Assert.Equal(81, fp.webSafe81Colours.Length);
		Assert.Equal(NGUITools.ParseColor("660000", 0), sets[0].colours[0]);
		Assert.Equal(NGUITools.ParseColor("996633", 0), sets[2].colours[0]);
		Assert.Equal(NGUITools.ParseColor("FF00FF", 0), sets[8].colours[7]);
		Assert.Equal(new[] { 3, 4, 3, 3, 3, 3, 3, 3, 3, 6, 2, 3 }, sets.Select(s => s.baseColourIndex).ToArray());
		Assert.Equal((Color)new Color32(255, 255, 255, 255), sets[9].colours[0]);
		Assert.Equal((Color)new Color32(0, 0, 0, 255), sets[9].colours[7]);
		Assert.Equal((Color)new Color32(127, 127, 127, 255), sets[10].colours[7]);
		Assert.Equal((Color)new Color32(204, 204, 204, 204), sets[11].colours[7]);
	}

	[Fact]
	public void FinishingSavesTheStrokeTargetWithTheMagicLevelUnlessLocked()
	{
		Open(Ball);
		fp.magicWandProgressBar.currentValue = 0.4f;
		fp.OnDrawingComplete();
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("Magic_Ball"));
		Assert.Equal(new Color32(0, 255, 0, 255), new WWW("file://" + PictureFile("Ball")).texture.GetPixels32()[0]);

		fp.OnSelectPicture(Cat, true);
		fp.OnDrawingComplete();
		Assert.False(File.Exists(PictureFile("Cat")));

		fp.OnSelectPicture(Cat, false);
		SendEmailOnClick email = Button<SendEmailOnClick>("Email", paintPanel.transform, -0.4f);
		email.fingerPainting = fp;
		Click(email);
		Assert.True(File.Exists(PictureFile("Cat")));
	}

	[Fact]
	public void EnablingForAPictureSpawnsItsCopiesCamerasAndTextures()
	{
		Build();
		Texture2D prepainted = new Texture2D(8, 8) { name = "Prepainted" };
		prepainted.SetPixels32(Enumerable.Repeat(new Color32(0, 0, 255, 255), 64).ToArray());
		manager.GetColouringInfo(Ball).prePaintedMagicBrushTex = prepainted;
		fp.OnSelectPicture(Ball, false);
		paintPanel.SetActive(true);
		EngineHost.Frame();

		Assert.False(fp.spawned3DModel.activeSelf);
		Assert.Equal(8, fp.spawned3DModelInkline.layer);
		Assert.Equal(9, fp.spawned3DModelMagic.layer);
		Assert.False(fp.spawned3DModelMagic.transform.Find("uvCamera").gameObject.activeSelf);
		Assert.NotNull(fp.spawnedCamera.transform.Find("RevealEffectCamera"));
		Camera magicCam = GameObject.Find("MagicTextureCamera").GetComponent<Camera>();
		Assert.False(magicCam.enabled);
		Assert.Same(fp.magicTexture, magicCam.targetTexture);
		Assert.Equal(new Color32(0, 0, 255, 255), Pixel(fp.magicTexture));
		Assert.Same(GameObject.Find("InklineCamera").GetComponent<Camera>().targetTexture, fp.GetComponent<Renderer>().material.GetTexture("_LinesTex"));
	}

	[Fact]
	public void DoneOnUnboughtPaidContentOpensTheContainerStore()
	{
		Open(Ball);
		Make("UnityIAP").AddComponent<UnityIAPManager>();
		GameObject holder = Make("ContainerStoreHolder");
		GameObject master = Inactive("Master", holder.transform);
		ContainerStoreMasterControl store = master.AddComponent<ContainerStoreMasterControl>();
		store.store = Make("Store", master.transform).AddComponent<ContainerStore>();
		store.ageGate = Make("AgeGate", master.transform);
		Click(done);
		Assert.True(master.activeSelf);
		Assert.False(uiCam.useMouse);
		Assert.Equal(0, PlayerPrefs.GetInt("PaintingsCount", 0));
		Assert.True(fp.homeButtonCollider.enabled);
	}

	[Fact]
	public void DoneRevealsTheModelThenReturnsToTheGallery()
	{
		Open(Ball);
		Click(done);
		Assert.Equal(1, PlayerPrefs.GetInt("PaintingsCount"));
		Assert.True(fp.spawned3DModel.activeSelf);
		Assert.False(uiCam.useMouse);
		Assert.True(File.Exists(PictureFile("Ball")));
		EngineHost.RunSeconds(8);
		Assert.True(galleryPanel.activeSelf);
		Assert.False(paintPanel.activeSelf);
		EngineHost.RunSeconds(1.1f);
		Assert.True(uiCam.useMouse && uiCam.useTouch);
	}

	[Fact]
	public void RevealOfAnAnimalReturnsToTheSelectedRoom()
	{
		Open(Cat);
		DorteroSceneManager.Instance.currentlySelectedScene = DorteroSceneManager.SceneId.Lab;
		Click(done);
		EngineHost.RunSeconds(20);
		Assert.Equal(new[] { false, false, true, false }, rooms.GetComponent<DorteroSceneManager>().sceneObjects.Select(r => r.activeSelf).ToArray());
		Assert.True(rooms.GetComponent<DorteroSceneManager>().sceneCameras[2].enabled);
		Assert.True(roomPanel.activeSelf);
		Assert.False(paintPanel.activeSelf);
		Assert.False(galleryPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void DoneWithoutTransitionShowsTheRevealAtOnce()
	{
		Open(Ball);
		done.withTransition = false;
		Click(done);
		Assert.Equal(1, PlayerPrefs.GetInt("PaintingsCount"));
		Assert.True(fp.RevealPanel.activeSelf && fp.spawned3DModel.activeSelf);
		Assert.False(fp.GetComponent<MeshRenderer>().enabled);
		Assert.True(paintPanel.activeSelf);
	}

	// A picture button prefab: lock, overlay texture and label under the button.
	T PictureButton<T>(Transform parent, UIPanel from) where T : NGUISwitchMenu
	{
		T b = Button<T>("Button", Make("PictureButton", parent).transform, 0.5f);
		b.transform.localPosition = Vector3.zero;
		Make("Lock", b.transform).AddComponent<UISprite>();
		Make("Lock", b.transform).AddComponent<UITexture>();
		Make("TopLayerTexture", b.transform).AddComponent<UITexture>().material = Mat("Overlay");
		Make("Label", b.transform).AddComponent<UILabel>();
		b.currentPanel = from;
		b.nextPanel = paintPanel.GetComponent<UIPanel>();
		return b;
	}

	[Fact]
	public void GalleryBuildsLockedPictureButtonsThatOpenThePictureOrTheAgeGate()
	{
		Build();
		iap.ageGate = Inactive("AgeGate");
		GalleryButtonConstructor gallery = galleryPanel.AddComponent<GalleryButtonConstructor>();
		gallery.grid = Make("Grid", galleryPanel.transform).AddComponent<UIGrid>();
		gallery.grid.transform.position = new Vector3(-1, 0.5f, 0);
		gallery.grid.cellWidth = 0.5f;
		gallery.scrollPanel = Make("Scroll", galleryPanel.transform);
		gallery.scrollPanel.AddComponent<UIScrollView>();
		PaintingButton prefab = PictureButton<PaintingButton>(prefabs.transform, Panel(galleryPanel));
		prefab.fingerPainting = fp;
		prefab.foregroundLock = Make("ForegroundLock", prefab.transform);
		gallery.buttonPrefab = prefab.transform.parent.gameObject;
		GalleryButton open = Button<GalleryButton>("Animals", Make("Menu", uiCam.transform).transform, 0f);
		open.galleryManager = gallery;
		open.pictures = new[] { ColouringManager.PictureId.Ball, ColouringManager.PictureId.Cat };
		open.packName = IAPManager.packIAP.AnimalGallery;
		Click(open);

		System.Func<bool[]> locks = () => gallery.grid.GetComponentsInChildren<PaintingButton>().Select(b => b.pictureIsLocked).ToArray();
		galleryPanel.SetActive(true);
		Assert.Equal(new[] { false, true }, locks());
		galleryPanel.SetActive(false);
		EngineHost.Frame();
		Assert.Equal(0, gallery.grid.transform.childCount);
		ContainerSceneSelect.isInContainer = true;
		try { galleryPanel.SetActive(true); } finally { ContainerSceneSelect.isInContainer = false; }
		Assert.Equal(new[] { true, false }, locks());
		galleryPanel.SetActive(false);
		EngineHost.Frame();
		PurchasingHost.MarkBought("AnimalGallery");
		galleryPanel.SetActive(true);
		Assert.Equal(new[] { false, false }, locks());

		EngineHost.Frame();
		PaintingButton[] buttons = gallery.grid.GetComponentsInChildren<PaintingButton>();
		Assert.Equal("Cat", buttons[1].GetComponentInChildren<UILabel>().text);
		buttons[1].pictureIsLocked = true;
		iap.isFreemium = true;
		Click(buttons[1]);
		Assert.False(iap.ageGate.activeSelf);
		iap.isFreemium = false;
		Click(buttons[1]);
		Assert.True(iap.ageGate.activeSelf);
		Click(buttons[0]);
		Assert.Equal(Ball, fp.GetPictureId());
		Assert.True(paintPanel.activeSelf && !galleryPanel.activeSelf);
	}

	[Fact]
	public void MenuButtonsTakeTheirPictureFromTheMenuAndOpenItLocked()
	{
		Build();
		GameObject unlocks = Inactive("Unlocks");
		unlocks.AddComponent<UnlockManager>().unlockProgression = new[] { ColouringManager.PictureId.Ball };
		unlocks.SetActive(true);
		GameObject menu = Make("Menu", uiCam.transform);
		menu.AddComponent<MenuConstructor>().pictures = new[] { ColouringManager.PictureId.Ball };
		PaintingSelectButton[] buttons = new[] { 0, 1 }.Select(i => PictureButton<PaintingSelectButton>(menu.transform, Panel(menu))).ToArray();
		buttons[1].pictureButtonIndex = 1;
		buttons[0].fingerPainting = fp;
		EngineHost.Frames(2);
		Assert.Null(buttons[1]);
		Assert.Equal("Ball", buttons[0].GetComponentInChildren<UILabel>().text);
		Assert.False(buttons[0].transform.Find("Lock").GetComponent<UITexture>().enabled);
		Click(buttons[0]);
		Assert.Equal(Ball, fp.GetPictureId());
		Assert.True(fp.isPictureLocked && paintPanel.activeSelf);
	}

	[Fact]
	public void ToolsSetTheBrushPatternAndLockedOrUnlockedSets()
	{
		Open(Ball);
		GameObject pencil = Make("Pencil", paintPanel.transform);
		Make("TintedPencilSprite", pencil.transform).AddComponent<UISprite>().color = Color.blue;
		PencilButtonSetBrushColour p = pencil.AddComponent<PencilButtonSetBrushColour>();
		p.OnClick();
		Assert.Equal(Color.blue, fp.brushColour);
		pencil.AddComponent<UIToggle>().value = true;
		p.onChange();
		Assert.Equal(-20f, pencil.transform.localPosition.x);
		p.isMagic = true;
		p.OnClick();
		Assert.Equal(new Color(0, 0, 0, 0), fp.brushColour);

		Texture2D first = new Texture2D(2, 2), second = new Texture2D(2, 2);
		GameObject pattern = Inactive("Pattern", paintPanel.transform);
		pattern.AddComponent<UITexture>();
		pattern.AddComponent<PatternSelect>().patterns = new[] { new PatternSelect.PatternInfo { texture = first, tiling = 3 }, new PatternSelect.PatternInfo { texture = second, tiling = 1 } };
		pattern.SetActive(true);
		EngineHost.Frame();
		Assert.Same(first, fp.regularBrushMaterial.GetTexture("_PatternTex"));
		Assert.Equal(new Vector2(3, 3), fp.regularBrushMaterial.GetTextureScale("_PatternTex"));
		pattern.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Assert.Same(second, pattern.GetComponent<UITexture>().mainTexture);

		GameObject[] sets = { Inactive("Locked"), Inactive("Unlocked") };
		GameObject switcher = Inactive("Switch");
		SwitchForIAP s = switcher.AddComponent<SwitchForIAP>();
		s.lockedVersion = new[] { sets[0] };
		s.unlockedVersion = new[] { sets[1] };
		iap.isFreemium = true;
		fp.isPictureLocked = true;
		switcher.SetActive(true);
		EngineHost.Frame();
		Assert.True(sets[0].activeSelf && !sets[1].activeSelf);
	}
}
