// The painting example. It does the host's part for the painting scene and no more: builds the scene as the editor
// would (a picture with its reveal model, the painting pad under the UI camera with its stroke cameras, the done button,
// FingerGestures input), runs frames, paints a stroke with the mouse, presses done and prints what came back.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	// A 2 x 2 quad facing the camera, with UVs from corner to corner.
	static GameObject Quad(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		return go;
	}

	static void Main()
	{
		EngineHost.Reset();
		EngineHost.SetScreenSize(800, 600);
		EngineHost.NameLayer(8, "InklineModel");
		EngineHost.NameLayer(9, "MagicPaintingModel");
		Screen.autorotateToPortrait = false; // a landscape app
		TextWriter console = Console.Out;
		Console.SetOut(TextWriter.Null); // the game's own log lines

		// The picture: a ball, with its reveal model kept as a prefab (under an inactive holder).
		GameObject prefabs = Make("Prefabs", null, false);
		GameObject model = Quad("BallModel", prefabs.transform);
		Make("uvCamera", model.transform);
		GameObject pictures = Make("ColouringManager", null, false);
		ColouringManager.ColouringInfo ball = Make("Ball", pictures.transform).AddComponent<ColouringInfoData>().data;
		ball.pictureId = ColouringManager.PictureId.Ball;
		ball.name = "Ball";
		ball.alwaysClear = false;
		ball.revealObjectPrefab = model;
		pictures.AddComponent<ColouringManager>();
		pictures.SetActive(true);
		Make("Music").AddComponent<MusicManager>().tracks = new AudioClip[0];
		Make("FingerGestures").AddComponent<FingerGestures>();

		// The UI camera looks at the pad from 10 units back; the painting and gallery panels hang under it.
		GameObject root = Make("UI Root (2D)");
		root.transform.position = new Vector3(0, 0, -10);
		Camera camera = root.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1;
		UICamera uiCamera = root.AddComponent<UICamera>();
		GameObject paintPanel = Make("PaintPanel", root.transform, false);
		GameObject galleryPanel = Make("GalleryPanel", root.transform, false);

		// The stroke camera renders the strokes into its target; StrokeCamera1 keeps the second buffer.
		GameObject strokeRoot = Make("StrokeCameraRoot");
		strokeRoot.transform.position = new Vector3(100, 0, 0);
		strokeRoot.AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 0, RenderTextureFormat.ARGB32);
		Make("StrokeCamera1", strokeRoot.transform).AddComponent<Camera>().targetTexture = new RenderTexture(256, 256, 0, RenderTextureFormat.ARGB32);
		Quad("StrokeBackground", strokeRoot.transform);

		// The pad, with the inspector's references filled in before it wakes.
		GameObject pad = Quad("FingerPainting", paintPanel.transform);
		pad.transform.position = Vector3.zero;
		pad.AddComponent<MeshCollider>();
		pad.SetActive(false);
		FingerPainting painting = pad.AddComponent<FingerPainting>();
		painting.strokeCameraRoot = strokeRoot;
		painting.uiCamera = camera;
		painting.dynamicPointLight = Make("PointLight").AddComponent<Light>();
		painting.homeButtonCollider = Make("Home", paintPanel.transform).AddComponent<BoxCollider>();
		painting.magicWandProgressBar = Make("MagicWand", paintPanel.transform).AddComponent<MagicWandProgressBar>();
		painting.revealLight = Make("RevealLight", prefabs.transform);
		painting.UnlitMagicMaterial = new Material(Shader.Find("Unlit/Texture"));
		painting.magnifierCheckbox = Make("Magnifier", paintPanel.transform).AddComponent<UIToggle>();
		painting.confirmClearPopup = Make("ConfirmClear", paintPanel.transform, false);
		painting.particleTrail = Make("ParticleTrail").AddComponent<ParticleSystem>();
		painting.RevealPanel = Make("RevealPanel", paintPanel.transform, false);
		painting.regularBrushMaterialTemplate = new Material(Shader.Find("FingerPainting/Brush"));
		painting.magicBrushMaterial = new Material(Shader.Find("FingerPainting/MagicBrush"));
		painting.sparkleClips = new AudioClip[0];
		for (int i = 0; i < painting.colourSets.Length; i++) painting.colourSets[i] = new FingerPainting.ColourSet();
		painting.returnToGallerySwitch = Make("BackToGallery", paintPanel.transform).AddComponent<NGUISwitchMenu>();
		painting.returnToGallerySwitch.currentPanel = paintPanel.AddComponent<UIPanel>();
		painting.returnToGallerySwitch.nextPanel = galleryPanel.AddComponent<UIPanel>();
		pad.SetActive(true);

		// The done button, in the top right corner.
		GameObject doneButton = Make("Done", paintPanel.transform);
		doneButton.transform.position = new Vector3(1.2f, 0.8f, 0);
		doneButton.transform.localScale = Vector3.one * 0.2f;
		doneButton.AddComponent<BoxCollider>();
		doneButton.AddComponent<ButtonPaintingDone>();

		// The child picks the ball: the painting panel opens.
		painting.OnSelectPicture((int)ColouringManager.PictureId.Ball, false);
		paintPanel.SetActive(true);
		EngineHost.Frame();

		// A stroke across the pad, then a press on done and the reveal.
		EngineHost.MouseDown(new Vector2(250, 200));
		EngineHost.Frame();
		for (int step = 1; step <= 10; step++) {
			EngineHost.MouseMove(new Vector2(250 + step * 30, 200 + step * 20));
			EngineHost.Frame();
		}
		EngineHost.MouseUp();
		EngineHost.Frame();
		int strokes = strokeRoot.transform.childCount - 2;
		float magic = painting.magicWandProgressBar.currentValue;
		Vector2 done = camera.WorldToScreenPoint(doneButton.transform.position);
		EngineHost.MouseDown(done);
		EngineHost.Frame();
		EngineHost.MouseUp();
		EngineHost.Frame();
		EngineHost.RunSeconds(8);

		Console.SetOut(console);
		string file = ColouringManager.GetPictureFileName((int)ColouringManager.PictureId.Ball);
		Console.WriteLine("Strokes painted: " + strokes);
		Console.WriteLine("Magic level: " + magic.ToString("0.000") + " (saved: " + PlayerPrefs.GetFloat("Magic_Ball").ToString("0.000") + ")");
		Console.WriteLine("Paintings finished: " + PlayerPrefs.GetInt("PaintingsCount"));
		Console.WriteLine("Saved picture: " + file + (File.Exists(file) ? " (" + new FileInfo(file).Length + " bytes)" : " (missing)"));
		Console.WriteLine("Back in the gallery: " + galleryPanel.activeSelf);
	}
}
