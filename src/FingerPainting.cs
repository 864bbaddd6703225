/*
 * Runs a touch painting surface and the 3D reveal of the painted picture. Each touch, or the
 * left-control key standing in for a stylus, is raycast against this object's collider to get a UV
 * point. Those points become quads that are drawn into the stroke cameras' render textures, which
 * never clear, so strokes pile up; this object's material shows those textures together with an
 * inkline texture. On enable, a coroutine spawns three copies of the picture's model (reveal,
 * inkline and magic), projects UV2 from a generated camera and sets up the magic-brush and inkline
 * render textures. A reveal puts the painted texture on the reveal copy as _ColouringTex and
 * tweens it, and FinishReveal then restores input and switches scene or menu. Awake must build
 * strokeGBufferCameras before OnEnable, Start or any painting call uses them.
 */
using UnityEngine;
using System;
using System.Linq;

using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Unity adds an AudioSource when this component is attached, but SparkleAudio adds a second one of
/// its own for the looping sparkle sound. pictureId and isPictureLocked must be set, through
/// OnSelectPicture, before the object is enabled, because OnEnable and Spawn3DModel read them
/// straight away.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class FingerPainting : TypedSingleton<FingerPainting>
{
	/*****************************************/

	public Light dynamicPointLight;

	/// <summary>
	/// Fresh mask given to every new regular stroke material as _AlphaRegionMaskTex.
	/// </summary>
	public Texture2D transparentZero16x16;
	/// <summary>
	/// Replacement shader for the second stroke camera, set in Start, so that camera writes the
	/// G-buffer-like pass the material reads as _BumpMap and _GBuffer1Tex.
	/// </summary>
	public Shader fingerPaintingGBuffer1Shader;

	/// <summary>
	/// OnEnable turns it on. OnClickMagic turns it off and returns early while it is off, so only
	/// one reveal can run per enable.
	/// </summary>
	public Collider homeButtonCollider;

	/// <summary>
	/// Casts touch rays in IntersectWithCollider and turns screen positions into world positions
	/// for the particle trail and particle strokes.
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// While true, OnDrawingComplete returns before reading back or saving the painting.
	/// </summary>
	public bool isPictureLocked = false;

	Texture2D lineTexture;
	/// <summary>
	/// For PM cat pictures without fancy inklines, OnEnable sets this to a copy of the line
	/// texture; each regular stroke start then replaces it with transparentZero16x16.
	/// </summary>
	Texture2D maskTexture;

	public int GetPictureId ()
	{
		return pictureId;
	}

	/// <summary>
	/// Only stores the id and lock flag; the picture is built on the next OnEnable, which reads
	/// pictureId for the colouring info, textures and models.
	/// </summary>
	public void OnSelectPicture (int pictureId, bool isLocked)
	{
		Debug.Log ("Locked status = " + isLocked);
		this.pictureId = pictureId;
		isPictureLocked = isLocked;
	}

	GameObject ObjCamForRT;

	/************************************************/
	public int pictureId;

	/// <summary>
	/// Copy of the model that stays hidden while painting; a reveal applies the stroke colour
	/// texture to it as _ColouringTex and shows it.
	/// </summary>
	public GameObject spawned3DModel;
	/// <summary>
	/// Copy on the MagicPaintingModel layer that magicTextureCam renders unlit into magicTexture,
	/// which magic-brush strokes sample as _PrepaintedBaseTex.
	/// </summary>
	public GameObject spawned3DModelMagic;
	/// <summary>
	/// Copy on the InklineModel layer; the inkline camera runs edge detection on it into
	/// inklineRenderTexture. OnClickMagic destroys it.
	/// </summary>
	public GameObject spawned3DModelInkline;

	/// <summary>
	/// UV projection camera made in CreateCameras. Its view sets the UV2 that ProjectUV writes, and
	/// magicTextureCam copies its settings.
	/// </summary>
	[HideInInspector]
	public Camera spawnedCamera;
	public GameObject highResrevealEffect = null;
	/// <summary>
	/// Normalised position in 0..1. ShowRevealEffect scales it by the reveal camera's pixel size,
	/// so (0.5, 0.5) on a 1024x768 camera becomes pixel (512, 384).
	/// </summary>
	public Vector2 highResRevealEffectScreenPos;

	/// <summary>
	/// Finger down adds magicPerTap and clamps to 0..1; moves add magicPerSecondDrawing * deltaTime
	/// without clamping. OnEnable and Clear reset it, ToggleCamera sets it to 1, and
	/// OnDrawingComplete passes it to UpdateColouredImage.
	/// </summary>
	public MagicWandProgressBar magicWandProgressBar;

	public UITexture cameraPreview;
	public UITexture cameraReveal;
	/// <summary>
	/// Local scale taken in Awake; Update multiplies it by the preview's scale on each axis.
	/// </summary>
	public Vector3 cameraRevealBase;
	Vector3 deviceCameraRender_BaseScale;
	/// <summary>
	/// Adds up time in Update while revealed. At extraRecordTime it clears isRevealed, which allows
	/// painting and reveals again.
	/// </summary>
	float extraRecordTimer;

	float timeObjectWasRevealed;
	/// <summary>
	/// Prefab copied under the inkline camera at its pose, so the inkline copy is lit from the
	/// camera's viewpoint.
	/// </summary>
	public GameObject revealLight;

	//rendertextures
	[NonSerialized]
	public RenderTexture magicTexture;

	/// <summary>
	/// Disabled camera that renders only when MagicSnapshot calls Render; SetupInklineCamera also
	/// clones it.
	/// </summary>
	protected GameObject magicTextureCam;
	/// <summary>
	/// Template: MagicSnapshot makes one copy per material and carries over that material's
	/// _MainTex.
	/// </summary>
	public Material UnlitMagicMaterial;
	/// <summary>
	/// Culling mask for spawnedCamera, which draws into the viewport rect of the painting plane.
	/// </summary>
	public LayerMask fingerPaintingMask;

	bool isZooObject = false;
	bool usePerspective = false;
	/// <summary>
	/// Set by ProjectMeshUVs. It makes Spawn3DModel hide renderers instead of deactivating the
	/// model, and it picks the animator path in the reveal methods.
	/// </summary>
	bool hasSkinnedMesh = false;
	/// <summary>
	/// Made on first need in InitInklinesForPMCat, then kept across enables; released in OnDestroy.
	/// </summary>
	RenderTexture inklineRenderTexture;
	public Material inklineAlphaCutoffMaterial;

	public GameObject backdropPrefab;

	public UIToggle magnifierCheckbox;

	/// <summary>
	/// While it is shown, taps are ignored. OnEnable hides it.
	/// </summary>
	public GameObject confirmClearPopup;

	/// <summary>
	/// Set only by HandleOnFingerTap. It makes OnFingerMove stamp exactly the current point
	/// whatever brushSpacing is; OnFingerUp clears it.
	/// </summary>
	bool isSingleTap = false;

	/// <summary>
	/// Last UV point a stroke reached. It holds TapPositionOutsideRegion after a down that missed
	/// the plane, so OnFingerMove knows there is no real start point.
	/// </summary>
	Vector2 prevUVCoord = Vector2.zero;

	public Texture brushTexture;
	public Texture brushNormalTex;
	/// <summary>
	/// Parent of every spawned model and camera. Spawn3DModel creates it and OnDisable destroys it,
	/// which takes the cameras and copies under it with it.
	/// </summary>
	protected Transform fingerPaintingModels;
	/******************/

	static Vector2 TapPositionOutsideRegion = new Vector2 (10, 10); //UV coernrs go from (0,0) (1,1) so this is guarantee to miss everything

	/// <summary>
	/// Moves to the finger on down and move. On down, every child except the one named "Lights" is
	/// recoloured to the brush colour.
	/// </summary>
	public ParticleSystem particleTrail;

	/// <summary>
	/// Made on the first down of a stroke and cleared on up, so each stroke gets its own material
	/// and depth.
	/// </summary>
	private GameObject currentStrokeGO;
	/// <summary>
	/// One mesh made in Awake and reused for every stroke. The AddQuad methods clear it before
	/// filling, so it only holds the quads of the latest call, which Graphics.DrawMesh draws for
	/// one frame.
	/// </summary>
	private Mesh currentStrokeMesh; //the mesh we're currently stroking.

	/// <summary>
	/// Counts strokes to name them and set their depth: stroke 0 sits at local z 10 + 1.000, stroke
	/// 5 at 10 + 0.995, dropping 0.001 per stroke.
	/// </summary>
	private int currentStrokeCount = 0;

	/// <summary>
	/// Its own Camera becomes stroke camera 0. Awake also finds its children "StrokeCamera1" and
	/// "StrokeBackground".
	/// </summary>
	public GameObject strokeCameraRoot;
	//this is what we take as a snapshot when we want to freeze the drawing.
	private Camera[] strokeGBufferCameras;

	/// <summary>
	/// Background quad under the stroke root. Its texture is white for a fresh picture or the saved
	/// coloured picture when continuing.
	/// </summary>
	protected MeshRenderer strokeBackground;
	public Texture defaultWhiteBackgroundTexture;

	/************************************/

	bool touchIsNull = false;

	/// <summary>
	/// Prefab made once per stroke instead of a stroke mesh while useParticlePainting is on.
	/// </summary>
	public GameObject paintingParticles;

	/// <summary>
	/// Read on every down and move, so switching it mid-stroke changes how the rest of that stroke
	/// is handled.
	/// </summary>
	bool useParticlePainting = false;

	/// <summary>
	/// Start points it at stroke camera 0's texture, so particle strokes land in the same colour
	/// texture as mesh strokes.
	/// </summary>
	public Camera particlePaintingCamera;

	//lights for particle painting

	private Vector2 prevLightCoord;
	public GameObject particleLightPrefab;
	public float lightSpacing;

	List<GameObject> particleLights = new List<GameObject> ();
	/********************/

	public float magicPerTap = 0.05f;
	/// <summary>
	/// Added per move event scaled by deltaTime, so with one move per frame a second of drawing
	/// adds about 0.14.
	/// </summary>
	public float magicPerSecondDrawing = 0.14f;

	public float particleLightOffset = -10f;

	/// <summary>
	/// Used with roomRevealScale only in the Playroom reveal tween: an additive move along up and
	/// an additive scale, played there and back.
	/// </summary>
	public float roomRevealTranslate = -5f;
	public float roomRevealScale = 1.1f;

	/// <summary>
	/// Distance along the reveal camera's ray at which ShowRevealEffect places the effect.
	/// </summary>
	public float spawnEffectDistanceFromCamera = 1f;

	/***************/

	//stylus - in reality should be more proper as an abstract
	private const int stylusFingerIndex = 99999;
	/// <summary>
	/// Held down, this key makes Update feed the mouse position as finger 99999 through the same
	/// down, move and up handlers.
	/// </summary>
	private const KeyCode stylusKeyCode = KeyCode.LeftControl;

	/// <summary>
	/// True from finger down to finger up; SparkleAudio reads it every frame.
	/// </summary>
	bool playSparkles;
	AudioSource sparkle;
	public AudioClip[] sparkleClips;

	/// <summary>
	/// Transform the reveal tweens move: the model root, a named reveal bone, or a child picked by
	/// name in OnClickMagic.
	/// </summary>
	Transform pivotTransform;

	/// <summary>
	/// FinishReveal hands the caller to it to allow a scene load for animals, cars and PM cat
	/// pictures.
	/// </summary>
	public SimpleSpawner spawner;


	/// <summary>
	/// FinishReveal runs it for every picture that is not an animal, car or PM cat picture.
	/// </summary>
	public NGUISwitchMenu returnToGallerySwitch;

	/// <summary>
	/// One palette of colours plus the index of its default colour. Awake fills every set with 8
	/// colours and a base index between 2 and 6, which GetBaseColour depends on to stay in range.
	/// </summary>
	[Serializable]
	public class ColourSet
	{
		public int baseColourIndex;
		public Color[] colours;

		public Color GetBaseColour ()
		{
			return colours [baseColourIndex];
		}
	}

	/// <summary>
	/// Awake writes into elements 0 to 11 without null checks, so the serialized array needs 12
	/// existing entries.
	/// </summary>
	public ColourSet[] colourSets = new ColourSet[12];



	/// <summary>
	/// True after a reveal. Painting and further reveals are refused until OnEnable, HideReveal or
	/// Update's extraRecordTime timer clears it.
	/// </summary>
	bool isRevealed = false;
	public GameObject RevealPanel;


	/// <summary>
	/// Made at the size of the stroke colour target on the first OnDrawingComplete and reused after
	/// that; OnDestroy frees it.
	/// </summary>
	protected Texture2D copiedTexture2D;

	//brush options
	public Material regularBrushMaterialTemplate;

	/// <summary>
	/// Copy of regularBrushMaterialTemplate made in Awake; every regular stroke copies this again
	/// for its own material.
	/// </summary>
	[HideInInspector]
	public Material regularBrushMaterial;

	/// <summary>
	/// Used in place of the regular material when brushColour has alpha exactly 0.
	/// </summary>
	public Material magicBrushMaterial;
	public Shader strokeShader;
	public Shader magicBrushStrokeShader;
	public Texture blankPattern;

	public Shader inklineShader;

	public Texture camTex;
	/// <summary>
	/// Shown on cameraPreview, cameraReveal and deviceCameraRender; OnDestroy destroys it.
	/// </summary>
	public Texture cameraPreviewTexture;
	public Renderer deviceCameraRender;
	bool usingCamera;
	/// <summary>
	/// Turns on Update's per-frame rescaling of the preview, reveal and device camera renders, and
	/// the post-reveal timer.
	/// </summary>
	public bool useDeviceCamera = true;

	/// <summary>
	/// Distance the point light is pulled back from the hit point toward the camera: a hit at
	/// (0,0,5) on a ray along +z with 0.1 puts the light at (0,0,4.9).
	/// </summary>
	public float lightOffset = 0.1f;
	/// <summary>
	/// An alpha of exactly 0 picks the magic brush material and shader; for particle strokes only
	/// the exact colour (0,0,0,0) marks them as magic.
	/// </summary>
	public Color brushColour = Color.red;
	/// <summary>
	/// Half the width of each stroke quad in UV units, so 0.01 gives a quad 0.02 wide.
	/// </summary>
	public float brushSize = 0.01f;
	/// <summary>
	/// Target UV distance between interpolated stamps; OnFingerMove still uses at least 10 stamps
	/// per segment.
	/// </summary>
	public float pointSpacing = 0.01f;
	/// <summary>
	/// Above 0.01 it switches OnFingerMove from interpolating to single stamps spaced at least this
	/// far apart; the default 0.01 keeps interpolation.
	/// </summary>
	public float brushSpacing = 0.01f;

	/// <summary>
	/// Z of every stroke quad vertex.
	/// </summary>
	float videoDepth = 1f;



	/// <summary>
	/// Finger that owns the current stroke; moves from other fingers are ignored. It is -1 when no
	/// stroke is active.
	/// </summary>
	private int currentTrackedFingerIndex = -1;

	#region WebSafeColours

	/// <summary>
	/// Replaced in Awake by the colours parsed from webSafe81ColourText, in table order.
	/// </summary>
	public Color[] webSafe81Colours = new Color[81];

	/// <summary>
	/// Whitespace-separated six-character hex entries, nine per row. Awake keeps only tokens of
	/// length 6, so blank lines and leading tabs drop out.
	/// </summary>
	static string webSafe81ColourText = @"
	FFFFFF	000000	333333	666666	999999	CCCCCC	CCCC99	9999CC	666699
	660000	663300	996633	003300	003333	003399	000066	330066	660066
	CC0000	993300	CC9900	009900	006666	0066FF	0000CC	663399	CC0099
	FF0000	CC3300	FFCC00	00CC00	009999	0099FF	0000FF	9900CC	FF0099
	CC3333	FF3300	FFFF00	00FF00	00CCCC	00CCFF	3366FF	9933FF	FF00FF
	FF6666	FF6600	FFFF66	66FF66	66CCCC	00FFFF	3399FF	9966FF	FF66FF
	FF9999	FF9966	FFFF99	99FF99	66FFCC	99FFFF	66CCFF	9999FF	FF99FF
	FFCCCC	FFCC99	FFFFCC	CCFFCC	99FFCC	CCFFFF	99CCFF	CCCCFF	FFCCFF
	FF00FF	FF00FF	FF00FF	FF00FF	FF00FF	FF00FF	FF00FF	FF00FF	FF00FF
	";

	#endregion

	/// <summary>
	/// Searches the whole hierarchy, current itself included, and returns the first transform with
	/// that exact name or null. Inactive children are skipped because GetComponentsInChildren is
	/// called without includeInactive.
	/// </summary>
	public static Transform SearchHierarchyForBoneName (Transform current, string name)
	{
		Transform[] transforms = current.GetComponentsInChildren<Transform> ();
		foreach (Transform t in transforms) {
			if (t.name == name) {
				return t;
			}
		}
		return null;
	}

	/// <summary>
	/// Depth-first recursive search that checks current before its children. Enumerating a
	/// Transform also visits inactive children. Returns the first match or null.
	/// </summary>
	public static Transform SearchHierarchyForBone (Transform current, string name)
	{
		if (current.name == name) {
			return current;
		}

		foreach (Transform child in current.transform) {
			Transform found = SearchHierarchyForBone (child, name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// Coroutine that blends dst's local pose into src's over about 0.2 s (t grows by 5 *
	/// deltaTime; roughly 12 frames at 60 fps). Transforms are paired by their index in
	/// GetComponentsInChildren, so both hierarchies must have the same shape and order.
	/// </summary>
	protected IEnumerator blendBackToIdentityPose (Transform src, Transform dst)
	{
		float t = 0;
		Transform[] srcTransforms = src.GetComponentsInChildren<Transform> (true);
		Transform[] dstTransforms = dst.GetComponentsInChildren<Transform> (true);

		// Start values are captured once, so every frame lerps from the fixed start rather than
		// from the value already moved on the frame before.
		Quaternion[] startRotations = dstTransforms.Select (s => s.localRotation).ToArray ();
		Vector3[] startPositions = dstTransforms.Select (s => s.localPosition).ToArray ();
		Vector3[] startLocalScales = dstTransforms.Select (s => s.localScale).ToArray ();

		while (t < 1) {
			for (int i = 0; i < dstTransforms.Length; i++) {
				dstTransforms [i].localPosition = Vector3.Lerp (startPositions [i], srcTransforms [i].localPosition, t);
				dstTransforms [i].localRotation = Quaternion.Slerp (startRotations [i], srcTransforms [i].localRotation, t);
				dstTransforms [i].localScale = Vector3.Lerp (startLocalScales [i], srcTransforms [i].localScale, t);
			}
			// The first frame applies t = 0, and t grows after each yield.
			yield return null;
			t += Time.deltaTime * 5;
		}

		// The loop ends with the last applied t below 1, so this pass sets the exact target pose.
		for (int i = 0; i < dstTransforms.Length; i++) {
			dstTransforms [i].localPosition = srcTransforms [i].localPosition;
			dstTransforms [i].localRotation = srcTransforms [i].localRotation;
			dstTransforms [i].localScale = srcTransforms [i].localScale;
		}
	}

	/// <summary>
	/// Virtual hook for subclasses. It makes the inkline copy and puts its active transforms on the
	/// InklineModel layer, so only the inkline camera, whose culling mask is that layer, draws it.
	/// </summary>
	protected virtual void CreateInklineModel (GameObject modelPrefab, ColouringManager.ColouringInfo colouringInfo, Transform fingerPaintingModels)
	{

		spawned3DModelInkline = Instantiate (modelPrefab);
		spawned3DModelInkline.name += " (Inkline)";
		spawned3DModelInkline.transform.parent = fingerPaintingModels;


		Transform[] transforms = spawned3DModelInkline.GetComponentsInChildren<Transform> ();
		foreach (Transform t in transforms) {
			t.gameObject.layer = LayerMask.NameToLayer ("InklineModel");
		}
	}

	/// <summary>
	/// Makes the reveal, inkline and magic copies from the same prefab, in that order, all under
	/// fingerPaintingModels. Only the magic copy is moved to the MagicPaintingModel layer here.
	/// </summary>
	protected virtual void CreateModels (ColouringManager.ColouringInfo colouringInfo)
	{
		
		GameObject modelPrefab = colouringInfo.revealObjectPrefab;
		spawned3DModel = Instantiate (modelPrefab);
		spawned3DModel.name += " (Reveal)";
		spawned3DModel.transform.parent = fingerPaintingModels;

		CreateInklineModel (modelPrefab, colouringInfo, fingerPaintingModels);


		spawned3DModelMagic = Instantiate (modelPrefab);
		//destroy the animation for town models
		if (colouringInfo.usePerspective == false && colouringInfo.isPMCat_FancyInklines == false) {
			// Only for orthographic pictures without fancy inklines: their magic copy loses its
			// Animators, so it keeps the prefab pose when snapshotted. Other pictures keep the
			// Animators, and FreezeAnimations holds a fixed frame instead.
			Animator[] animators = spawned3DModelMagic.GetComponentsInChildren<Animator> ();
			foreach (Animator a in animators) {
				// Destroy takes effect later in the frame, so the Animator is disabled first to
				// stop it acting on this frame.
				a.enabled = false;
				Destroy (a);
			}
		}
		spawned3DModelMagic.name += " (Magic)";

		Transform[] transforms = spawned3DModelMagic.GetComponentsInChildren<Transform> ();
		foreach (Transform t in transforms) {
			t.gameObject.layer = LayerMask.NameToLayer ("MagicPaintingModel");
		}
		spawned3DModelMagic.transform.parent = fingerPaintingModels;

		spawned3DModelMagic.transform.HideChildCameraTransformNulls ();
	}

	/// <summary>
	/// Makes the UV camera as a child of the prefab's "uvCamera" transform at local zero. The
	/// prefab must have that transform, because it is used without a null check. The camera draws
	/// depth-only at depth 7 into the painting plane's viewport rect.
	/// </summary>
	void CreateCameras (ColouringManager.ColouringInfo colouringInfo, GameObject spawned3DModel)
	{
		Debug.Log ("Creating cameras");
		Transform uvCameraLocatorBone = SearchHierarchyForBone (spawned3DModel.transform, "uvCamera");

		if (colouringInfo.usePerspective == false && colouringInfo.isPMCat_FancyInklines == false) {
			// For orthographic pictures without fancy inklines, the locator moves 10 units along
			// its own right axis before the camera is placed there.
			uvCameraLocatorBone.position += uvCameraLocatorBone.right * 10;
		}



		GameObject uvCameraObject = new GameObject ("Unity UV Camera");
		uvCameraObject.AddComponent<Camera> ();
		spawnedCamera = uvCameraObject.GetComponent<Camera> ();
		spawnedCamera.transform.parent = uvCameraLocatorBone;

		spawnedCamera.GetComponent<Camera> ().cullingMask = fingerPaintingMask;
		spawnedCamera.GetComponent<Camera> ().clearFlags = CameraClearFlags.Depth;
		spawnedCamera.GetComponent<Camera> ().depth = 7;
		// orthographicSize is half the view height: a width of 10 with a scale of 0.5 gives 2.5.
		spawnedCamera.GetComponent<Camera> ().orthographicSize = ((colouringInfo.revealMayaOrthoCameraWidth / 2) * colouringInfo.revealObjectScale);

		// Matching the camera rect to where the painting plane appears on screen keeps the
		// projected UVs lined up with the visible painting.
		spawnedCamera.GetComponent<Camera> ().rect = GetFingerPaintingPlaneViewportRect ();

		spawnedCamera.GetComponent<Camera> ().near = 0.01f;
		spawnedCamera.GetComponent<Camera> ().far = 1000f;

		spawnedCamera.transform.localPosition = Vector3.zero;

		// usePerspective is set in Spawn3DModel before this is called. With a local position of
		// zero, copying the bone's rotation makes the camera look down the bone.
		if (usePerspective && uvCameraLocatorBone != null) {
			spawnedCamera.transform.rotation = uvCameraLocatorBone.rotation;
		}

		// Later steps override earlier ones: orthographic pictures face -90 degrees about Y, but
		// fancy-inkline pictures are reset to identity after that.
		if (colouringInfo.usePerspective == false) {
			spawnedCamera.transform.localRotation = Quaternion.Euler (0, -90, 0);
			spawnedCamera.GetComponent<Camera> ().orthographic = true;
		}

		if (colouringInfo.isPMCat_FancyInklines == true) {
			spawnedCamera.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Returns the viewport rect, as seen by the parent UICamera, of this renderer's world bounds
	/// with 0.06 cut from the right side. It projects all 8 box corners and takes their min and
	/// max, so any rotation of the plane is covered.
	/// </summary>
	Rect GetFingerPaintingPlaneViewportRect ()
	{
		Bounds bounds = GetComponent<Renderer> ().bounds;
		Debug.Log ("Bounds: " + bounds);
		// Setting max keeps min: x from 0 to 2 becomes 0 to 1.94.
		bounds.max = bounds.max - Vector3.right * 0.06f;
		Vector3[] worldPointBox = new Vector3[8];
		worldPointBox [0] = new Vector3 (bounds.min.x, bounds.min.y, bounds.min.z);
		worldPointBox [1] = new Vector3 (bounds.max.x, bounds.min.y, bounds.min.z);
		worldPointBox [2] = new Vector3 (bounds.max.x, bounds.max.y, bounds.min.z);
		worldPointBox [3] = new Vector3 (bounds.min.x, bounds.max.y, bounds.min.z);
		worldPointBox [4] = new Vector3 (bounds.min.x, bounds.min.y, bounds.max.z);
		worldPointBox [5] = new Vector3 (bounds.max.x, bounds.min.y, bounds.max.z);
		worldPointBox [6] = new Vector3 (bounds.max.x, bounds.max.y, bounds.max.z);
		worldPointBox [7] = new Vector3 (bounds.min.x, bounds.max.y, bounds.max.z);

		Bounds viewportBounds = new Bounds();

		Vector3[] viewportPointBox = new Vector3[8];
		UICamera uiCam = NGUITools.FindInParents<UICamera> (gameObject);
		for (int i = 0; i < 8; i++) {
			viewportPointBox [i] = uiCam.GetComponent<Camera> ().WorldToViewportPoint (worldPointBox [i]);

			// Starting from the first projected point with zero size stops the default
			// origin-centred Bounds from being included in the result.
			if (i == 0) {
				viewportBounds = new Bounds (viewportPointBox [0], Vector3.zero);
			}

			viewportBounds.Encapsulate (viewportPointBox [i]);
		}

		return new Rect {
			xMin = viewportBounds.min.x,
			yMin = viewportBounds.min.y,
			xMax = viewportBounds.max.x,
			yMax = viewportBounds.max.y
		};
	}

	/// <summary>
	/// Only perspective or fancy-inkline pictures are frozen; the others keep their Animators or
	/// had them removed in CreateModels. Each copy must have an Animator on its root.
	/// </summary>
	void FreezeAnimations (ColouringManager.ColouringInfo colouringInfo)
	{
		if (colouringInfo.usePerspective == false && colouringInfo.isPMCat_FancyInklines == false) {
			return;
		}
		float animTime = colouringInfo.animationTime;
		FreezeAnimation (animTime, spawned3DModel.GetComponent<Animator> ());
		FreezeAnimation (animTime, spawned3DModelInkline.GetComponent<Animator> ());
		FreezeAnimation (animTime, spawned3DModelMagic.GetComponent<Animator> ());
	}

	/// <summary>
	/// Jumps layer 0 to state 0 at normalised time animTime (0.5 is halfway through) and sets speed
	/// 0, so the pose stays on that frame.
	/// </summary>
	void FreezeAnimation (float animTime, Animator animator)
	{
		animator.Play (0, 0, animTime);
		animator.speed = 0f;
	}

	/// <summary>
	/// Bakes the skinned mesh's current pose into a static mesh, projects UV2 from spawnedCamera on
	/// a temporary object at the same position and rotation, then copies that UV2 into sharedMesh.
	/// Vertex order matches because the baked mesh comes from that same mesh. Writing sharedMesh
	/// changes every renderer that uses the mesh.
	/// </summary>
	void ProjectMeshUVs (Renderer r, SkinnedMeshRenderer skinnedMesh)
	{
		hasSkinnedMesh = true;
		Debug.Log ("Adding uv projection to model");
		Mesh mesh = new Mesh ();
		skinnedMesh.BakeMesh (mesh);

		// The skinned renderer is off during projection and turned back on once the UVs are
		// copied.
		r.gameObject.GetComponent<SkinnedMeshRenderer> ().enabled = false;

		//create a child object to handle projection
		GameObject newMeshObject = new GameObject ("Temp Projection");
		newMeshObject.transform.position = r.transform.position;
		newMeshObject.transform.rotation = r.transform.rotation;
		MeshFilter newMeshFilter = newMeshObject.AddComponent<MeshFilter> ();
		MeshRenderer newMeshRenderer = newMeshObject.AddComponent<MeshRenderer> ();

		//create a baked mesh renderer
		newMeshFilter.mesh = mesh;

		//then run projectUV on it.
		ProjectUV projectUV = newMeshObject.AddComponent<ProjectUV> ();
		projectUV.camera_projection = spawnedCamera;
		projectUV.uv_channel = ProjectUV.uv_channels.UV2;
		projectUV.Project ();

		if (skinnedMesh) {
			skinnedMesh.sharedMesh.uv2 = newMeshObject.GetComponent<MeshFilter> ().mesh.uv2;
		}

		Destroy (newMeshObject);
		skinnedMesh.enabled = true;
	}

	/// <summary>
	/// Projection for a renderer that needs a MeshFilter. Only positions and triangles are copied
	/// into a temporary child at identity local transform, so the projection sees the renderer's
	/// full world transform, scale included. The resulting UV2 is written into the shared mesh.
	/// </summary>
	void AddProjection (Renderer r)
	{
		Mesh sharedMesh = r.GetComponent<MeshFilter> ().sharedMesh;
		Debug.Log ("Adding uv projection to static model");

		Mesh mesh = new Mesh ();
		mesh.vertices = sharedMesh.vertices;
		mesh.triangles = sharedMesh.triangles;

		//create a child object to handle projection
		GameObject newMeshObject = new GameObject ("Temp Projection");
		newMeshObject.transform.parent = r.transform;
		newMeshObject.transform.localPosition = Vector3.zero;
		newMeshObject.transform.localRotation = Quaternion.identity;
		newMeshObject.transform.localScale = Vector3.one;

		MeshFilter newMeshFilter = newMeshObject.AddComponent<MeshFilter> ();
		MeshRenderer newMeshRenderer = newMeshObject.AddComponent<MeshRenderer> ();

		//create a baked mesh renderer
		newMeshFilter.mesh = mesh;

		//then run projectUV on it.
		ProjectUV projectUV = newMeshObject.AddComponent<ProjectUV> ();
		projectUV.camera_projection = spawnedCamera;
		projectUV.uv_channel = ProjectUV.uv_channels.UV2;
		projectUV.Project ();
		sharedMesh.uv2 = newMeshObject.GetComponent<MeshFilter> ().mesh.uv2;
		Destroy (newMeshObject);
	}

	/// <summary>
	/// Moves the UV camera from the bone to the models root, keeping its world pose, so later bone
	/// motion no longer moves it. Then makes the magic-texture camera: same settings, only the
	/// MagicPaintingModel layer, full rect because it draws into a texture, cleared to white, and
	/// disabled so it draws only on an explicit Render.
	/// </summary>
	void MoveMagicTextureCamera ()
	{
		spawnedCamera.transform.parent = fingerPaintingModels.transform;

		magicTextureCam = new GameObject ("MagicTextureCamera");
		magicTextureCam.AddComponent<Camera> ();
		magicTextureCam.GetComponent<Camera> ().CopyFrom (spawnedCamera.GetComponent<Camera> ());
		magicTextureCam.GetComponent<Camera> ().cullingMask = 1 << LayerMask.NameToLayer ("MagicPaintingModel");
		magicTextureCam.transform.parent = fingerPaintingModels.transform;
		magicTextureCam.GetComponent<Camera> ().rect = new Rect (0, 0, 1, 1);
		magicTextureCam.GetComponent<Camera> ().clearFlags = CameraClearFlags.SolidColor;
		magicTextureCam.GetComponent<Camera> ().backgroundColor = Color.white;
		magicTextureCam.GetComponent<Camera> ().enabled = false;
	}

	/// <summary>
	/// For pictures that are not PM cat, or that use fancy inklines, points _LinesTex at the
	/// inkline render texture and makes it on first use. The size is 512, or 1024 on high-end
	/// devices, with a 24-bit depth buffer.
	/// </summary>
	void InitInklinesForPMCat (ColouringManager.ColouringInfo colouringInfo)
	{
		if (ColouringManager.Instance.GetColouringInfo (pictureId).isPMCat == false || colouringInfo.isPMCat_FancyInklines == true) {
			if (inklineRenderTexture == null) {
				Debug.Log ("Save inkline tex to fingerpainting mat");
				int textureSize = 512;
				if (ColouringManager.isHighEndDevice ()) {
					textureSize = 1024;
				}
				inklineRenderTexture = new RenderTexture (textureSize, textureSize, 24, RenderTextureFormat.ARGB32);
				inklineRenderTexture.name = "InklineRT";

				GetComponent<Renderer> ().material.SetTexture ("_LinesTex", inklineRenderTexture);
			} else {
				GetComponent<Renderer> ().material.SetTexture ("_LinesTex", inklineRenderTexture);
			}
		}
	}

	/// <summary>
	/// Clones magicTextureCam to inherit its pose and projection, then draws every frame (enabled)
	/// into the inkline texture, sees only the InklineModel layer, and keeps edges only through
	/// Roberts-cross depth/normal edge detection. It must run after MoveMagicTextureCamera and
	/// InitInklinesForPMCat.
	/// </summary>
	GameObject SetupInklineCamera ()
	{
		GameObject inklineCameraGO = Instantiate (magicTextureCam);
		inklineCameraGO.name = "InklineCamera";
		inklineCameraGO.transform.parent = this.fingerPaintingModels.transform;
		inklineCameraGO.GetComponent<Camera> ().targetTexture = inklineRenderTexture;
		inklineCameraGO.GetComponent<Camera> ().enabled = true;
		inklineCameraGO.GetComponent<Camera> ().cullingMask = 1 << LayerMask.NameToLayer ("InklineModel");
		inklineCameraGO.GetComponent<Camera> ().depth = -11;

		EdgeDetection edgeDetection = inklineCameraGO.AddComponent<EdgeDetection> ();
		edgeDetection.edgeDetectShader = Shader.Find ("Hidden/EdgeDetect"); 
		edgeDetection.mode = EdgeDetection.EdgeDetectMode.RobertsCrossDepthNormals;
		edgeDetection.edgesOnly = 1;

		return inklineCameraGO;
	}

	/// <summary>
	/// Makes magicTexture once (512, or 1024 on high-end devices) and keeps it across pictures. It
	/// needs magicTextureCam from MoveMagicTextureCamera before the snapshot.
	/// </summary>
	void SetupMagicTexture ()
	{

		if (magicTexture == null) {
			int textureSize = 512;
			if (ColouringManager.isHighEndDevice ()) {
				textureSize = 1024;
			}
			magicTexture = new RenderTexture (textureSize, textureSize, 24, RenderTextureFormat.ARGB32);
			magicTexture.name = "magicTexture";
			magicTexture.Create ();
		}

		magicTextureCam.GetComponent<Camera> ().targetTexture = magicTexture;

		MagicSnapshot ();

	}

	/// <summary>
	/// Extra camera 2000 units along the UV camera's local x. It clears depth only and draws at
	/// depth 8, above the UV camera's 7. ShowRevealEffect finds it by its name, so the name must
	/// not change.
	/// </summary>
	void SetupSpawnedRevealCamera ()
	{
		GameObject revealEffectCamera = new GameObject ("RevealEffectCamera");
		revealEffectCamera.transform.parent = spawnedCamera.transform;
		revealEffectCamera.transform.localPosition = new Vector3 (2000, 0, 0);
		revealEffectCamera.transform.localRotation = Quaternion.identity;
		revealEffectCamera.transform.localScale = Vector3.one;

		Camera cam = revealEffectCamera.gameObject.AddComponent<Camera> ();
		cam.clearFlags = CameraClearFlags.Depth;

		//set the depth so it just renders on top of the other target textures, but not until all cameras are done with a given goFrame
		cam.depth = 8;
		cam.near = 0.01f;
		cam.far = 100;
	}

	/// <summary>
	/// Slides the inkline copy from local z -3 (or -25 for cars) back to zero over 2.5 s. When the
	/// slide ends, its Animator is removed and, for animals, its bones blend toward the magic
	/// copy's pose by hierarchy index.
	/// </summary>
	void HandleStartingAnimation (ColouringManager.ColouringInfo colouringInfo)
	{
		if (colouringInfo.isCar == false) {
			spawned3DModelMagic.AddComponent<ProjectUV> ();
			spawned3DModelInkline.transform.localPosition = new Vector3 (0, 0, -3);
		} else {
			spawned3DModelInkline.transform.localPosition = new Vector3 (0, 0, -25);
		}


		//bring the model forwards as the gopher comes out
		GoTweenConfig tc = new GoTweenConfig ()
			.localPosition (new Vector3 (0, 0, 0), false);

		GoTween t = new GoTween (spawned3DModelInkline.transform, 2.5f, tc);

		GoTweenChain chain = new GoTweenChain ();
		chain.append (t);

		chain.setOnCompleteHandler ((thisTween) => {
			// OnClickMagic can destroy the inkline copy before the tween ends; Unity's null check
			// is false for a destroyed object, so the handler then does nothing.
			if (spawned3DModelInkline) {
				Destroy (spawned3DModelInkline.GetComponentInChildren<Animator> ());
				if (isAnimal) {
					StartCoroutine (blendBackToIdentityPose (spawned3DModelMagic.transform, spawned3DModelInkline.transform));
				}
			}

		});

		// Animals play Walk while they slide in; the completion handler then removes the Animator
		// and blends the pose.
		if (isAnimal) {
			spawned3DModelInkline.GetComponentInChildren<Animator> ().enabled = true;
			spawned3DModelInkline.GetComponentInChildren<Animator> ().Play ("Walk");
		}


		chain.play ();
	}

	protected virtual void AssignInklineMaterial (ColouringManager.ColouringInfo colouringInfo)
	{
	}

	/// <summary>
	/// Coroutine that builds everything for the current picture. The order matters: models, UV
	/// camera, UV projection, hiding the reveal copy, magic and inkline cameras, textures, then the
	/// starting animation. It stops after creating the empty root if the picture has no reveal
	/// effect, which leaves the copies null.
	/// </summary>
	IEnumerator Spawn3DModel ()
	{
		hasSkinnedMesh = false;
		fingerPaintingModels = new GameObject ("FingerPainitingModels").transform;


		ColouringManager.ColouringInfo colouringInfo = ColouringManager.Instance.GetColouringInfo (pictureId);

		// An animal is an alwaysClear picture that is not a car, not PM cat, and has no
		// TownColouringInfoData on its prefab; isAnimal picks the tween and scene paths later.
		isAnimal = colouringInfo.alwaysClear && colouringInfo.isCar == false && colouringInfo.isPMCat == false &&
		colouringInfo.revealObjectPrefab.GetComponent<TownColouringInfoData> () == null;

		isZooObject = colouringInfo.isZooObject;
		usePerspective = colouringInfo.usePerspective;

		if (colouringInfo.revealEffectEnabled == false) {
			yield break;
		}


		CreateModels (colouringInfo);

		// For the town subclass one frame passes before AssignInklineMaterial runs on the new
		// copies.
		if (this is TownFingerPainting) {
			yield return null;
			AssignInklineMaterial (colouringInfo);
		}

		CreateCameras (colouringInfo, spawned3DModel);

		/*****************************************/
		if (colouringInfo.usePerspective == true || colouringInfo.isPMCat_FancyInklines == true) {
			Debug.Log ("This model uses a perspective camera");

			// Freezing happens before the frame yield so the Animators have applied the held pose
			// before meshes are baked and projected below.
			if (spawned3DModel.GetComponent<Animator> () != null) {
				FreezeAnimations (colouringInfo);
			}

			yield return null;

			Renderer[] renderers = spawned3DModel.GetComponentsInChildren<Renderer> (true);

			foreach (Renderer r in renderers) {
				Debug.Log ("Found a renderer");
				SkinnedMeshRenderer skinnedMesh = r as SkinnedMeshRenderer;
				if (skinnedMesh != null) {
					ProjectMeshUVs (r, skinnedMesh);
				} else {
					AddProjection (r);
				}

				// After the renderer's own projection, every renderer below it in the hierarchy
				// gets a ProjectUV component added and projected directly.
				ProjectUVsForRenderersInHierarchy (r.transform, spawnedCamera);
			}
		}

		// Perspective skinned models stay active with only their renderers off, so the Animator
		// keeps its state for the reveal; all other reveal copies are deactivated.
		if (colouringInfo.usePerspective == true && hasSkinnedMesh == true) {
			ToggleAllRenderersInHierarchy (spawned3DModel.transform, false);
		} else {
			spawned3DModel.SetActive (false);
		}
		/********************************************/

		MoveMagicTextureCamera ();
		InitInklinesForPMCat (colouringInfo);
		GameObject inklineCamera = SetupInklineCamera ();
		GameObject light = Instantiate (revealLight);
		light.transform.parent = inklineCamera.transform;
		light.transform.position = inklineCamera.transform.position;
		light.transform.rotation = inklineCamera.transform.rotation;


		yield return new WaitForEndOfFrame ();

		Material cachedPaintedTexture = null;
		/************************/

		SetupMagicTexture ();
		SetupSpawnedRevealCamera ();

		// Only orthographic animals and cars get the slide-in; perspective models stay where they
		// are.
		if (colouringInfo.usePerspective == false) {
			if (isAnimal || colouringInfo.isCar == true) {
				HandleStartingAnimation (colouringInfo);
			}
		}

		//turn off the cameras because they're all rendering forever I guess
		if (spawned3DModel.GetComponentInChildren<Camera> ()) {
			spawned3DModel.GetComponentInChildren<Camera> ().enabled = false;
		}

		if (spawned3DModelInkline.GetComponentInChildren<Camera> ()) {
			spawned3DModelInkline.GetComponentInChildren<Camera> ().enabled = false;
		}

		if (spawned3DModelMagic.GetComponentInChildren<Camera> ()) {
			spawned3DModelMagic.GetComponentInChildren<Camera> ().enabled = false;
		}
	}

	/// <summary>
	/// Recursive; the parent's own renderer is left unchanged.
	/// </summary>
	void ToggleAllRenderersInHierarchy (Transform parent, bool enable)
	{
		foreach (Transform t in parent) {
			Renderer r = t.GetComponent<Renderer> ();
			if (r != null) {
				r.enabled = enable;
			}
			ToggleAllRenderersInHierarchy (t, enable);
		}
	}

	/// <summary>
	/// Adds a new ProjectUV to every renderer below parent (not parent itself) and projects UV2
	/// from cam at once.
	/// </summary>
	void ProjectUVsForRenderersInHierarchy (Transform parent, Camera cam)
	{
		foreach (Transform t in parent) {
			Renderer r = t.GetComponent<Renderer> ();
			if (r != null) {
				ProjectUV newProector = r.gameObject.AddComponent<ProjectUV> ();
				newProector.camera_projection = cam;
				newProector.uv_channel = ProjectUV.uv_channels.UV2;
				newProector.Project ();
			}

			ProjectUVsForRenderersInHierarchy (t, cam);
		}
	}

	void CreateBakedMesh (Mesh mesh)
	{
	}

	/// <summary>
	/// With a pre-painted magic texture for this picture, it is blitted straight into magicTexture.
	/// Otherwise every renderer of the magic copy, inactive ones too, gets unlit copies of its
	/// materials keeping each _MainTex, and one Render draws them into magicTexture. Update also
	/// calls this on Space.
	/// </summary>
	protected virtual void MagicSnapshot ()
	{
		Texture prepaintedTexture = ColouringManager.Instance.GetColouringInfo (pictureId).prePaintedMagicBrushTex;
		if (prepaintedTexture != null) {
			Graphics.Blit (prepaintedTexture, magicTexture);
			return;
		}

		//swap to unlit shader. Save the old shader then reset it
		Material oldSharedMat = null;
		foreach (Renderer r in spawned3DModelMagic.GetComponentsInChildren<Renderer>(true)) {
			Material[] prevMaterials = new Material[r.materials.Length];

			for (int i = 0; i < prevMaterials.Length; i++) {
				
				Texture originalTexture = r.materials [i].GetTexture ("_MainTex");

				prevMaterials [i] = new Material (UnlitMagicMaterial);
				prevMaterials [i].SetTexture ("_MainTex", originalTexture);
			}

			r.materials = prevMaterials;
		}

		Debug.Log ("Took snapshot for magic texture");

		// magicTextureCam is disabled, so this explicit Render is the only time it draws.
		magicTextureCam.GetComponent<Camera> ().Render ();
	}

	private void LazyInitRenderTexture ()
	{
	}

	/// <summary>
	/// Whenever our camera is enabled, force clears its frame buffers :) - otherwise we get a flash frame as it opens.
	/// </summary>
	protected void ForceClearCameras ()
	{
		// The stroke cameras keep their targets between frames (clear Nothing), so the only way to
		// wipe old paint is one render with SolidColor before going back to Nothing.
		foreach (Camera gBufferCam in strokeGBufferCameras) {
			gBufferCam.clearFlags = CameraClearFlags.SolidColor;
			gBufferCam.Render ();
			gBufferCam.clearFlags = CameraClearFlags.Nothing;
		}
	}

	/// <summary>
	/// Resets the painting for the current pictureId: clears strokes and targets, picks the
	/// background, wires the material's line, colour and G-buffer textures, starts Spawn3DModel and
	/// the sparkle loop, subscribes to gestures, and orients and crops the camera preview for
	/// portrait or landscape.
	/// </summary>
	void OnEnable ()
	{
		isRevealed = false;

		MusicManager.Instance.TransitionMusic (false);
		homeButtonCollider.enabled = true;
		LazyInitRenderTexture ();

		// Stroke objects from the last session are removed before the background is set and the
		// targets are cleared.
		DestroyAllDrawingStrokes ();

		ColouringManager colouringManager = ColouringManager.Instance;
		bool isPMCat = colouringManager.GetColouringInfo (pictureId).isPMCat;
		bool isPMCat_FancyInklines = colouringManager.GetColouringInfo (pictureId).isPMCat_FancyInklines;

		Texture2D lineTex = colouringManager.GetColouringLineTexture (pictureId);
		// Only PM cat pictures without fancy inklines copy the line texture as their mask; the
		// same condition below uses the line texture itself as _LinesTex.
		if (isPMCat == true && isPMCat_FancyInklines == false) {
			this.maskTexture = (Texture2D)Texture2D.Instantiate (lineTex);
		}


		magicWandProgressBar.currentValue = 0;

		// Targets are cleared after the progress reset and before the background texture changes.
		ForceClearCameras ();

		Texture colouredPicture = colouringManager.GetColouredPicture (pictureId);
		// A missing saved picture, or an alwaysClear picture, starts on white; otherwise painting
		// continues on top of the saved picture.
		if (colouredPicture == null || colouringManager.GetColouringInfo (pictureId).alwaysClear == true) {
			//either the colouringmanager wasn't made before sceneload anim completed (eg, dev has starter on, city> builds scene, > from starter, click back into city > /which insta loads dolphin)
			strokeBackground.material.mainTexture = defaultWhiteBackgroundTexture;

		} else {

			strokeBackground.material.mainTexture = colouredPicture;
		}

		//rebuild the gizmo after the material has been updated
		Graphics.DrawMesh (strokeBackground.GetComponent<MeshFilter> ().mesh,
			strokeBackground.transform.position,
			strokeBackground.transform.rotation,
			strokeBackground.GetComponent<Renderer> ().material, LayerMask.NameToLayer ("Default"));
		/*******************************/

		if (isPMCat == true && isPMCat_FancyInklines == false) {
			// The other branch may bind a null inkline texture the first time; Spawn3DModel's
			// InitInklinesForPMCat binds the real one once it exists.
			GetComponent<Renderer> ().material.SetTexture ("_LinesTex", lineTex);
		} else {
			GetComponent<Renderer> ().material.SetTexture ("_LinesTex", inklineRenderTexture);
		}
		// Camera 0's target is the colour the plane shows; camera 1's target feeds both _BumpMap
		// and _GBuffer1Tex.
		GetComponent<Renderer> ().material.mainTexture = strokeGBufferCameras [0].targetTexture;
		GetComponent<Renderer> ().material.SetTexture ("_BumpMap", strokeGBufferCameras [1].targetTexture);
		GetComponent<Renderer> ().material.SetTexture ("_GBuffer1Tex", strokeGBufferCameras [1].targetTexture);


		// Started by name, so it runs at once up to its first yield; fingerPaintingModels is
		// assigned before that yield.
		StartCoroutine ("Spawn3DModel");

		NGUITools.SetActive (confirmClearPopup, false);
		// The next tap is ignored, so the tap that opened this screen does not paint.
		isFirstTap = true;


		// Each += must be matched by DetachFingerGesture in OnDisable, or handlers pile up on
		// every enable.
		FingerGestures.OnFingerTap += HandleOnFingerTap;
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;


		// Full colouring strength while painting; ReduceColouringStrengthToZero fades it during
		// OnClickMagic.
		GetComponent<Renderer> ().material.SetFloat ("_colouringStrength", 1);

		magnifierCheckbox.isChecked = false;


		LazyInitRenderTexture ();

		//If the prerender pictures didn't fire first time there's no possibility of stickers
		if (fingerPaintingModels == null) {
			Debug.Log ("Adding a default picture");
			OnSelectPicture (pictureId, true);
		}


		// Started on every enable; it exits at once when sparkleClips is empty.
		StartCoroutine ("SparkleAudio");


		Debug.Log ("Activate the camera tool for preview texture");
		int textureWidth = 1024;
		int textureHeight = 1024;
		if (Application.platform == RuntimePlatform.Android) {
			textureWidth = 320;
			textureHeight = 240;
		}

		if (cameraPreview != null) {
			cameraPreview.material.mainTexture = cameraPreviewTexture;
		}

		if (cameraReveal != null) {
			cameraReveal.material.mainTexture = cameraPreviewTexture;
		}


		// In portrait the reveal and device renders turn 90 degrees about this object's forward,
		// and the texture width scales by the aspect ratio: 768x1024 gives 0.75 scale and 0.125
		// offset, keeping the middle of the image.
		if (Screen.autorotateToPortrait) {
			cameraPreview.transform.localRotation = Quaternion.identity;
			deviceCameraRender.transform.localRotation = Quaternion.identity;
			cameraReveal.transform.localRotation = Quaternion.identity;

			cameraReveal.transform.RotateAround (cameraReveal.transform.position, transform.forward, 90);
			deviceCameraRender.transform.RotateAround (deviceCameraRender.transform.position, transform.forward, 90);

			Debug.Log ("Setting up for portrait mode");
			Vector2 device_cameraPreviewScale = new Vector2 ((float)Screen.width / (float)Screen.height, 1f);
			Vector2 device_cameraPreviewOffset = new Vector2 ((1 - device_cameraPreviewScale.x) / 2, 0);

			cameraReveal.material.SetTextureScale ("_MainTex", device_cameraPreviewScale);
			cameraReveal.material.SetTextureOffset ("_MainTex", device_cameraPreviewOffset);
		} else {
			// In landscape the scale is height over width: 1024x768 also gives 0.75 scale and
			// 0.125 offset.
			Vector2 device_cameraPreviewScale = new Vector2 ((float)Screen.height / (float)Screen.width, 1f);
			Vector2 device_cameraPreviewOffset = new Vector2 ((1 - device_cameraPreviewScale.x) / 2, 0);

			if (cameraReveal) {
				cameraReveal.material.SetTextureScale ("_MainTex", device_cameraPreviewScale);
				cameraReveal.material.SetTextureOffset ("_MainTex", device_cameraPreviewOffset);
			}
		}
	}

	/// <summary>
	/// Turns a tap into a full down, move and up with isSingleTap set, so OnFingerMove stamps one
	/// quad at the tap point. Nothing happens for the first tap after enable, while the clear popup
	/// is open, or when the tap misses the plane.
	/// </summary>
	void HandleOnFingerTap (int fingerIndex, Vector2 fingerPos)
	{
		if (isFirstTap) {
			Debug.Log ("Ignoring initial tap");
			isFirstTap = false;
			return;
		}

		if (confirmClearPopup.activeSelf) {
			//don't paint while the popup is open
			Debug.Log ("Don't paint while the popup is open");
			return;
		}

		Vector2 UVcoord;
		bool didIntersect = IntersectWithCollider (fingerPos, out UVcoord);
		if (didIntersect == false)
			return;

		isSingleTap = true;

		FingerGestures_OnFingerDown (fingerIndex, fingerPos);
		FingerGestures_OnFingerMove (fingerIndex, fingerPos);
		FingerGestures_OnFingerUp (fingerIndex, fingerPos, 1);
	}

	/// <summary>
	/// Resets the background and destroys every child of stroke camera 0 except the background and
	/// children whose names start with "StrokeCamera". The paint already drawn into the render
	/// targets stays until ForceClearCameras runs.
	/// </summary>
	protected void DestroyAllDrawingStrokes ()
	{
		strokeBackground.material.mainTexture = defaultWhiteBackgroundTexture;
		// The Length check allows an empty camera array, although the background line above still
		// needs strokeBackground.
		if (strokeGBufferCameras.Length > 0) {
			foreach (Transform child in strokeGBufferCameras[0].transform) {
				if (child.name != "StrokeBackground" && child.name.StartsWith ("StrokeCamera") == false) {
					GameObject.Destroy (child.gameObject);
				}
			}
		}
	}

	float _brushNormalBlendFactor = 1;

	/// <summary>
	/// Copied into each new stroke material as _BrushNormalBlendFactor, so a change only affects
	/// strokes started after it.
	/// </summary>
	public float brushNormalBlendFactor {
		get { return _brushNormalBlendFactor; }
		set {
			_brushNormalBlendFactor = value;
		}
	}


	/// <summary>
	/// Camera disabled and stuff
	/// </summary>
	protected virtual void OnDisable ()
	{
		// Saves the painting through OnDrawingComplete before teardown, unhooks gestures, kills
		// every Go tween (not just this object's), then destroys the models and stroke objects.
		MusicManager.Instance.TransitionMusic (true);
		OnDrawingComplete ();
		DetachFingerGesture ();
		Go.KillAllTweens ();

		if (fingerPaintingModels) {
			// Destroy happens at the end of the frame; the field is cleared now so checks later in
			// this frame already see no models.
			Destroy (fingerPaintingModels.gameObject, 0);
			fingerPaintingModels = null;
		}

		if (spawned3DModel != null) {
			Destroy (spawned3DModel.gameObject);
			spawned3DModel = null;
		}


		DestroyAllDrawingStrokes ();

		Destroy (ObjCamForRT);
	}

	/// <summary>
	/// Casts a ray from the UI camera using that camera's culling mask and counts a hit only if it
	/// lands on this object's own collider. uvCoord comes from RaycastHit.textureCoord, which Unity
	/// only fills for MeshColliders; after a miss it holds the default (0,0), so callers must check
	/// the return value first.
	/// </summary>
	bool IntersectWithCollider (Vector2 screenPos, out Vector2 uvCoord)
	{
		Ray ray = uiCamera.ScreenPointToRay (screenPos);

		bool result = false;
		RaycastHit hit;


		//special careful one for 3 cameras scenario of zoo
		LayerMask mask = uiCamera.GetComponent<Camera> ().cullingMask;
		if (Physics.Raycast (ray, out hit, float.MaxValue, mask)) {
			if (hit.collider == this.GetComponent<Collider> ()) {
				result = true;
			}
		}



		// Set even on a miss because out parameters must always be assigned.
		uvCoord = hit.textureCoord;

		if (result) {
			// On a hit the point light moves to the touch point, pulled back lightOffset along the
			// ray.
			Vector3 lightPos = hit.point - ray.direction * lightOffset;
			dynamicPointLight.transform.position = lightPos;
		}

		return result;
	}

	void Start ()
	{
		// With an empty tag every object camera 1 draws uses the replacement shader.
		strokeGBufferCameras [1].SetReplacementShader (fingerPaintingGBuffer1Shader, string.Empty);

		// Particle strokes then draw into the same colour texture as mesh strokes.
		if (particlePaintingCamera != null)
			particlePaintingCamera.targetTexture = strokeGBufferCameras [0].targetTexture;
	}

	/// <summary>
	/// Frees the textures this component made or was given, and clears the fields so no later check
	/// finds a destroyed object.
	/// </summary>
	void OnDestroy ()
	{
		if (magicTexture) {
			Destroy (magicTexture);
			magicTexture = null;
		}
		if (inklineRenderTexture) {
			Destroy (inklineRenderTexture);
			inklineRenderTexture = null;
		}

		if (copiedTexture2D) {
			Destroy (copiedTexture2D);
			copiedTexture2D = null;
		}
		if (cameraPreviewTexture) {
			Destroy (cameraPreviewTexture);
			cameraPreviewTexture = null;
		}
	}

	/// <summary>
	/// Builds strokeGBufferCameras from the root's camera and "StrokeCamera1", then the background,
	/// scale bases, brush material, stroke mesh and colour palettes. The rest of the code reads
	/// index 0 as the colour camera and index 1 as the G-buffer camera, so both must exist.
	/// </summary>
	void Awake ()
	{
		//current code requires one of these to be the active camera at all times when doing a >>> COPY <<< from the render texture to your painting.
		//otherwise we won't see any paint! (since there isn't one on )
		List<Camera> gBufferCameras = new List<Camera> ();

		Camera cam0 = strokeCameraRoot.GetComponent<Camera> ();
		// Find returns null if the child is missing, and the GetComponent call would then throw.
		Camera cam1 = strokeCameraRoot.transform.Find ("StrokeCamera1").GetComponent<Camera> ();

		if (cam0)
			gBufferCameras.Add (cam0);

		if (cam1)
			gBufferCameras.Add (cam1);


		// If cam0 were missing, cam1 would move to index 0 and the index roles would shift.
		strokeGBufferCameras = gBufferCameras.ToArray ();

		strokeBackground = strokeCameraRoot.transform.Find ("StrokeBackground").GetComponent<MeshRenderer> ();

		if (deviceCameraRender != null) {
			deviceCameraRender_BaseScale = deviceCameraRender.transform.localScale;

		}
		if (cameraReveal != null) {
			cameraRevealBase = cameraReveal.transform.localScale;
		}


		// A per-instance copy, so changes at runtime do not touch the template asset.
		regularBrushMaterial = new Material (regularBrushMaterialTemplate);

		// Shared scratch mesh for every stroke; see currentStrokeMesh.
		currentStrokeMesh = new Mesh ();

		if (Application.platform == RuntimePlatform.OSXPlayer) {
			Application.targetFrameRate = 60;
		}


		#region WebSafeColours
		// Tabs and newlines split the table; consecutive separators leave empty tokens, which the
		// length-6 check then drops.
		char[] delims = new char[] { ' ', ',', '.', ':', '\t', '\n' };
		string[] tokens = webSafe81ColourText.Split (delims);
		List<Color> webSafecolours = new List<Color> ();
		foreach (string s in tokens) {
			if (s.Length == 6) {
				webSafecolours.Add (NGUITools.ParseColor (s, 0));
			}
		}
		webSafe81Colours = webSafecolours.ToArray ();

		// Palettes 0 to 8 each take one column (i) of the table from rows 1 to 8, skipping row 0.
		// Palette 2 takes entries 11, 20, 29 and so on up to 74, and the last index used is 80, so
		// all 81 entries must parse.
		for (int i = 0; i < 9; i++) {
			colourSets [i].colours = new Color[8];
			for (int j = 0; j < 8; j++) {
				colourSets [i].colours [j] = webSafecolours [(j + 1) * 9 + i];
			}

			// Palette 1 starts on its fifth colour; the others on their fourth.
			colourSets [i].baseColourIndex = (i == 1) ? 4 : 3;
		}

		//black to white
		Color32 white = new Color32 (255, 255, 255, 255);
		Color32 black = new Color32 (0, 0, 0, 255);
		Color32 midGrey = new Color32 (127, 127, 127, 255);
		colourSets [9].colours = new Color[8];

		for (int j = 0; j < 8; j++) {
			// Eight steps from white to black with t = j/7: j=0 is white, j=7 is black. The
			// default is index 6, at t = 6/7.
			colourSets [9].colours [j] = (Color)Color32.Lerp (white, black, j / (8 - 1f));
		}
		colourSets [9].baseColourIndex = 6;

		//black to midgrey
		colourSets [10].colours = new Color[8];
		for (int j = 0; j < 8; j++) {
			// Black to grey 127 in eight steps; the default is the third step.
			colourSets [10].colours [j] = (Color)Color32.Lerp (black, midGrey, j / (8 - 1f));
		}
		colourSets [10].baseColourIndex = 2;


		//midgrey to lightgrey
		Color32 darkGrey = new Color32 (51, 51, 51, 255);
		Color32 lightGrey = new Color32 (204, 204, 204, 255);

		colourSets [11].colours = new Color[8];
		for (int j = 0; j < 8; j++) {
			// Grey 51 to grey 204 in eight steps; the default is index 3.
			colourSets [11].colours [j] = (Color)Color32.Lerp (darkGrey, lightGrey, j / (8 - 1f));
		}
		colourSets [11].baseColourIndex = 3;

		#endregion
	}

	public void ParticlePaintingOn ()
	{
		useParticlePainting = true;
	}

	public void ParticlePaintingOff ()
	{
		useParticlePainting = false;
	}

	void FingerGestures_OnFingerDown (int fingerIndex, Vector2 fingerPos)
	{
		//If you use your finger then you get your own camera.
		StopCamera ();

		// After a reveal the stroke is refused and currentTrackedFingerIndex stays unchanged.
		if (isRevealed)
			return; //don't allow any more painting

		// The finger is recorded even on a miss, so its moves reach OnFingerMove, where
		// touchIsNull then blocks them.
		currentTrackedFingerIndex = fingerIndex;

		Vector2 UVcoord;
		bool didIntersect = IntersectWithCollider (fingerPos, out UVcoord);
		if (didIntersect == false) {
			touchIsNull = true;
			// The sentinel lies outside 0..1, so no real UV can equal it.
			prevUVCoord = TapPositionOutsideRegion;//not touching anything
			return;
		}
		touchIsNull = false;

		// Each touch that starts on the plane adds magicPerTap, capped at 1.
		magicWandProgressBar.currentValue += magicPerTap;
		magicWandProgressBar.currentValue = Mathf.Clamp (magicWandProgressBar.currentValue, 0, 1);

		PointToRender point = new PointToRender (UVcoord, brushColour, brushSize);


		//set colour & texture - seem to have to instance a new now due to UV matching.
		if (currentStrokeGO == null && useParticlePainting == false) {
			// The first regular stroke of a touch gets a GameObject under stroke camera 0 with its
			// own copy of the brush material. Its colour, brush textures and magic base texture
			// are set now, so later changes only affect new strokes.
			currentStrokeGO = new GameObject ();
			currentStrokeGO.name = "Stroke" + currentStrokeCount;
			currentStrokeGO.AddComponent<MeshRenderer> ();
			currentStrokeGO.AddComponent<MeshFilter> ();

			// Stroke 0 sits at z 10 + 1.0, stroke 1 at 10 + 0.999, and so on.
			var z = (1000 - currentStrokeCount);
			var zFloat = (float)z / 1000f;

			currentStrokeGO.GetComponent<MeshFilter> ().mesh = new Mesh ();
			currentStrokeGO.GetComponent<MeshFilter> ().mesh.MarkDynamic ();
			currentStrokeGO.transform.parent = strokeGBufferCameras [0].transform;
			// The -0.5 offset centres the UV square on the camera: UV (0.5, 0.5) sits at local (0,
			// 0), and UV 0..1 spans -0.5..0.5.
			currentStrokeGO.transform.localPosition = new Vector3 (-0.5f, -0.5f, 10f + zFloat);
			// Magic strokes use the magic material and shader, which sample magicTexture through
			// _PrepaintedBaseTex.
			Material m = brushColour.a == 0 ? magicBrushMaterial : regularBrushMaterial;
			Material newStrokeMaterial = new Material (m);
			newStrokeMaterial.shader = brushColour.a == 0 ? magicBrushStrokeShader : strokeShader;
			newStrokeMaterial.SetTexture ("_PrepaintedBaseTex", magicTexture);
			// Only pictures 1 to 205 inclusive set _magicBrushDesiredAlphaValue to 1.
			if (pictureId >= 1 && pictureId <= 205) {
				newStrokeMaterial.SetFloat ("_magicBrushDesiredAlphaValue", 1);
			}
			newStrokeMaterial.color = brushColour;
			newStrokeMaterial.mainTexture = brushTexture;
			newStrokeMaterial.SetFloat ("_BrushNormalBlendFactor", brushNormalBlendFactor);
			newStrokeMaterial.SetTexture ("_BrushNormalTex", brushNormalTex);
			currentStrokeGO.GetComponent<Renderer> ().material = newStrokeMaterial;

			++currentStrokeCount;

			//start texture
			maskTexture = transparentZero16x16;
			// Every regular stroke starts with the blank 16x16 mask as its alpha region mask.
			newStrokeMaterial.SetTexture ("_AlphaRegionMaskTex", maskTexture);
		} else if (currentStrokeGO == null) {
			// In particle mode a particle prefab is made under stroke camera 0 at the finger's
			// world position, coloured with the brush colour.
			currentStrokeGO = Instantiate (paintingParticles, uiCamera.ScreenToWorldPoint (new Vector3 (fingerPos.x, fingerPos.y, -0.2f)), Quaternion.identity);
			var z = (1000 - currentStrokeCount);
			var zFloat = (float)z / 1000f;

			currentStrokeGO.transform.parent = strokeGBufferCameras [0].transform;
			currentStrokeGO.transform.position = uiCamera.ScreenToWorldPoint (new Vector3 (fingerPos.x, fingerPos.y, -0.2f));
			currentStrokeGO.GetComponent<ParticleSystem> ().startColor = brushColour;

			// Only the exact colour (0,0,0,0) counts as magic here, while mesh strokes check alpha
			// alone.
			if (brushColour == new Color (0, 0, 0, 0)) {//we have to use an alpha of exactly zero to get 'magic' - shader is making this so, not finger painting.
				currentStrokeGO.GetComponent<ParticlePaintSystem> ().isMagic = true;
			}
		}


		//we lazy-instantiate the 'correct' painting model per tap/stroke
		//add a vert to the mesh, and draw it to whatever rendertargets our gbuffer + brush GO want to be drawn with

		AddQuadToMesh (point.uv, point.size, point.color, currentStrokeMesh);

		// The trail appears at the finger and takes the brush colour on every child except
		// "Lights".
		particleTrail.gameObject.transform.position = uiCamera.ScreenToWorldPoint (new Vector3 (fingerPos.x, fingerPos.y, -0.2f));
		foreach (Transform child in particleTrail.transform) {
			if (child.gameObject.name != "Lights") {
				child.GetComponent<ParticleSystem> ().startColor = brushColour;
			}
		}
		particleTrail.Play ();

		// This keeps SparkleAudio playing until finger up.
		playSparkles = true;

		// Moves then start from this point.
		prevUVCoord = UVcoord;
	}

	/// <summary>
	/// Runs for the life of the enable. While drawing, it starts a random clip at full volume
	/// whenever the source is idle or has faded below 1; otherwise it fades volume by 0.5 per
	/// second, so full to silent takes 2 s. With no clips it ends at once.
	/// </summary>
	IEnumerator SparkleAudio ()
	{
		if (sparkleClips.Length > 0) {

			// The source is added once and reused across enables.
			if (sparkle == null) {
				sparkle = this.gameObject.AddComponent<AudioSource> ();
			}

			while (true) {
				if (playSparkles) {
					if (!sparkle.isPlaying || sparkle.volume < 1) {
						sparkle.volume = 1;
						sparkle.clip = sparkleClips [UnityEngine.Random.Range (0, sparkleClips.Length)];
						sparkle.Play ();
					}
				} else {
					sparkle.volume -= Time.deltaTime / 2;
				}

				yield return null;

			}
		}
	}

	/// <summary>
	/// PlayClipAtPoint makes a temporary source at the world origin that removes itself when the
	/// clip ends.
	/// </summary>
	void PlaySingleNote ()
	{
		if (sparkleClips.Length > 0) {
			AudioClip sparkleClip = sparkleClips [UnityEngine.Random.Range (0, sparkleClips.Length)];
			AudioSource.PlayClipAtPoint (sparkleClip, Vector3.zero);
		}
	}

	//temp structurew
	public struct PointToRender
	{
		public Vector2 uv;
		public Color32 color;
		public float size;

		public PointToRender (Vector2 uv, Color32 color, float size)
		{
			this.uv = uv;
			this.color = color;
			this.size = size;
		}
	}

	static int i = 0;

	/// <summary>
	/// Adds the stroke segment from prevUVCoord to the current touch. In interpolation mode it
	/// stamps points along the line; in spacing mode it stamps one point once the finger has moved
	/// far enough. The quads are built into the shared mesh and drawn for this frame.
	/// </summary>
	void FingerGestures_OnFingerMove (int fingerIndex, Vector2 fingerPos)
	{
		// Only the finger that started the stroke may extend it.
		if (fingerIndex != currentTrackedFingerIndex)
			return;

		Vector2 UVcoord;
		bool didIntersect = IntersectWithCollider (fingerPos, out UVcoord);

		// A move off the plane draws nothing and leaves prevUVCoord at the last point on the
		// plane, so when the finger comes back the next segment starts from there.
		if (didIntersect == false) {
			return; //early out if we're off the sketchpad, we don't want to draw at all.
		}

		// A stroke that began off the plane never paints, even if the finger later moves onto it.
		if (touchIsNull) {
			//don't draw over any area if the previous touch was outside the region
			return;
		}

		// Replacing the sentinel stops interpolation from the far-off point (10, 10) across the
		// whole picture.
		if (prevUVCoord.Equals (TapPositionOutsideRegion)) {
			//this may happen on android if input flags android.1,3+4-even if we handle all the events
			//its hard to debug though for the finger input situation, so handling this case
			//0, 1 seem to be the only android events that affect this situation, so nice and easy to track/avoid
			//if we ever encounter this error again, look at these (w/ logs)
			prevUVCoord = UVcoord;
		}

		// A 0.05 move with 0.01 spacing gives 5 stamps and is then raised to 10; a 0.2 move gives
		// 20.
		int numOfPointsToRender = Mathf.CeilToInt ((Vector2.Distance (prevUVCoord, UVcoord) / pointSpacing));
		//make sure it always rendered something
		numOfPointsToRender = Mathf.Max (numOfPointsToRender, 10);

		List<Vector2> coordsInCurrentStroke = new List<Vector2> ();

		// Spacing mode stamps only the current point and moves prevUVCoord only when it stamps, so
		// short moves add up until they pass brushSpacing. A single tap always stamps.
		if (brushSpacing > 0.01f || isSingleTap) {
			if (Vector3.Distance (prevUVCoord, UVcoord) > brushSpacing || isSingleTap) {
				Vector2 newCoordSameDistance = UVcoord;
				PointToRender newPoint = new PointToRender (newCoordSameDistance, brushColour, brushSize);
				coordsInCurrentStroke.Add (newCoordSameDistance);
				prevUVCoord = UVcoord;

			}
		} else {
			// Interpolation uses t = i/n for i < n, so it includes the previous point but not the
			// current one, which starts the next segment. From (0.10, 0.1) to (0.20, 0.1) with n =
			// 10 it stamps x = 0.10, 0.11, ..., 0.19.
			for (int i = 0; i < numOfPointsToRender; i++) {
				Vector2 newCoordSameDistance = Vector3.Lerp (prevUVCoord, UVcoord, i / (float)numOfPointsToRender);
				PointToRender newPoint = new PointToRender (newCoordSameDistance, brushColour, brushSize);
				coordsInCurrentStroke.Add (newCoordSameDistance);
			}
			prevUVCoord = UVcoord;
		}




		// Particle strokes only follow the finger; no quads are built.
		if (useParticlePainting) {
			currentStrokeGO.transform.position = uiCamera.ScreenToWorldPoint (new Vector3 (fingerPos.x, fingerPos.y, -0.2f));
		}

		// DrawMesh queues the mesh for this frame only. The stroke cameras do not clear, so each
		// frame's quads stay in their targets.
		if (useParticlePainting == false) {
			AddQuadsToMesh (coordsInCurrentStroke.ToArray (), brushSize, brushColour, currentStrokeMesh);
			Graphics.DrawMesh (currentStrokeMesh,
				currentStrokeGO.transform.position,
				currentStrokeGO.transform.rotation,
				currentStrokeGO.GetComponent<Renderer> ().material, LayerMask.NameToLayer ("Default"));
		}

		particleTrail.gameObject.transform.position = uiCamera.ScreenToWorldPoint (new Vector3 (fingerPos.x, fingerPos.y, -0.2f));

		// Not clamped here, so long strokes can push the value past 1 until the next finger down
		// clamps it.
		magicWandProgressBar.currentValue += magicPerSecondDrawing * Time.deltaTime;
	}

	void FingerGestures_OnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// The stroke ends: particle emission stops, and currentStrokeGO is cleared so the next
		// down makes a new stroke. The trail and sparkle loop stop, the tap flag resets and a
		// single note plays.
		currentTrackedFingerIndex = -1;

		FingerGestures_OnFingerMove (fingerIndex, fingerPos);

		if (currentStrokeGO && currentStrokeGO.GetComponent<ParticleSystem> ()) {
			currentStrokeGO.GetComponent<ParticleSystem> ().Stop ();
		}
		currentStrokeGO = null;

		particleTrail.Stop ();

		playSparkles = false;
		isSingleTap = false;

		PlaySingleNote ();
	}


	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Space)) {
			MagicSnapshot ();
		}

		// Down on key press, move while held and up on release, all at the mouse position with the
		// stylus finger id, so this one id owns the stroke.
		if (Input.GetKeyDown (stylusKeyCode)) {
			FingerGestures_OnFingerDown (stylusFingerIndex, Input.mousePosition);
		} else if (Input.GetKey (stylusKeyCode)) {
			FingerGestures_OnFingerMove (stylusFingerIndex, Input.mousePosition);
		} else if (Input.GetKeyUp (stylusKeyCode)) {
			FingerGestures_OnFingerUp (stylusFingerIndex, Input.mousePosition, 0);
		}


		// Sets the preview's scale to itself, then scales the reveal and device renders by it
		// relative to their Awake bases: a base of (2,2,1) with a preview scale of (0.5,1,1) gives
		// (1,2,1). The device render keeps its base z.
		if (useDeviceCamera) {
			var device_cameraPreviewScale = Vector3.one;
			if (cameraPreview != null) {
				device_cameraPreviewScale = cameraPreview.gameObject.transform.localScale;
			} else {
				device_cameraPreviewScale = Vector3.zero;
			}

			if (cameraPreview != null) {
				cameraPreview.gameObject.transform.localScale = device_cameraPreviewScale;
			}

			if (cameraReveal != null) {
				cameraReveal.gameObject.transform.localScale = new Vector3 (cameraRevealBase.x * device_cameraPreviewScale.x,
					cameraRevealBase.y * device_cameraPreviewScale.y, cameraRevealBase.z * device_cameraPreviewScale.z);
			}


			if (deviceCameraRender != null) {
				deviceCameraRender.transform.localScale = new Vector3 (deviceCameraRender_BaseScale.x * device_cameraPreviewScale.x,
					deviceCameraRender_BaseScale.y * device_cameraPreviewScale.y, deviceCameraRender_BaseScale.z);
			}


			// extraRecordTime (10 s by default) after a reveal, painting and reveals are allowed
			// again. This only counts while useDeviceCamera is on.
			if (isRevealed == true) {
				extraRecordTimer += Time.deltaTime;
				if (extraRecordTimer >= extraRecordTime) {
					isRevealed = false;
					extraRecordTimer = 0;

				}
			}
		}
	}

	/// <summary>
	/// Undoes OnClickMagicNoTransition: hides the panel, shows the painting plane again and hides
	/// the reveal copy. Skinned models also get their renderer disabled and Animator speed set to
	/// 0, which needs an Animator on the model root.
	/// </summary>
	public void HideReveal ()
	{
		RevealPanel.SetActive (false);
		isRevealed = false;

		GetComponent<MeshRenderer> ().enabled = true;

		if (hasSkinnedMesh) {
			spawned3DModel.GetComponentInChildren<SkinnedMeshRenderer> ().enabled = false; 
			spawned3DModel.GetComponent<Animator> ().speed = 0; 
		}
		NGUITools.SetActive (spawned3DModel, false);
	}

	/// <summary>
	/// Places the effect prefab spawnEffectDistanceFromCamera along the reveal camera's ray through
	/// highResRevealEffectScreenPos, on layer 20. It needs the child made by
	/// SetupSpawnedRevealCamera.
	/// </summary>
	protected void ShowRevealEffect ()
	{
		Camera mainCam = spawnedCamera.GetComponent<Camera>();
		Camera revealCam = spawnedCamera.transform.Find("RevealEffectCamera").GetComponent<Camera>();

		var normUIPos = highResRevealEffectScreenPos;
		var pixelCoords = new Vector2(revealCam.pixelWidth * normUIPos.x, revealCam.pixelHeight * normUIPos.y);
		var ray = revealCam.GetComponent<Camera>().ScreenPointToRay(pixelCoords);
		var effectPos = ray.origin + spawnEffectDistanceFromCamera * ray.direction;
		if (highResrevealEffect != null) {
			var effectGO = Instantiate(highResrevealEffect, effectPos, Quaternion.identity);
			effectGO.layer = 20;
		}
	}

	/// <summary>
	/// Reveal without the tween chain or menu switch: applies the painting to the reveal copy,
	/// shows it and marks it revealed. Content that is neither free nor bought opens the store
	/// instead, passing this method and the caller, and returns.
	/// </summary>
	public void OnClickMagicNoTransition (ButtonPaintingDone caller)
	{
		if (isRevealed)
			return; //don't allow any more reveals

		if (UnityIAPManager.Instance && 
			!ColouringManager.Instance.GetColouringInfo (pictureId).isFreeInContainer &&
			UnityIAPManager.Instance.IsContentPurchased () == false) {
			GameObject go = GameObject.Find ("ContainerStoreHolder");
			ContainerStoreMasterControl storeMaster = go.GetComponentsInChildren<ContainerStoreMasterControl> (true)[0];
			storeMaster.ShowStore (NGUITools.FindActive<UICamera> (), OnClickMagicNoTransition, caller);
			return;
		}

		// The count goes up before the model check, so a picture without a reveal model still
		// counts.
		int paintingsCount = PlayerPrefs.GetInt ("PaintingsCount", 0);
		paintingsCount++;
		PlayerPrefs.SetInt ("PaintingsCount", paintingsCount);

		// Without a model, the caller's menu switch runs instead of a reveal.
		if (spawned3DModel == null) {
			caller.ExecuteSwitchMenu ();
			return;
		}

		GetComponent<MeshRenderer> ().enabled = false;
		RevealPanel.SetActive (true);

		Renderer[] renderers = spawned3DModel.GetComponentsInChildren<Renderer> (true);

		// Every renderer, inactive ones too, gets the stroke colour target as _ColouringTex on
		// each of its material instances.
		foreach (Renderer r in renderers) {
			Material[] materials = r.materials;
			foreach (Material m in r.materials) {
				m.SetTexture ("_ColouringTex", strokeGBufferCameras [0].targetTexture);
			}   

			r.materials = materials;
		}

		ShowRevealEffect ();

		NGUITools.SetActive (spawned3DModel, true);


		if (hasSkinnedMesh) {
			Debug.Log ("hasSkinnedMesh");
			ToggleAllRenderersInHierarchy (spawned3DModel.transform, true);
			spawned3DModel.GetComponent<Animator> ().Play (0, 0, ColouringManager.Instance.GetColouringInfo (pictureId).animationTime);
			spawned3DModel.GetComponent<Animator> ().speed = 1;
		} else {
			// Non-skinned models only record pivotTransform here, the root or the named reveal
			// bone, so OnClickMagic can kill tweens on it later.
			float spinComplete = 0;
			ColouringManager.ColouringInfo colouringInfo = ColouringManager.Instance.GetColouringInfo (pictureId);
			pivotTransform = spawned3DModel.transform;
			if (colouringInfo.revealRotationBone != string.Empty) {
				pivotTransform = spawned3DModel.transform.Find (colouringInfo.revealRotationBone);
			}
			spinComplete = 60;
		}

		isRevealed = true;
		timeObjectWasRevealed = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// The full reveal. It saves the drawing, destroys the inkline copy, applies the painting to
	/// the reveal copy, shows it and runs the spin-and-move chain picked from the model's pivot
	/// name and type. FinishReveal runs when the chain completes. UI input stays off until then,
	/// and the colouring fades over one second.
	/// </summary>
	public void OnClickMagic (ButtonPaintingDone caller)
	{
		if (homeButtonCollider.enabled == false)
			return;

		if (UnityIAPManager.Instance && 
			!ColouringManager.Instance.GetColouringInfo (pictureId).isFreeInContainer &&
			UnityIAPManager.Instance.IsContentPurchased () == false) {
			GameObject go = GameObject.Find ("ContainerStoreHolder");
			ContainerStoreMasterControl storeMaster = go.GetComponentsInChildren<ContainerStoreMasterControl> (true)[0];
			storeMaster.ShowStore (NGUITools.FindActive<UICamera> (), OnClickMagic, caller);
			return;
		}

		// Set before anything can return below, so a second click does nothing until the next
		// OnEnable.
		homeButtonCollider.enabled = false;
		OnDrawingComplete ();

		int paintingsCount = PlayerPrefs.GetInt ("PaintingsCount", 0);
		paintingsCount++;
		PlayerPrefs.SetInt ("PaintingsCount", paintingsCount);

		// Also ends HandleStartingAnimation's effect, whose completion handler checks for the
		// destroyed object.
		Destroy (spawned3DModelInkline);

		if (spawned3DModel != null) {
			Renderer[] renderers = spawned3DModel.GetComponentsInChildren<Renderer> (true);

			foreach (Renderer r in renderers) {
				Material[] materials = r.materials;
				foreach (Material m in r.materials) {
					m.SetTexture ("_ColouringTex", strokeGBufferCameras [0].targetTexture);
				}

				r.materials = materials;
			}
		}

		// Stops earlier tweens on the last recorded pivot before new ones start.
		Go.killAllTweensWithTarget (pivotTransform);

		if (spawned3DModel == null) {
			caller.ExecuteSwitchMenu ();
			return;
		}

		Camera mainCam = spawnedCamera.GetComponent<Camera> ();
		ShowRevealEffect ();

		NGUITools.SetActive (spawned3DModel, true);

		// Animals switch their Animator on and play Show as they appear.
		if (isAnimal) {
			spawned3DModel.GetComponentInChildren<Animator> ().enabled = true;
			spawned3DModel.GetComponentInChildren<Animator> ().Play ("Show");
		}

		// Perspective pictures end here. No chain runs, so FinishReveal, the input changes and the
		// colouring fade do not happen for them.
		if (usePerspective) {
			if (hasSkinnedMesh) {
				spawned3DModel.GetComponentInChildren<SkinnedMeshRenderer> ().enabled = true;
				spawned3DModel.GetComponent<Animator> ().speed = 1;
			}
			return;
		}

		float spinComplete = 0;
		ColouringManager.ColouringInfo colouringInfo = ColouringManager.Instance.GetColouringInfo (pictureId);
		pivotTransform = spawned3DModel.transform;
		// The named bone is a path found with Transform.Find; it must exist, because its name is
		// read next.
		if (colouringInfo.revealRotationBone != string.Empty) {
			pivotTransform = spawned3DModel.transform.Find (colouringInfo.revealRotationBone);
		}
		Debug.Log (pivotTransform.name);
		// Special cases chosen by the pivot's name can swap the pivot, start an Animator trigger,
		// or change the spin and nudge a child.
		if (pivotTransform.name.Contains ("bow_vs05")) {
			pivotTransform = pivotTransform.Find ("bow:hairbow");
		} else if (pivotTransform.name.Contains ("cat2_reveal")) {
			pivotTransform.GetComponent<Animator> ().speed = 1;
			pivotTransform.GetComponent<Animator> ().SetTrigger ("TriggerReveal");
			Debug.Log ("else if (pivotTransform.name.Contains('PMCat'))");
			spinComplete = 0;
		} else if (pivotTransform.name == "door2") {

			spinComplete = 140;
		} else if (pivotTransform.name.Contains ("Playroom_Colouring")) {
			spinComplete = 0;
			//nudge the light wall section
			var lightWall = pivotTransform.Find ("polySurface169/ight_wall_section");
			lightWall.transform.localPosition = new Vector3 (0.04f, 0, 0.001f);
		}

		// Past the early return usePerspective is false, so every non-animal ends up spinning 60
		// degrees here, replacing the values set above.
		if (isAnimal == false && colouringInfo.usePerspective == false) {
			Debug.Log ("if (!isAnimal && !colouringInfo.usePerspective)");
			spinComplete = 60;
		}
		// Cars always tween their root, whatever bone was found.
		if (colouringInfo.isCar == true) {
			pivotTransform = spawned3DModel.transform;
		}

		GoTweenConfig tc;

		// Animals and cat2_reveal turn once, adding spinComplete; the others play twice in
		// ping-pong, turning out and back.
		if (isAnimal || pivotTransform.name.Contains ("cat2_reveal")) {
			tc = new GoTweenConfig ()
			                      .localRotation (new Vector3 (0, spinComplete, 0), viaAddition: true);
		} else {
			tc = new GoTweenConfig ()
			                      .localRotation (new Vector3 (0, spinComplete, 0), viaAddition: true)
			                      .setIterations (2, GoLoopType.PingPong);
		}


		// With spinComplete 0, as for most animals, t and jump rotate by nothing and act as timed
		// pauses of 3 s and 0.1 s.
		GoTween t = new GoTween (pivotTransform, duration: 3f, config: tc);
		t.autoRemoveOnComplete = true;

		// Jump reuses tc, so it turns by spinComplete again in 0.1 s, then cross-fades to Walk; it
		// needs an Animator in the model.
		GoTween jump = new GoTween (pivotTransform, duration: 0.1f, config: tc);
		jump.setOnCompleteHandler (thisTween => {
			spawned3DModel.GetComponentInChildren<Animator> ().CrossFade ("Walk", 0.5f);
		});

		GoTweenConfig tc2 = new GoTweenConfig ()
		                        .localPosition (new Vector3 (0, 0, 5), viaAddition: true);
		GoTween t2 = new GoTween (pivotTransform, duration: 3.5f, config: tc2);

		// Animals move 5 units along local z over 3.5 s; other models move 45 units over 2.5 s,
		// both added to the current position.
		if (isAnimal == true) {
			tc2 = new GoTweenConfig ()
			                        .localPosition (new Vector3 (0, 0, 5), viaAddition: true);
			t2 = new GoTween (pivotTransform, duration: 3.5f, config: tc2);
		} else {
			tc2 = new GoTweenConfig ()
			                        .localPosition (new Vector3 (0, 0, 45), viaAddition: true);
			t2 = new GoTween (pivotTransform, duration: 2.5f, config: tc2);
		}

		// UI mouse and touch are off during the reveal; the old values go to FinishReveal to
		// restore.
		UICamera uiCam = NGUITools.FindInParents<UICamera> (base.gameObject);
		bool prevUseMouseValue = uiCam.useMouse;
		bool prevUseTouchValue = uiCam.useTouch;
		uiCam.useMouse = false;
		uiCam.useTouch = false;


		var chain = new GoTweenChain ();
		// The chain is picked by pivot name first, then by animal, then by car. The Playroom model
		// gets its own scale and lift tween, and cat2_reveal adds a 5 s wait after its spin.
		if (pivotTransform.name.Contains ("Cat01HighPolySideProject2UVs")) {
			chain.appendDelay (1);
			chain.append (t);
			chain.append (jump);//may equally just swap the animation from blinking to jumping if this ends up not working
			chain.appendDelay (1.5f);
			chain.append (t2);
		} else if (pivotTransform.name.Contains ("Playroom_Colouring")) {
			GoTweenConfig room_tc = new GoTweenConfig ()
			                             .scale (Vector3.one * roomRevealScale, viaAddition: true)
			                             .localPosition (Vector3.up * roomRevealTranslate, viaAddition: true)
			                             .setIterations (2, GoLoopType.PingPong);
			GoTween roomT = new GoTween (pivotTransform, duration: 2f, config: room_tc);
			chain.append (roomT);
			chain.appendDelay (0.5f);
		} else if (isAnimal == true) {
			chain.appendDelay (1);
			chain.append (t);
			chain.append (jump);
			chain.appendDelay (0.25f);
			chain.append (t2);
		} else if (colouringInfo.isCar == true) {
			chain.appendDelay (1);
			chain.append (t);
			chain.append (t2); //fancy jump
		} else {
			chain.appendDelay (1);
			chain.append (t);

			if (pivotTransform.name.Contains ("cat2_reveal")) {
				chain.appendDelay (5);
			}
		}

		// The stored data must be in place before the chain can finish and call FinishReveal.
		SetupFinishReveal(mainCam, uiCam, colouringInfo, caller, prevUseMouseValue, prevUseTouchValue);

		chain.setOnCompleteHandler(thisTween => {
			FinishReveal();
		});

		chain.play ();



		// The colouring fades over one real-time second alongside the tweens.
		StartCoroutine (ReduceColouringStrengthToZero ());

		if (isAnimal == true) {
			StartCoroutine ("SpeedRamp");
		}

		isRevealed = true;
		timeObjectWasRevealed = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Values OnClickMagic captures for FinishReveal, which runs later from the tween chain's
	/// completion handler.
	/// </summary>
	struct FinishRevealData
	{
		public Camera c;
		public UICamera uiCamera;
		public ColouringManager.ColouringInfo colouringInfo;
		public ButtonPaintingDone caller;
		public bool prevUseMouseValue;
		public bool prevUseTouchValue;
	}

	FinishRevealData finishRevealData = new FinishRevealData();

	void SetupFinishReveal(Camera c, UICamera uiCamera, ColouringManager.ColouringInfo colouringInfo, ButtonPaintingDone caller, bool prevUseMouseValue, bool prevUseTouchValue)
	{
		finishRevealData.c = c;
		finishRevealData.uiCamera = uiCamera;
		finishRevealData.colouringInfo = colouringInfo;
		finishRevealData.caller = caller;
		finishRevealData.prevUseMouseValue = prevUseMouseValue;
		finishRevealData.prevUseTouchValue = prevUseTouchValue;
	}

	/// <summary>
	/// Disables the UV camera. Animals, cars and PM cat pictures go back to the selected scene and
	/// let the spawner load it; all other pictures run the gallery switch. UI input comes back
	/// either way.
	/// </summary>
	public void FinishReveal()
	{
		Debug.Log("finished reveal step");
		finishRevealData.c.enabled = false;
		if (isAnimal || finishRevealData.colouringInfo.isCar == true || finishRevealData.colouringInfo.isPMCat == true) {
			DorteroSceneManager.Instance.ActivateSceneAndCamera(DorteroSceneManager.Instance.currentlySelectedScene);
			spawner.AllowSceneLoad (finishRevealData.caller);
		}

		// If touch was on before, mouse and touch are turned back on through EnableMouseAndTouch
		// with a delay of 1; otherwise only the mouse setting is restored and touch stays off.
		if (finishRevealData.prevUseTouchValue == true) {//some scenes are set to mouse input only, others touch only.
			finishRevealData.uiCamera.EnableMouseAndTouch(1);//wait >.1f seconds as uicamera caches numtouches etc every frame, so won't have changed from this frame.
		} else {
			finishRevealData.uiCamera.useMouse = finishRevealData.prevUseMouseValue;
			finishRevealData.uiCamera.useTouch = false;
		}

		if (isAnimal == false && finishRevealData.colouringInfo.isCar == false && finishRevealData.colouringInfo.isPMCat == false) {
			returnToGallerySwitch.ExecuteSwitchMenu();
		}
	}

	/// <summary>
	/// Falls linearly from 1 to 0 over one second of real time, so 0.25 s in gives 0.75. Real time
	/// keeps it unaffected by SpeedRamp's time scale changes.
	/// </summary>
	IEnumerator ReduceColouringStrengthToZero ()
	{
		float colouringStrength = 1;
		float timeStarted = Time.realtimeSinceStartup;
		while (colouringStrength > 0) {
			colouringStrength = Mathf.Max (0, timeStarted + 1 - Time.realtimeSinceStartup);
			GetComponent<Renderer> ().material.SetFloat ("_colouringStrength", colouringStrength);
			yield return null;
		}
	}

	public float extraRecordTime = 10;

	float lowSpeed = 0.3f;
	float rampSpeedIn = 3;
	float rampSpeedOut = 1;

	/// <summary>
	/// Slow motion for animal reveals. After 0.3 scaled seconds, timeScale drops by 3 per real
	/// second down to 0.3, which takes about 0.23 s. It holds for 0.6 scaled seconds (2 real
	/// seconds at 0.3), then rises by 1 per real second back to 1, taking about 0.7 s.
	/// </summary>
	IEnumerator SpeedRamp ()
	{
		yield return new WaitForSeconds (0.3f);

		float prevTime = Time.realtimeSinceStartup;
		while (Time.timeScale > lowSpeed) {
			Time.timeScale -= (Time.realtimeSinceStartup - prevTime) * rampSpeedIn; 
			Time.timeScale = Mathf.Max (lowSpeed, Time.timeScale);
			prevTime = Time.realtimeSinceStartup;
			yield return new WaitForEndOfFrame ();
		}

		// WaitForSeconds uses scaled time, so at timeScale 0.3 this wait lasts 2 real seconds.
		yield return new WaitForSeconds (2 * lowSpeed);

		prevTime = Time.realtimeSinceStartup;
		while (Time.timeScale < 1) {
			Time.timeScale += (Time.realtimeSinceStartup - prevTime) * rampSpeedOut;
			prevTime = Time.realtimeSinceStartup;
			yield return new WaitForEndOfFrame ();
		}

		// The last step up can go past 1, so it is set to exactly 1 at the end.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Copies freshly painted part of drawing to preview image on app's save button.
	/// </summary>
	public virtual void OnDrawingComplete ()
	{
		// Reads stroke camera 0's target into copiedTexture2D through RenderTexture.active and
		// ReadPixels, then saves it with the progress value. Locked pictures skip all of this. The
		// texture keeps the size of the first target it was made for.
		Debug.Log ("Drawing Complete");

		if (isPictureLocked) {
			//reject palette models for free trial app. fixes crash
			return;
		}

		RenderTexture drawingTexture = strokeGBufferCameras [0].targetTexture;
		RenderTexture.active = drawingTexture;

		if (!copiedTexture2D) {
			Debug.Log ("Creating copied texture of size: " + drawingTexture.width + "x" + drawingTexture.height);
			copiedTexture2D = new Texture2D (drawingTexture.width, drawingTexture.height);
		}

		copiedTexture2D.ReadPixels (new Rect (0, 0, drawingTexture.width, drawingTexture.height), 0, 0);
		copiedTexture2D.Apply ();
		// The id is cast to the PictureId enum for the name; an id with no enum member prints as
		// its number.
		copiedTexture2D.name = "OnDrawingComplete_" + (ColouringManager.PictureId)pictureId;

		// Everything except the town subclass saves; town pictures save only if they are zoo
		// objects or PM cat pictures.
		if ((this.GetType () != typeof(TownFingerPainting)) || isZooObject == true || ColouringManager.Instance.GetColouringInfo (pictureId).isPMCat == true) {
			ColouringManager colouringManager = ColouringManager.Instance;
			colouringManager.UpdateColouredImage (pictureId, copiedTexture2D, magicWandProgressBar.currentValue, true);
		}
	}

	void DrawQuad (Vector2 pos, float size, Color colour)
	{
		GL.Begin (GL.QUADS);

		GL.Color (colour);
		GL.TexCoord2 (0.0f, 1.0f); GL.Vertex3 (pos.x - size, pos.y - size, videoDepth);
		GL.TexCoord2 (1.0f, 1.0f); GL.Vertex3 (pos.x + size, pos.y - size, videoDepth);
		GL.TexCoord2 (1.0f, 0.0f); GL.Vertex3 (pos.x + size, pos.y + size, videoDepth);
		GL.TexCoord2 (0.0f, 0.0f); GL.Vertex3 (pos.x - size, pos.y + size, videoDepth);
		GL.End ();
	}



	/// <summary>
	/// Appends one square quad of half-size size around pos. The vertices go (-,-), (+,+), (+,-),
	/// (-,+) with matching corner UVs, and the triangles are 0,1,2 and 1,0,3 offset by the old
	/// vertex count, so they share the 0-1 diagonal. With 4 vertices already there, the indices are
	/// 4,5,6,5,4,7. pos (0.5, 0.5) with size 0.01 spans 0.49 to 0.51.
	/// </summary>
	void AddQuadToArrays (Vector2 pos, float size, Color colour, List<Vector3> vtxsList, List<Vector2> uvsList, List<Color32> colors32, List<int> idxsList)
	{
		int currentVertexCount = vtxsList.Count ();

		vtxsList.Add (new Vector3 (pos.x - size, pos.y - size, videoDepth));
		vtxsList.Add (new Vector3 (pos.x + size, pos.y + size, videoDepth));
		vtxsList.Add (new Vector3 (pos.x + size, pos.y - size, videoDepth));
		vtxsList.Add (new Vector3 (pos.x - size, pos.y + size, videoDepth));

		uvsList.Add (new Vector2 (0.0f, 0.0f));
		uvsList.Add (new Vector2 (1.0f, 1.0f));
		uvsList.Add (new Vector2 (1.0f, 0.0f));
		uvsList.Add (new Vector2 (0.0f, 1.0f));
		for (int i = 0; i < 4; ++i) {
			colors32.Add (colour);
		}

		//naturally you have two triangles
		idxsList.Add (currentVertexCount + 0);
		idxsList.Add (currentVertexCount + 1);
		idxsList.Add (currentVertexCount + 2);
		idxsList.Add (currentVertexCount + 1);
		idxsList.Add (currentVertexCount + 0);
		idxsList.Add (currentVertexCount + 3);
	}

	/// <summary>
	/// Flips the live device camera view. Turning it on shows the preview texture on
	/// deviceCameraRender and fills the progress bar; turning it off hides the render.
	/// </summary>
	public void ToggleCamera ()
	{
		//available in back and front modes
		Debug.Log ("TOGGLE CAMERA before setting using camera = " + usingCamera);
		usingCamera = !usingCamera;
		Debug.Log ("TOGGLE CAMERA after setting using camera = " + usingCamera);

		if (usingCamera) {
			Debug.Log ("Activate the camera tool");
			deviceCameraRender.material.mainTexture = cameraPreviewTexture;
			deviceCameraRender.enabled = true;
			magicWandProgressBar.currentValue = 1;
		} else {
			deviceCameraRender.enabled = false;
		}
	}

	/// <summary>
	/// Called on every finger down, so painting ends the device camera view.
	/// </summary>
	void StopCamera ()
	{
		if (usingCamera) {
			Debug.Log ("Stop using the camera");
			deviceCameraRender.enabled = false;
			usingCamera = false;
		}
	}

	/// <summary>
	/// Clear runs before the arrays are read, so the lists start empty and the mesh ends up holding
	/// just this one quad.
	/// </summary>
	void AddQuadToMesh (Vector2 pos, float size, Color colour, Mesh m)
	{
		m.Clear ();
		List<int> newTris = new List<int> ();
		List<Vector3> vtxs = m.vertices.ToList ();
		List<Vector2> uvs = m.uv.ToList ();
		List<Color32> colors32 = m.colors32.ToList ();
		AddQuadToArrays (pos, size, colour, vtxs, uvs, colors32, newTris);
		m.vertices = vtxs.ToArray ();
		m.uv = uvs.ToArray ();
		m.colors32 = colors32.ToArray ();
		m.triangles = newTris.ToArray ();
	}

	/// <summary>
	/// The mesh is cleared first, so it ends with exactly these quads: 10 positions give 40
	/// vertices and 60 indices, and an empty array leaves an empty mesh.
	/// </summary>
	void AddQuadsToMesh (Vector2[] positions, float size, Color colour, Mesh m)
	{
		m.Clear ();
		List<Vector3> vtxs = m.vertices.ToList ();
		List<Vector2> uvs = m.uv.ToList ();
		List<Color32> colors32 = m.colors32.ToList ();
		List<int> newTris = new List<int> ();
		for (int i = 0; i < positions.Length; ++i) {
			AddQuadToArrays (positions [i], size, colour, vtxs, uvs, colors32, newTris);
		}
		m.vertices = vtxs.ToArray ();
		m.uv = uvs.ToArray ();
		m.colors32 = colors32.ToArray ();
		m.triangles = newTris.ToArray ();
	}

	/// <summary>
	/// Wipes the painting: the stroke targets are re-rendered with a solid clear, stroke objects
	/// are removed and the progress bar goes back to 0.
	/// </summary>
	public void Clear ()
	{
		
		ForceClearCameras ();
		DestroyAllDrawingStrokes (); //take these all straight out as these object don't exist anymore :S

		requireClear = true;

		magicWandProgressBar.currentValue = 0;
	}

	bool requireClear = true;
	/// <summary>
	/// Spawn3DModel recomputes it for each picture before anything reads it.
	/// </summary>
	bool isAnimal = true;
	/// <summary>
	/// OnEnable sets it back to true; HandleOnFingerTap clears it on the first tap it ignores.
	/// </summary>
	bool isFirstTap = true;

	/// <summary>
	/// Must remove the same four handlers OnEnable adds, so the events do not keep calling into a
	/// disabled painter.
	/// </summary>
	protected void DetachFingerGesture ()
	{
		FingerGestures.OnFingerTap -= HandleOnFingerTap;
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
	}

	bool IsLockedContainerApp ()
	{
		if (ContainerSceneSelect.isInContainer) {
			if (!ContainerStoreMasterControl.appHasBeenPurchased (ContainerSceneSelect.currentProject))
				return true;
			else
				return false;
		} else
			return false;
	}
}
