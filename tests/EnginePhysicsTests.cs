/*
 * Checks game scripts against the engine host's simulated physics, camera, input and rendering.
 * Helpers build the scenes: MainCamera places a camera tagged MainCamera ten units behind the
 * origin, TouchScene adds a FingerGestures object for touch input, Body puts a collider at a
 * position, and Toy builds a gravity-free Rigidbody with a FingerTapAppliesForce configured while
 * the object is inactive. Tap holds the mouse for one frame and then runs three more so that
 * gesture handling can finish. Each fact then advances frames or seconds and asserts on positions,
 * velocities, flags or textures.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class EnginePhysicsTests : WorldTest
{
	static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	static Camera MainCamera()
	{
		GameObject go = Make("Camera");
		go.tag = "MainCamera";
		go.transform.position = V(0, 0, -10);
		return go.AddComponent<Camera>();
	}

	static Camera TouchScene()
	{
		Make("Gestures").AddComponent<FingerGestures>();
		return MainCamera();
	}

	// A FingerTapAppliesForce body at the origin, set up before it is enabled.
	static Rigidbody Toy(System.Action<FingerTapAppliesForce> setup)
	{
		// The object is inactive while components are added, so setup runs before the script's
		// Awake and OnEnable.
		var go = Body<BoxCollider>("Toy", Vector3.zero).gameObject;
		go.SetActive(false);
		var body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		setup(go.AddComponent<FingerTapAppliesForce>());
		go.SetActive(true);
		return body;
	}

	static T Body<T>(string name, Vector3 position) where T : Collider
	{
		GameObject go = Make(name);
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Relies on Camera.main, so a MainCamera-tagged camera must exist first.
	/// </summary>
	static Vector2 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	static void Tap(Vector2 at) { MouseDown(at); Frame(); MouseUp(); Frames(3); }

	[Fact]
	public void FruitSpawner_SpawnsAPartEveryInterval()
	{
		var spawner = Make("Spawner").AddComponent<FruitSpawner>();
		spawner.transform.position = V(1, 2, 3);
		spawner.fruitParts = new[] { Make("Apple"), Make("Pear") };
		spawner.timeBetweenSpawns = 0.5f;
		// The spawner makes its first part in the first frame; the next comes one interval later,
		// so 0.45 s adds nothing and 0.55 s in total adds the second.
		Frame();
		Assert.Equal(1, spawner.transform.childCount);
		RunSeconds(0.45f);
		Assert.Equal(1, spawner.transform.childCount);
		RunSeconds(0.1f);
		Assert.Equal(2, spawner.transform.childCount);
		foreach (Transform part in spawner.transform)
		{
			Assert.Contains(part.name, new[] { "Apple(Clone)", "Pear(Clone)" });
			// Parts spawn as children, at the spawner's position.
			Assert.Equal(V(1, 2, 3), part.position);
		}
	}

	[Fact]
	public void FruitKillVolume_DestroysOnlyFruit()
	{
		var volume = Body<BoxCollider>("Volume", V(0, -5, 0));
		// The 2-unit-high trigger centred at y -5 spans y -6 to -4; the test expects both falling
		// spheres to enter it within a second.
		volume.size = V(10, 2, 10);
		volume.isTrigger = true;
		volume.gameObject.AddComponent<FruitKillVolume>();
		var fruit = Body<SphereCollider>("Fruit", V(0, -2, 0)).gameObject;
		fruit.AddComponent<Rigidbody>();
		fruit.AddComponent<Fruit>();
		var rock = Body<SphereCollider>("Rock", V(2, -2, 0)).gameObject;
		rock.AddComponent<Rigidbody>();
		RunSeconds(1f);
		Assert.True(fruit == null);
		// The rock has no Fruit component, so it survives and keeps falling below the volume's
		// top.
		Assert.True(rock != null && rock.transform.position.y < -4.5f);
	}

	[Fact]
	public void Fruit_TapOnItSplitsIt()
	{
		TouchScene();
		var half = Make("Half");
		half.AddComponent<Rigidbody>().isKinematic = true;
		var fruit = Body<SphereCollider>("Melon", Vector3.zero).gameObject;
		fruit.transform.parent = Make("Bowl").transform;
		var body = fruit.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.velocity = V(1, 2, 0);
		var script = fruit.AddComponent<Fruit>();
		script.children = new[] { half, half };
		script.cutEffect = Make("Cut");
		// A tap at screen (10,10) misses the melon; the tap over the origin hits it.
		Tap(new Vector2(10, 10));
		Assert.True(fruit != null);
		Tap(OnScreen(Vector3.zero));
		Assert.True(fruit == null);
		Transform bowl = GameObject.Find("Bowl").transform;
		// The melon is destroyed; the bowl then holds two halves and the cut effect, three
		// children.
		Assert.Equal(3, bowl.childCount);
		// Every half is expected to inherit the melon's velocity (1,2,0).
		Assert.All(bowl.GetComponentsInChildren<Rigidbody>(), r => Assert.Equal(V(1, 2, 0), r.velocity));
		Assert.Equal(Vector3.one * 0.001f, bowl.Find("Cut(Clone)").localScale);
	}

	[Theory]
	[InlineData(false, 10f)]
	[InlineData(true, 4f)]
	public void FingerTapAppliesForce_TapPushes_DragMoves_ReleaseDrops(bool cameraDepth, float depth)
	{
		Camera cam = TouchScene();
		var body = Toy(t => { t.dragMovesCameraDepth = cameraDepth; t.dragCameraDepth = depth; });
		Transform box = body.transform;
		Vector2 at = OnScreen(Vector3.zero);
		Tap(at);
		// The tap is expected to push the body forward and upward, with more forward than upward
		// speed.
		Assert.True(body.velocity.z > 0 && body.velocity.y > 0 && body.velocity.y < body.velocity.z);
		body.velocity = Vector3.zero;
		box.position = Vector3.zero;
		MouseDown(at);
		Frame();
		MouseMove(at + new Vector2(100, 0));
		Frames(3);
		// With cameraDepth false the expected depth is 10, the body's own distance from the camera
		// at z -10; otherwise the drag uses depth 4.
		Vector3 expected = cam.ScreenToWorldPoint(V(at.x + 100, at.y, depth));
		// While dragged the body is kinematic and sits on the pointer's world point at that depth.
		Assert.True(body.isKinematic);
		Assert.True((box.position - expected).magnitude < 1e-3f);
		MouseUp();
		Frame();
		Assert.False(body.isKinematic);
		RunSeconds(0.5f);
		// After release the body is no longer kinematic and is expected to fall more than half a
		// unit in 0.5 s.
		Assert.True(box.position.y < expected.y - 0.5f);
	}

	[Fact]
	public void FingerTapAppliesForce_RequiresColouring()
	{
		TouchScene();
		GameObject cm = Make("Colouring");
		Make("Cat", cm.transform).AddComponent<ColouringInfoData>().data.pictureId = ColouringManager.PictureId.Cat;
		var manager = cm.AddComponent<ColouringManager>();
		var body = Toy(t => t.requiresColouring = true);
		GameObject box = body.gameObject;
		Tap(OnScreen(Vector3.zero));
		// The Cat picture has no coloured texture yet, so the tap does nothing.
		Assert.Equal(Vector3.zero, body.velocity);
		manager.SetColouredPicture((int)ColouringManager.PictureId.Cat, new Texture2D(4, 4) { name = "cat" });
		// The toy is switched off and on after the picture is coloured, so the test expects the
		// colouring state to be read on enable.
		box.SetActive(false);
		box.SetActive(true);
		Tap(OnScreen(Vector3.zero));
		Assert.True(body.velocity.z > 0);
	}

	[Fact]
	public void AnimTriggers_JumpDownOnlyInsideJumpTrigger()
	{
		var horse = Body<BoxCollider>("Horse", V(0, 0, 20)).gameObject;
		horse.AddComponent<Rigidbody>().isKinematic = true;
		var animator = horse.AddComponent<Animator>();
		horse.AddComponent<AnimTriggers>();
		Body<BoxCollider>("JumpTrigger", V(0, 0, 5)).isTrigger = true;
		Body<BoxCollider>("Fence", V(0, 0, 10)).isTrigger = true;
		// The order 10, 5, 20 checks that JumpDown is false on the fence, set inside JumpTrigger,
		// and cleared again in open space.
		foreach (float z in new[] { 10f, 5f, 20f })
		{
			horse.transform.position = V(0, 0, z);
			Frames(3);
			Assert.Equal(z == 5f, animator.GetBool("JumpDown"));
		}
	}

	[Fact]
	public void HorseAnimController_StepsWhenAllFeetOnGround()
	{
		// The ground spans x -3 to 3 with its top at y 0; foot 0 stands on it, and foot 1 at x 6
		// stands on Rock.
		Body<BoxCollider>("Ground", V(0, -0.5f, 0)).size = V(6, 1, 2);
		Body<BoxCollider>("Rock", V(6, -0.5f, 0));
		var feet = new[] { V(0, 0.4f, 0), V(6, 0.4f, 0) }.Select((p, i) =>
		{
			var foot = Body<BoxCollider>("Foot" + i, p).gameObject;
			foot.AddComponent<Rigidbody>().useGravity = false;
			return foot.AddComponent<HorseAnimFoot>();
		}).ToArray();
		var horse = Make("Horse").AddComponent<HorseAnimController>();
		horse.feet = feet;
		horse.body = new Rigidbody[0];
		horse.canWalk = true;
		Frames(4);
		Assert.True(feet[0].isTouchingGround);
		// Foot 1 overlaps Rock, not Ground, and is expected not to count as touching ground, so
		// neither foot gets forward velocity.
		Assert.False(feet[1].isTouchingGround);
		Assert.All(feet, f => Assert.Equal(0f, f.GetComponent<Rigidbody>().velocity.z));
		// Moving foot 1 to x 2 puts it over the ground; with all feet down the horse steps and
		// foot 0 moves forward.
		feet[1].transform.position = V(2, 0.4f, 0);
		Frames(4);
		Assert.True(feet[1].isTouchingGround);
		Assert.True(feet[0].GetComponent<Rigidbody>().velocity.z > 0);
	}

	[Fact]
	public void SelectCameraClearMode_SolidOnlyForALoneCamera()
	{
		var cam = MainCamera();
		cam.gameObject.AddComponent<SelectCameraClearMode>();
		Frame();
		Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
		Make("Other").AddComponent<Camera>();
		Frame();
		// A second camera in the scene switches the clear mode to Depth on the next frame.
		Assert.Equal(CameraClearFlags.Depth, cam.clearFlags);
	}

	[Fact]
	public void SetCameraFov_NarrowsTheView()
	{
		var cam = MainCamera();
		cam.gameObject.AddComponent<SetCameraFov>();
		Frame();
		Assert.Equal(0.02f, cam.fieldOfView);
	}

	[Fact]
	public void TakePhotoButton_PictureReachesPreview()
	{
		SetScreenSize(64, 48);
		var photo = Make("PhotoCamera").AddComponent<Camera>();
		photo.clearFlags = CameraClearFlags.SolidColor;
		photo.backgroundColor = Color.red;
		var preview = Make("Preview").AddComponent<UITexture>();
		preview.gameObject.AddComponent<TweenScale>().from = Vector3.zero;
		var button = Make("Button").AddComponent<TakePhotoButton>();
		button.photoCamera = photo;
		button.photoPreview = preview;
		System.Action click = () => button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		click();
		Frame();
		var shot = (Texture2D)preview.mainTexture;
		// The screen is 64 by 48, so each of the 3072 captured pixels must be the photo camera's
		// red background.
		Assert.Equal(64 * 48, shot.GetPixels32().Count(c => c.r == 255 && c.g == 0 && c.a == 255));
		click();
		RunSeconds(0.5f);
		// A click while the preview shows keeps the same shot; half a second in, the scale tween
		// is about halfway.
		Assert.Same(shot, preview.mainTexture);
		Assert.True(preview.transform.localScale.x is > 0.4f and < 0.6f);
		RunSeconds(0.6f);
		// By 1.1 s the shot is destroyed; the next click makes a new texture.
		Assert.True(shot == null);
		click();
		Frame();
		Assert.NotSame(shot, preview.mainTexture);
	}

	[Fact]
	public void ObjectLinearMeshUVs_MapsOntoAMeshInstance()
	{
		var shared = new Mesh { vertices = new[] { V(0, 0, 0), V(0, 1, 1), V(0, 2, 2) } };
		GameObject go = Make("Model");
		go.AddComponent<MeshFilter>().sharedMesh = shared;
		var skin = go.AddComponent<SkinnedMeshRenderer>();
		go.AddComponent<ObjectLinearMeshUVs>();
		Frame();
		// u falls by 0.5 per unit along the vertex line, from 1 at the origin to 0 at (0,2,2), and
		// v sits 0.03 above u.
		Vector2[] expected = { new Vector2(1f, 1.03f), new Vector2(0.5f, 0.53f), new Vector2(0f, 0.03f) };
		Assert.All(skin.sharedMesh.uv.Zip(expected), p => Assert.True((p.First - p.Second).magnitude < 1e-5f));
		// The UVs go onto the MeshFilter's own mesh instance, which the skinned renderer then
		// uses; the shared mesh keeps no UVs.
		Assert.Same(go.GetComponent<MeshFilter>().mesh, skin.sharedMesh);
		Assert.Empty(shared.uv);
	}

	[Fact]
	public void TigerController_WalksToOasisThenEats()
	{
		var tiger = Make("Tiger").AddComponent<TigerController>();
		var anim = tiger.gameObject.AddComponent<Animation>();
		tiger.oasisPosition = V(5, 0, 0);
		tiger.speed = 2f;
		tiger.goFindOasis = true;
		Frames(40);
		Assert.True(anim.IsPlaying("Walk"));
		// After 40 frames the tiger is walking and has turned toward the oasis along +x.
		Assert.True(tiger.transform.forward.x > 0.6f);
		RunSeconds(4f);
		Vector3 stop = tiger.transform.position;
		Assert.True((tiger.oasisPosition - stop).magnitude <= 1f);
		Assert.True(anim.IsPlaying("Eat"));
		Frames(10);
		// Once eating it no longer moves.
		Assert.Equal(stop, tiger.transform.position);
	}

	[Fact]
	public void TigerMaterialTweaker_SetsOwnMaterial()
	{
		var shared = new Material(Shader.Find("Tiger"));
		var skin = Make("Tiger").AddComponent<SkinnedMeshRenderer>();
		skin.sharedMaterial = shared;
		var tweaker = Make("Tweaker").AddComponent<TigerMaterialTweaker>();
		tweaker.targetObject = skin.gameObject;
		tweaker.scaleX = 2; tweaker.scaleY = 3; tweaker.offsX = 4; tweaker.offsY = 5;
		Frame();
		Material own = skin.material;
		Assert.Equal(new[] { 2f, 3f, 4f, 5f }, new[] { "_ScaleX", "_ScaleY", "_OffsX", "_OffsY" }.Select(own.GetFloat));
		// The values go onto the renderer's own material instance; the shared material keeps its
		// zero.
		Assert.Equal(0f, shared.GetFloat("_ScaleX"));
	}

	[Fact]
	public void ParticleMod_StopsOnceAfterDuration()
	{
		var ps = Make("Sparks").AddComponent<ParticleSystem>();
		ps.gameObject.AddComponent<ParticleMod>().duration = 0.5f;
		RunSeconds(0.4f);
		Assert.True(ps.isPlaying);
		RunSeconds(0.2f);
		// With a duration of 0.5 s the system still plays at 0.4 s and has stopped by 0.6 s.
		Assert.False(ps.isPlaying);
	}

	[Fact]
	public void ParticlePaintSystem_MagicTakesListColours()
	{
		var ps = Make("Paint").AddComponent<ParticleSystem>();
		var paint = ps.gameObject.AddComponent<ParticlePaintSystem>();
		paint.colours = new[] { Color.red, Color.blue };
		Frames(5);
		Assert.Equal(Color.white, ps.startColor);
		paint.isMagic = true;
		var seen = Enumerable.Range(0, 30).Select(i => { Frame(); return ps.startColor; }).Distinct();
		// In magic mode each frame picks a list colour; over 30 frames both appear, and ordered by
		// red they are blue then red.
		Assert.Equal(new[] { Color.blue, Color.red }, seen.OrderBy(c => c.r));
	}

	[Fact]
	public void ParticleSelector_ClickedSystemAlonePlays()
	{
		var systems = new[] { "Rain", "Snow", "Stars" }.Select(n => Make(n).AddComponent<ParticleSystem>()).ToArray();
		Make("Selector").AddComponent<ParticleSelector>().splineParticleSystems = systems.Select(s => s.gameObject).ToArray();
		GUILayout.Click("Snow");
		Frame();
		// Clicking the Snow GUI button leaves only Snow active, and playing.
		Assert.Equal(new[] { false, true, false }, systems.Select(s => s.gameObject.activeSelf));
		Assert.True(systems[1].isPlaying);
	}

	[Fact]
	public void Raycast_NearestLiveColliderInMask()
	{
		Body<BoxCollider>("Disabled", V(0, 0, 2)).enabled = false;
		Body<BoxCollider>("Inactive", V(0, 0, 4)).gameObject.SetActive(false);
		Body<BoxCollider>("Layer8", V(0, 0, 6)).gameObject.layer = 8;
		Body<BoxCollider>("Far", V(0, 0, 8));
		var ray = new Ray(Vector3.zero, Vector3.forward);
		RaycastHit hit;
		// The disabled collider and the inactive object are skipped, so the nearest live hit is
		// the box on layer 8 at z 6.
		Assert.True(Physics.Raycast(ray, out hit, 100f));
		Assert.Equal("Layer8", hit.transform.name);
		Assert.Equal(-1, LayerMask.NameToLayer("Paint"));
		NameLayer(8, "Paint");
		Assert.True(Physics.Raycast(ray, out hit, 100f, ~(1 << LayerMask.NameToLayer("Paint"))));
		// Masking out layer 8 leaves Far; its unit box centred at z 8 is hit on the near face at
		// 7.5, with normal -z.
		Assert.Equal(("Far", V(0, 0, 7.5f), V(0, 0, -1)), (hit.collider.name, hit.point, hit.normal));
		// A 7-unit ray ends before that face at 7.5.
		Assert.False(Physics.Raycast(ray, out hit, 7f, ~(1 << 8)));
	}

	[Fact]
	public void MeshColliderHit_CarriesTextureCoord()
	{
		MainCamera();
		var mesh = new Mesh { vertices = new[] { V(-0.5f, -0.5f, 0), V(0.5f, -0.5f, 0), V(-0.5f, 0.5f, 0) } };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) };
		mesh.triangles = new[] { 0, 1, 2 };
		var quad = Make("Page");
		quad.transform.position = V(0, 0, 5);
		quad.transform.localScale = V(2, 2, 2);
		quad.AddComponent<MeshFilter>().sharedMesh = mesh;
		quad.AddComponent<MeshCollider>();
		RaycastHit hit;
		Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(OnScreen(V(0, -0.5f, 5))), out hit, 100f));
		// Scale 2 maps world (0,-0.5,5) to local (0,-0.25); on this triangle u is x+0.5 and v is
		// y+0.5, giving (0.5,0.25).
		Assert.True((hit.textureCoord - new Vector2(0.5f, 0.25f)).magnitude < 1e-4f);
		Assert.True((hit.point - V(0, -0.5f, 5)).magnitude < 1e-4f);
	}

	[Fact]
	public void Png_EncodedThenLoadedThroughWWW()
	{
		var tex = new Texture2D(2, 3);
		var pixels = Enumerable.Range(0, 6).Select(i => new Color32((byte)(i * 40), 7, 9, 255)).ToArray();
		tex.SetPixels32(pixels);
		string path = Path.Combine(Application.persistentDataPath, "p.png");
		// The PNG is written to a file and read back through WWW with a file URL; the pixels must
		// match exactly.
		File.WriteAllBytes(path, tex.EncodeToPNG());
		using (var www = new WWW("file://" + path))
			Assert.Equal(pixels, www.texture.GetPixels32());
		// A missing file gives a non-null error.
		Assert.NotNull(new WWW("file://" + path + ".missing").error);
	}
}
