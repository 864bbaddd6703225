using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class CarTests : WorldTest
{
	/// <summary>
	/// The car root sits on the forward axis at z and carries a box collider and a kinematic
	/// Rigidbody. A child named "Body" holds a 2x1x3 collider and the MeshRenderer handed to
	/// CarUserControl as mainRenderer. The tests move the car by setting its position directly.
	/// </summary>
	static CarUserControl Car(float z)
	{
		GameObject car = Make("Car"), body = Make("Body", car.transform);
		car.tag = "Car";
		car.transform.position = Vector3.forward * z;
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>().isKinematic = true;
		body.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 3f);
		var control = car.AddComponent<CarUserControl>();
		control.mainRenderer = body.AddComponent<MeshRenderer>();
		return control;
	}

	static void Near(float e, float a) { Assert.InRange(a, e - 0.01f, e + 0.01f); }

	/// <summary>
	/// One frame per move, so each pointer step is read as that frame's drag.
	/// </summary>
	static void Move(float x, float y) { MouseMove(new Vector2(x, y)); Frame(); }

	/// <summary>
	/// Deactivating and then activating runs OnDisable and OnEnable again, so components that read
	/// their data on enable pick up values changed since.
	/// </summary>
	static void Reopen(GameObject go) { go.SetActive(false); go.SetActive(true); }

	[Fact]
	public void PhotoCameraOrbitsCarByDrag()
	{
		SetScreenSize(1000, 500);
		var car = Car(5f);
		var chase = Make("ChaseCam").AddComponent<Camera>();
		chase.gameObject.AddComponent<CarCamera>();
		GameObject button = Make("PhotoButton"), rig = Make("PhotoRig");
		var orbit = Make("OrbitCam", rig.transform).AddComponent<Camera>();
		// The rig stays inactive until photoButton is set, so the button is already in place when
		// PhotoCamera's OnEnable runs on activation.
		rig.SetActive(false);
		rig.AddComponent<PhotoCamera>().photoButton = button;
		rig.SetActive(true);
		Frame();
		Assert.Same(car.transform, rig.transform.parent);
		Assert.True(button.activeSelf && CarCamera.photoCameraActive && !chase.enabled);
		Near(-8f, orbit.transform.localPosition.z);

		// 100 degrees per screen width; pitch 10..80; roll 0; released, it fades 10 % a frame.
		MouseDown(new Vector2(500f, 450f));
		Move(500f, 450f);
		// A 100 px drag across the 1000 px screen is 10 degrees of yaw.
		Move(600f, 450f);
		Near(10f, rig.transform.localEulerAngles.y);
		// This 450 px drag is 45 degrees, and the pitch must end at the 80 degree limit.
		Move(600f, 0f);
		Near(80f, rig.transform.localEulerAngles.x);
		Near(0f, rig.transform.localEulerAngles.z);
		Move(700f, 0f);
		float y = rig.transform.localEulerAngles.y;
		// The last drag left 10 degrees a frame. Fading 10 % a frame, the two frames after release
		// add 9 + 8.1 = 17.1 degrees.
		MouseUp();
		Frame();
		Frame();
		Near(y + 17.1f, rig.transform.localEulerAngles.y);
		MouseDown(new Vector2(500f, 0f));
		Frame();
		Move(500f, 500f); // 100 degrees up stops at 10
		Near(10f, rig.transform.localEulerAngles.x);
		MouseUp();
		// Turning the rig off must hand control back to the chase camera and hide the button.
		rig.SetActive(false);
		Frame();
		Assert.False(CarCamera.photoCameraActive || button.activeSelf || !chase.enabled);
	}

	[Fact]
	public void OverrideZoneSteersCarToTargetThenClears()
	{
		// The car starts 10 units back, so the first frame starts the zone with the car outside;
		// the car then jumps to the origin, inside the trigger.
		var car = Car(-10f);
		var zone = Make("Zone");
		zone.AddComponent<BoxCollider>().isTrigger = true;
		var target = zone.AddComponent<SetTargetOverride>().target = Make("Target").transform;
		target.position = Vector3.right * 10f;
		Frame();
		car.transform.position = Vector3.zero;
		Frame();
		Assert.Same(target, car.OverrideTarget);
		RunSeconds(3f);
		Assert.Null(car.OverrideTarget);
	}

	/// <summary>
	/// Builds a trigger sector whose slow-motion camera starts disabled and whose sparks do not
	/// play on awake. It then moves the car 0.2 units in and checks that the camera is on and the
	/// sparks play at the car's position.
	/// </summary>
	static SpecialTreatmentSector Sector(CarUserControl car, bool onlyOnce, float timer)
	{
		var go = Make("Sector");
		go.AddComponent<BoxCollider>().isTrigger = true;
		var sector = go.AddComponent<SpecialTreatmentSector>();
		sector.onlyOnce = onlyOnce;
		sector.timer = timer;
		(sector.specialCamera = Make("SlowCam").AddComponent<Camera>()).enabled = false;
		GameObject sparks = Make("Sparks");
		// The sparks stay inactive while playOnAwake is cleared, so activating them does not start
		// the effect.
		sparks.SetActive(false);
		(sector.particles = sparks.AddComponent<ParticleSystem>()).playOnAwake = false;
		sparks.SetActive(true);
		Frame();
		car.transform.position = Vector3.right * 0.2f;
		Frame();
		Assert.True(sector.specialCamera.enabled && sector.particles.isPlaying);
		Assert.Equal(car.transform.position, sector.particles.transform.position);
		return sector;
	}

	[Fact]
	public void SectorSlowsTimeInsideAndOnlyOnceTimerEndsItForGood()
	{
		var car = Car(-10f);
		var sector = Sector(car, false, -1f);
		Frame();
		// One frame after entry, the time scale is still easing down and not yet at lowSpeed; it
		// reaches lowSpeed within a second.
		Assert.InRange(Time.timeScale, 0.61f, 0.999f);
		RunSeconds(1f);
		Assert.Equal(sector.lowSpeed, Time.timeScale);
		car.transform.position = Vector3.forward * 10f;
		Frames(3);
		Assert.False(sector.specialCamera.enabled);
		RunSeconds(1.1f);
		Assert.Equal(1f, Time.timeScale);

		Object.Destroy(sector.gameObject);
		// With onlyOnce and a 0.5 s timer, 0.6 s ends the effect, and leaving and re-entering the
		// sector does not start it again.
		sector = Sector(car, true, 0.5f);
		RunSeconds(0.6f);
		Assert.False(sector.specialCamera.enabled);
		RunSeconds(1.1f);
		car.transform.position = Vector3.back * 10f;
		Frame();
		car.transform.position = Vector3.zero;
		Frame();
		Assert.False(sector.specialCamera.enabled);
		Assert.Equal(1f, Time.timeScale);

		Object.Destroy(sector.gameObject);
		car.transform.position = Vector3.back * 10f;
		sector = Sector(car, false, 0.5f); // the timer ends it without onlyOnce too
		RunSeconds(1.7f);
		Assert.False(sector.specialCamera.enabled);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RacePointDialogShowsPointsNeeded()
	{
		var iap = Make("IAP").AddComponent<IAPManager>();
		iap.carPrices = new[] { 100, 250 };
		iap.racePoints = 40;
		var dialog = Make("Dialog");
		var label = dialog.AddComponent<UILabel>();
		dialog.AddComponent<ShowRacepointsToNext>();
		// The points needed are the next car's price less the race points held: 100 - 40 = 60, and
		// with one car unlocked 250 - 40 = 210.
		Assert.Equal("Use 60 race points to unlock this car?", label.text);
		iap.carsUnlocked = 1;
		Reopen(dialog);
		Assert.Equal("Use 210 race points to unlock this car?", label.text);
	}

	[Fact]
	public void MenuMusicStartsHomeUnlessPlaying()
	{
		var menu = Make("Menu");
		menu.AddComponent<PlayMenuMusic>(); // no MusicManager yet: nothing happens
		var music = Make("Music").AddComponent<MusicManager>();
		music.tracks = new[] { new AudioClip("Home", 2f) };
		Reopen(menu);
		Assert.True(music.IsTrackPlaying(MusicManager.MusicTrack.Home));
		// Already playing: not restarted, so the 2 s track ends on time.
		RunSeconds(1.5f);
		Reopen(menu);
		// The 2 s track started at the first reopen has ended by 1.5 + 0.6 = 2.1 s. Had the second
		// reopen restarted it at 1.5 s, it would still be playing until 3.5 s.
		RunSeconds(0.6f);
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
	}
}
