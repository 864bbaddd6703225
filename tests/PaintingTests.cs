/*
 * Builds the painting scene by hand, as the editor would join it, and checks colouring, finger
 * painting, saving, the reveal and the menu flow. Build sets an 800 by 600 screen, names layers 8
 * and 9, creates an inactive Prefabs holder, a ColouringManager for the Ball and Cat pictures, the
 * UI root camera with inactive paint, gallery and room panels, and two stroke cameras clearing to
 * green. It then wires a FingerPainting pad while the pad is inactive. Open builds, selects a
 * picture and shows the paint panel for one frame. Press, Move, Release and Click each run a frame
 * after their mouse event.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using PictureId = ColouringManager.PictureId;

/// <summary>Colouring and finger painting, in the scene as the editor joins it.</summary>
public class PaintingTests : WorldTest
{
	/// <summary>
	/// Picture ids as ints, for the manager and painting calls that take an int.
	/// </summary>
	const int Ball = (int)PictureId.Ball, Cat = (int)PictureId.Cat;
	/// <summary>
	/// The middle of the 800 by 600 screen; the orthographic UI camera of size 1 shows the 2-unit
	/// pad as 600 pixels wide, x 100 to 700, so this point is on it.
	/// </summary>
	static readonly Vector2 Centre = new Vector2(400, 300);
	ColouringManager manager;
	FingerPainting fp;
	UICamera uiCam;
	GameObject prefabs, paintPanel, galleryPanel, roomPanel;
	ButtonPaintingDone done;
	IAPManager iap;

	static GameObject Inactive(string name, Transform parent = null)
	{
		GameObject go = Make(name, parent);
		go.SetActive(false);
		return go;
	}
	static Material Mat(string shader) { return new Material(Shader.Find(shader)); }
	static UIPanel Panel(GameObject go) { return go.AddComponent<UIPanel>(); }

	/// <summary>
	/// A square from -1 to 1 in x and y, with UVs 0 to 1 and two triangles.
	/// </summary>
	static GameObject Quad(string name, Transform parent, string shader)
	{
		GameObject go = Make(name, parent);
		Mesh m = new Mesh();
		m.vertices = new[] { new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0) };
		m.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		go.AddComponent<MeshFilter>().sharedMesh = m;
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(shader);
		return go;
	}

	void NewManager()
	{
		// The manager object is inactive while the picture info children are added, so
		// ColouringManager wakes with them in place.
		GameObject go = Inactive("ColouringManager");
		foreach (int id in new[] { Ball, Cat }) {
			ColouringManager.ColouringInfo info = Make(id.ToString(), go.transform).AddComponent<ColouringInfoData>().data;
			info.pictureId = (PictureId)id;
			info.name = info.pictureId.ToString();
			info.alwaysClear = info.isFree = id == Cat; // the cat is an animal
			info.revealObjectPrefab = Quad(info.name + "Model", prefabs.transform, "Toon");
			// Only the cat model gets an Animator; the ball gets a blue pre-painted magic brush
			// texture.
			if (id == Cat) info.revealObjectPrefab.AddComponent<Animator>();
			else info.prePaintedMagicBrushTex = Filled(new Color32(0, 0, 255, 255));
			// Each reveal model has a uvCamera child five units in front of it.
			Make("uvCamera", info.revealObjectPrefab.transform).transform.localPosition = new Vector3(0, 0, -5);
		}
		manager = go.AddComponent<ColouringManager>();
		go.SetActive(true);
	}

	static T Button<T>(string name, Transform parent, float y) where T : Component
	{
		GameObject b = Make(name, parent);
		b.transform.position = new Vector3(1.2f, y, 0);
		// At x 1.2 with scale 0.2 the button lies right of the pad, which ends at x 1, but inside
		// the view, which reaches about x 1.33.
		b.transform.localScale = Vector3.one * 0.2f;
		b.AddComponent<BoxCollider>();
		return b.AddComponent<T>();
	}

	static void Press(Vector2 at) { EngineHost.MouseDown(at); EngineHost.Frame(); }
	static void Move(Vector2 to) { EngineHost.MouseMove(to); EngineHost.Frame(); }
	static void Release() { EngineHost.MouseUp(); EngineHost.Frame(); }
	static void Click(Vector2 at) { Press(at); Release(); }
	/// <summary>
	/// Projects the component's position through the UI camera into screen pixels and clicks there.
	/// </summary>
	void Click(Component c) { Click((Vector2)uiCam.GetComponent<Camera>().WorldToScreenPoint(c.transform.position)); }

	void Build()
	{
		EngineHost.SetScreenSize(800, 600);
		EngineHost.NameLayer(8, "InklineModel");
		// The spawned inkline and magic model copies are expected on these two layers.
		EngineHost.NameLayer(9, "MagicPaintingModel");
		Screen.autorotateToPortrait = false;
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
		// Stroke cameras sit far from the UI camera's view; their green background shows up as the
		// saved picture's colour.
		strokeRoot.transform.position = new Vector3(100, 0, 0);
		foreach (Camera c in new[] { strokeRoot.AddComponent<Camera>(), Make("StrokeCamera1", strokeRoot.transform).AddComponent<Camera>() }) {
			c.targetTexture = new RenderTexture(8, 8, 0, RenderTextureFormat.ARGB32);
			c.backgroundColor = Color.green;
		}
		Quad("StrokeBackground", strokeRoot.transform, "Unlit");

		GameObject pad = Quad("FingerPainting", paintPanel.transform, "FingerPainting");
		pad.transform.position = Vector3.zero;
		pad.AddComponent<MeshCollider>();
		// The pad stays inactive while its references are set and is activated only after all are
		// in place.
		pad.SetActive(false);
		fp = pad.AddComponent<FingerPainting>();
		fp.strokeCameraRoot = strokeRoot;
		fp.uiCamera = cam;
		fp.dynamicPointLight = Make("PointLight").AddComponent<Light>();
		fp.homeButtonCollider = Make("Home", paintPanel.transform).AddComponent<BoxCollider>();
		fp.magicWandProgressBar = Make("Bar").AddComponent<MagicWandProgressBar>();
		fp.magicWandProgressBar.fill = Make("Fill").transform;
		fp.revealLight = Make("RevealLight", prefabs.transform);
		fp.UnlitMagicMaterial = Mat("UnlitMagic");
		fp.magnifierCheckbox = Make("Magnifier").AddComponent<UIToggle>();
		fp.confirmClearPopup = Inactive("ConfirmClear");
		fp.particleTrail = Make("Trail").AddComponent<ParticleSystem>();
		fp.spawner = Make("Spawner").AddComponent<SimpleSpawner>();
		fp.returnToGallerySwitch = Make("ToGallery").AddComponent<NGUISwitchMenu>();
		fp.returnToGallerySwitch.currentPanel = Panel(paintPanel);
		fp.returnToGallerySwitch.nextPanel = Panel(galleryPanel);
		fp.RevealPanel = Inactive("RevealPanel", paintPanel.transform);
		fp.regularBrushMaterialTemplate = Mat("Brush");
		fp.magicBrushMaterial = Mat("MagicBrush");
		fp.magicBrushStrokeShader = Shader.Find("MagicStroke");
		fp.sparkleClips = new[] { new AudioClip("sparkle") };
		// Empty colour sets are filled in here; the palette test expects their colours once the
		// pad is active.
		for (int i = 0; i < fp.colourSets.Length; i++) fp.colourSets[i] = new FingerPainting.ColourSet();
		pad.SetActive(true);

		done = Button<ButtonPaintingDone>("Done", paintPanel.transform, 0.4f);
		done.currentPanel = paintPanel.GetComponent<UIPanel>();
		done.nextPanel = Panel(roomPanel);

		GameObject rooms = Make("Rooms");
		DorteroSceneManager scenes = rooms.AddComponent<DorteroSceneManager>();
		scenes.sceneObjects = new[] { "Playroom", "DressingRoom", "Lab", "Garden" }.Select(n => Make(n, rooms.transform)).ToArray();
		// Rooms in order Playroom, DressingRoom, Lab and Garden, each with its own camera; Lab is
		// index 2.
		scenes.sceneCameras = scenes.sceneObjects.Select(r => r.AddComponent<Camera>()).ToArray();
	}

	void Open(int picture)
	{
		Build();
		fp.OnSelectPicture(picture, false);
		paintPanel.SetActive(true);
		EngineHost.Frame();
	}

	Transform Strokes { get { return fp.strokeCameraRoot.transform; } }

	int Dabs()
	{
		// Reads the private current stroke mesh by reflection; each dab is a quad of four
		// vertices.
		Mesh m = (Mesh)typeof(FingerPainting).GetField("currentStrokeMesh", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fp);
		return m.vertices.Length / 4;
	}

	static string PictureFile(string name) { return Path.Combine(Application.persistentDataPath, "Pictures", name + ".png"); }

	static Color32 Pixel(Texture t)
	{
		// The render texture is made active so that ReadPixels copies from it; the first pixel is
		// returned.
		RenderTexture.active = (RenderTexture)t;
		Texture2D copy = new Texture2D(t.width, t.height);
		copy.ReadPixels(new Rect(0, 0, t.width, t.height), 0, 0);
		return copy.GetPixels32()[0];
	}

	static Texture2D Filled(Color32 c)
	{
		Texture2D t = new Texture2D(4, 4) { name = "Filled" };
		t.SetPixels32(Enumerable.Repeat(c, 16).ToArray());
		return t;
	}

	[Fact]
	public void SavedColouringIsLoadedOntoTheRevealModelByALaterRun()
	{
		Build();
		// UpdateColouredImage stores the magic level under Magic_Ball.
		manager.UpdateColouredImage(Ball, Filled(new Color32(255, 0, 0, 255)), 0.7f);
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("Magic_Ball"));

		string run = Application.persistentDataPath;
		// A later run with the same data path and a new manager loads the saved image from disk.
		EngineHost.Reset();
		EngineHost.SetPersistentDataPath(run);
		prefabs = Inactive("Prefabs");
		NewManager();
		EngineHost.Frames(2);
		Texture loaded = manager.GetColouredPicture(Ball);
		Assert.Equal("ColouredImage_Loaded_Ball", loaded.name);
		Assert.Equal(new Color32(255, 0, 0, 255), Pixel(loaded));
		Assert.Equal(0.7f, manager.GetColouringInfo(Ball).MagicLevel);
		// The loaded image is set as _ColouringTex on the reveal model's material.
		Assert.Same(loaded, manager.GetColouringInfo(Ball).revealObjectPrefab.GetComponent<Renderer>().sharedMaterial.GetTexture("_ColouringTex"));

		StringWriter log = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		manager.UpdateColouredImage(Cat, new Texture2D(2, 2), 0f); // unnamed: logged, still stored
		System.Console.SetOut(console);
		Assert.Contains("Must have a name", log.ToString());
		// The Cat picture file is still written, despite the logged message.
		Assert.True(File.Exists(PictureFile("Cat")));
	}

	[Fact]
	public void FingerPaintsStrokesTapsAndClearRemovesThem()
	{
		Open(Ball);
		Press(Centre);
		Assert.NotNull(Strokes.Find("Stroke0"));
		// Pressing on the pad starts Stroke0 and adds one tap's worth of magic.
		Assert.Equal(fp.magicPerTap, fp.magicWandProgressBar.currentValue, 4);
		Move(Centre + new Vector2(100, 0));
		Assert.Equal(17, Dabs()); // 1/6 of the pad, a dab per 0.01
		Move(Centre + new Vector2(102, 0));
		Assert.Equal(10, Dabs()); // never fewer than 10
		// The expected value adds two frames of drawing, one for each Move, at 1/60 s each.
		Assert.Equal(fp.magicPerTap + 2 * fp.magicPerSecondDrawing / 60f, fp.magicWandProgressBar.currentValue, 4);
		Release();

		Press(new Vector2(20, 300));
		Move(Centre);
		Release();
		// The press at x 20 falls left of the pad, which starts at x 100.
		Assert.Null(Strokes.Find("Stroke1")); // begun off the pad: dead

		fp.brushColour = new Color(0, 0, 0, 0);
		EngineHost.KeyDown(KeyCode.LeftControl);
		EngineHost.Frame();
		// With the zero colour that the magic pencil sets, a frame with LeftControl held is
		// expected to start Stroke1 with the magic stroke shader.
		Assert.Same(fp.magicBrushStrokeShader, Strokes.Find("Stroke1").GetComponent<Renderer>().sharedMaterial.shader);
		EngineHost.KeyUp(KeyCode.LeftControl);
		EngineHost.Frame();

		Click(Centre);
		Assert.Equal(5, Strokes.childCount); // first tap: the finger-down's stroke only
		Click(Centre);
		Assert.Equal(7, Strokes.childCount); // and the tap's own
		// A tap leaves one dab in the current stroke.
		Assert.Equal(1, Dabs());

		fp.magicWandProgressBar.currentValue = 1.5f;
		Assert.Equal(1f, fp.magicWandProgressBar.fill.localScale.x); // shown clamped
		fp.Clear();
		EngineHost.Frame();
		// Clear removes every stroke, leaving only the second camera and the background under the
		// root.
		Assert.Equal(new[] { "StrokeCamera1", "StrokeBackground" }, Strokes.Cast<Transform>().Select(t => t.name).ToArray());
		// The magic bar is reset to zero as well.
		Assert.Equal(0f, fp.magicWandProgressBar.currentValue);
	}

	[Fact]
	public void AwakeBuildsPalettesFromWebSafeTableAndGreyRamps()
	{
		Open(Ball);
		FingerPainting.ColourSet[] sets = fp.colourSets;
		Assert.Equal(NGUITools.ParseColor("660000", 0), sets[0].colours[0]);
		Assert.Equal(NGUITools.ParseColor("FF00FF", 0), sets[8].colours[7]);
		// Each colour set is expected to mark one of its colours as the base, at these indices.
		Assert.Equal(new[] { 3, 4, 3, 3, 3, 3, 3, 3, 3, 6, 2, 3 }, sets.Select(s => s.baseColourIndex).ToArray());
		Assert.Equal(Color.white, sets[9].colours[0]);
		// The last set is expected to end with a grey of 204.
		Assert.Equal((Color)new Color32(204, 204, 204, 255), sets[11].colours[7]);
	}

	[Fact]
	public void FinishingSavesTheStrokesWithMagicLevelUnlessLocked()
	{
		Open(Ball);
		fp.magicWandProgressBar.currentValue = 0.4f;
		fp.OnDrawingComplete();
		// Finishing stores the bar's value as the picture's magic level.
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("Magic_Ball"));
		// The saved PNG's first pixel is the stroke cameras' green background.
		Assert.Equal(new Color32(0, 255, 0, 255), new WWW("file://" + PictureFile("Ball")).texture.GetPixels32()[0]);

		fp.OnSelectPicture(Cat, true);
		fp.OnDrawingComplete();
		// A locked picture is not saved.
		Assert.False(File.Exists(PictureFile("Cat")));

		fp.OnSelectPicture(Cat, false);
		SendEmailOnClick email = Button<SendEmailOnClick>("Email", paintPanel.transform, -0.4f);
		email.fingerPainting = fp;
		Click(email);
		// Clicking the email button on an unlocked picture saves it first.
		Assert.True(File.Exists(PictureFile("Cat")));
	}

	[Fact]
	public void EnablingSpawnsModelCopiesCamerasAndTextures()
	{
		Build();
		manager.GetColouringInfo(Ball).usePerspective = true;
		fp.OnSelectPicture(Ball, false);
		paintPanel.SetActive(true);
		EngineHost.Frame();
		Vector2[] uv2 = fp.spawned3DModel.GetComponent<MeshFilter>().sharedMesh.uv2;
		// With perspective on, the spawned model gets a second UV set; vertices 0 and 2 are
		// opposite corners, so their UVs sum to (1,1).
		Assert.True(uv2[0].x < 0.5f && uv2[0].y < 0.5f);
		Assert.Equal(new Vector2(1, 1), uv2[0] + uv2[2]);
		Assert.False(fp.spawned3DModel.activeSelf);
		// The inkline and magic copies go onto layers 8 and 9, and the magic copy's uvCamera is
		// switched off.
		Assert.Equal(8, fp.spawned3DModelInkline.layer);
		Assert.Equal(9, fp.spawned3DModelMagic.layer);
		Assert.False(fp.spawned3DModelMagic.transform.Find("uvCamera").gameObject.activeSelf);
		Assert.Same(fp.magicTexture, GameObject.Find("MagicTextureCamera").GetComponent<Camera>().targetTexture);
		// The magic texture camera renders the Ball's blue pre-painted brush texture.
		Assert.Equal(new Color32(0, 0, 255, 255), Pixel(fp.magicTexture));
		// The pad's _LinesTex is the inkline camera's render target.
		Assert.Same(GameObject.Find("InklineCamera").GetComponent<Camera>().targetTexture, fp.GetComponent<Renderer>().material.GetTexture("_LinesTex"));
	}

	[Fact]
	public void DoneOnUnboughtPaidContentOpensTheStore()
	{
		Open(Ball);
		Make("UnityIAP").AddComponent<UnityIAPManager>();
		GameObject master = Inactive("Master", Make("ContainerStoreHolder").transform);
		ContainerStoreMasterControl store = master.AddComponent<ContainerStoreMasterControl>();
		store.store = Make("Store", master.transform).AddComponent<ContainerStore>();
		store.ageGate = Make("AgeGate", master.transform);
		Click(done);
		Assert.True(master.activeSelf);
		Assert.False(uiCam.useMouse);
		// For paid content that is not bought, Done opens the store, turns off mouse input and
		// counts no painting.
		Assert.Equal(0, PlayerPrefs.GetInt("PaintingsCount", 0));
	}

	[Fact]
	public void DoneRevealsAtOnceOrThroughTweensBackToGallery()
	{
		Open(Ball);
		fp.OnClickMagicNoTransition(done);
		Assert.True(fp.RevealPanel.activeSelf && fp.spawned3DModel.activeSelf && paintPanel.activeSelf);
		// The direct call shows the reveal panel and the model at once and hides the pad's
		// renderer.
		Assert.False(fp.GetComponent<MeshRenderer>().enabled);

		Click(done);
		// The direct call and then the click give a count of two.
		Assert.Equal(2, PlayerPrefs.GetInt("PaintingsCount"));
		Assert.False(uiCam.useMouse);
		EngineHost.RunSeconds(8);
		// After the reveal tweens the gallery panel is shown; input comes back about a second
		// later.
		Assert.True(galleryPanel.activeSelf && !paintPanel.activeSelf);
		EngineHost.RunSeconds(1.1f);
		Assert.True(uiCam.useMouse && uiCam.useTouch);

		manager.GetColouringInfo(Ball).revealEffectEnabled = false; // no model: straight to the next panel
		galleryPanel.SetActive(false);
		paintPanel.SetActive(true);
		EngineHost.Frame();
		fp.OnClickMagicNoTransition(done);
		Assert.True(roomPanel.activeSelf && !paintPanel.activeSelf);
	}

	[Fact]
	public void AnimalRevealReturnsToTheSelectedRoom()
	{
		Open(Cat);
		DorteroSceneManager rooms = DorteroSceneManager.Instance;
		rooms.currentlySelectedScene = DorteroSceneManager.SceneId.Lab;
		uiCam.useTouch = false; // a mouse-only scene stays so
		Click(done);
		EngineHost.RunSeconds(20);
		// After the animal reveal the mouse is back, and touch stays off as it was.
		Assert.True(uiCam.useMouse && !uiCam.useTouch);
		bool[] lab = { false, false, true, false };
		// Only Lab, the selected room, is active with its camera enabled.
		Assert.Equal(lab, rooms.sceneObjects.Select(r => r.activeSelf).ToArray());
		Assert.Equal(lab, rooms.sceneCameras.Select(c => c.enabled).ToArray());
		Assert.True(roomPanel.activeSelf && !paintPanel.activeSelf && !galleryPanel.activeSelf);
	}

	// A picture button prefab: lock, overlay and label under the button.
	T PictureButton<T>(Transform parent, UIPanel from) where T : NGUISwitchMenu
	{
		// The picture button is built under a parent, as a prefab would be, with Lock,
		// TopLayerTexture and Label children.
		T b = Button<T>("Button", Make("PictureButton", parent).transform, 0.5f);
		b.transform.localPosition = Vector3.zero;
		Make("Lock", b.transform).AddComponent<UISprite>().gameObject.AddComponent<UITexture>();
		Make("TopLayerTexture", b.transform).AddComponent<UITexture>().material = Mat("Overlay");
		Make("Label", b.transform).AddComponent<UILabel>();
		b.currentPanel = from;
		b.nextPanel = paintPanel.GetComponent<UIPanel>();
		return b;
	}

	[Fact]
	public void GalleryButtonsOpenThePictureOrTheAgeGate()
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
		open.pictures = new[] { (PictureId)Ball, (PictureId)Cat };
		open.packName = IAPManager.packIAP.AnimalGallery;
		open.isPremiumIncluded = true;
		Click(open);
		PaintingButton[] buttons = null;
		// Hiding and showing the gallery rebuilds its buttons; the lock sprite states are returned
		// in grid order.
		bool[] Reopen()
		{
			galleryPanel.SetActive(false);
			EngineHost.Frame();
			galleryPanel.SetActive(true);
			EngineHost.Frame();
			buttons = gallery.grid.GetComponentsInChildren<PaintingButton>();
			return buttons.Select(b => b.transform.Find("Lock").GetComponent<UISprite>().enabled).ToArray();
		}
		Assert.Equal(new[] { false, true }, Reopen()); // unbought: only the first is open
		Assert.Equal(new[] { "Ball", "Cat" }, buttons.Select(b => b.GetComponentInChildren<UILabel>().text).ToArray());
		Click(buttons[1]);
		// Clicking a locked button opens the age gate instead of the picture.
		Assert.True(iap.ageGate.activeSelf);
		Assert.False(paintPanel.activeSelf);
		iap.usesCredits = true;
		// With credits in use, both pictures are open.
		Assert.Equal(new[] { false, false }, Reopen());
		iap.usesCredits = false;
		PurchasingHost.MarkBought("Premium"); // in this gallery through isPremiumIncluded
		Assert.Equal(new[] { false, false }, Reopen());
		manager.GetColouringInfo(Ball).usePerspective = true; // a perspective button with no foreground lock opens too
		prefab.foregroundLock = null;
		prefab.thumbnailCamera = Make("ThumbnailCamera").transform;
		prefab.cornerColours = new[] { Color.white };
		prefab.gameObject.AddComponent<UITexture>();
		Reopen();
		// The first button now opens Ball and switches from the gallery to the paint panel.
		Click(buttons[0]);
		Assert.Equal(Ball, fp.GetPictureId());
		Assert.True(paintPanel.activeSelf && !galleryPanel.activeSelf);
		EngineHost.Frame();
		// One frame later the gallery grid is empty.
		Assert.Equal(0, gallery.grid.transform.childCount);
	}

	[Fact]
	public void MenuButtonsOpenTheirPictureLocked()
	{
		Build();
		GameObject unlocks = Inactive("Unlocks");
		unlocks.AddComponent<UnlockManager>().unlockProgression = new[] { (PictureId)Ball };
		unlocks.SetActive(true);
		GameObject menu = Make("Menu", uiCam.transform);
		menu.transform.position = Vector3.zero;
		menu.AddComponent<MenuConstructor>().pictures = new[] { (PictureId)Ball };
		PaintingSelectButton button = PictureButton<PaintingSelectButton>(menu.transform, Panel(menu));
		button.fingerPainting = fp;
		PictureButton<PaintingSelectButton>(menu.transform, button.currentPanel).pictureButtonIndex = 1;
		EngineHost.Frames(2);
		// The second button has index 1, but the menu lists one picture, so it removes itself.
		Assert.Equal(1, menu.transform.childCount); // the surplus button removed itself
		Assert.Equal("Ball", button.GetComponentInChildren<UILabel>().text);
		// Ball is in the unlock progression, so its lock texture is hidden.
		Assert.False(button.transform.Find("Lock").GetComponent<UITexture>().enabled);
		Click(button);
		Assert.Equal(Ball, fp.GetPictureId());
		// A menu button opens its picture locked.
		Assert.True(fp.isPictureLocked && paintPanel.activeSelf);
	}

	[Fact]
	public void ToolsSetBrushColourPatternAndLockedSet()
	{
		Open(Ball);
		GameObject pencil = Make("Pencil");
		Make("TintedPencilSprite", pencil.transform).AddComponent<UISprite>().color = Color.blue;
		PencilButtonSetBrushColour p = pencil.AddComponent<PencilButtonSetBrushColour>();
		p.OnClick();
		// The pencil takes its colour from its tinted sprite.
		Assert.Equal(Color.blue, fp.brushColour);
		GameObject particles = Make("Particles");
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<MeshRenderer>().sharedMaterial = Mat("Particle");
		particles.AddComponent<ParticlePaintSystem>().colours = new[] { Color.magenta };
		fp.paintingParticles = particles;
		GameObject particleButton = Inactive("ParticleButton");
		UITexture shown = particleButton.AddComponent<UITexture>();
		Texture2D second = new Texture2D(2, 2);
		particleButton.AddComponent<ParticlePaintingButton>().particleTex = second;
		particleButton.SetActive(true);
		// When enabled, the particle button shows the current brush colour.
		Assert.Equal(Color.blue, shown.color);
		particleButton.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Assert.Same(second, particles.GetComponent<Renderer>().sharedMaterial.mainTexture);
		pencil.AddComponent<UIToggle>().value = true;
		p.onChange();
		// Turning the pencil's toggle on moves the pencil to x -20.
		Assert.Equal(-20f, pencil.transform.localPosition.x);
		p.isMagic = true;
		p.OnClick();
		Assert.Equal(new Color(0, 0, 0, 0), fp.brushColour);
		particleButton.SetActive(false);
		particleButton.SetActive(true);
		Assert.Equal(Color.magenta, shown.color); // magic: a colour of the particles

		fp.OnDrawingComplete(); // the reveal model's material takes the painting
		GameObject catGirl = Make("CatGirlTexture");
		catGirl.AddComponent<UITexture>().material = Mat("Unlit");
		catGirl.AddComponent<SetButtonColouringTexture>().materialToStealFrom = manager.GetColouringInfo(Ball).revealObjectPrefab.GetComponent<Renderer>().sharedMaterial;
		EngineHost.Frame();
		// The button copies the coloured picture from the reveal model's material into its own
		// _MainTex.
		Assert.Same(manager.GetColouredPicture(Ball), catGirl.GetComponent<UITexture>().material.GetTexture("_MainTex"));

		GameObject pattern = Inactive("Pattern");
		pattern.AddComponent<UITexture>();
		pattern.AddComponent<PatternSelect>().patterns = new[] { new PatternSelect.PatternInfo { tiling = 3 }, new PatternSelect.PatternInfo { texture = second } };
		pattern.SetActive(true);
		EngineHost.Frame();
		// On enable the first pattern's tiling of 3 is applied to the brush material.
		Assert.Equal(new Vector2(3, 3), fp.regularBrushMaterial.GetTextureScale("_PatternTex"));
		pattern.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		// A click switches to the second pattern's texture.
		Assert.Same(second, fp.regularBrushMaterial.GetTexture("_PatternTex"));

		GameObject[] sets = { Inactive("Locked"), Inactive("Unlocked") };
		SwitchForIAP s = Inactive("Switch").AddComponent<SwitchForIAP>();
		s.lockedVersion = new[] { sets[0] };
		s.unlockedVersion = new[] { sets[1] };
		iap.isFreemium = true;
		fp.isPictureLocked = true;
		s.gameObject.SetActive(true);
		EngineHost.Frame();
		// A freemium game with a locked picture shows the locked set and hides the unlocked one.
		Assert.True(sets[0].activeSelf && !sets[1].activeSelf);
	}
}
