using UnityEngine;
using Xunit;

public class CarTests : WorldTest
{
	// The player's car as the driving scene holds it: tagged Car, a trigger-capable body, a renderer with a collider 3 long.
	static CarUserControl MakeCar(Vector3 at)
	{
		GameObject car = Make("Car");
		car.tag = "Car";
		car.transform.position = at;
		car.AddComponent<BoxCollider>();
		car.AddComponent<Rigidbody>().isKinematic = true;
		GameObject body = Make("Body", car.transform);
		body.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 3f);
		CarUserControl control = car.AddComponent<CarUserControl>();
		control.mainRenderer = body.AddComponent<MeshRenderer>();
		return control;
	}

	static void Near(float expected, float actual, float tolerance = 0.01f)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	[Fact]
	public void PhotoCameraOrbitsTheCarByDragAndHandsTheViewBack()
	{
		EngineHost.SetScreenSize(1000, 500);
		CarUserControl car = MakeCar(new Vector3(5f, 0f, 5f));
		Camera chase = Make("ChaseCam").AddComponent<Camera>();
		chase.gameObject.AddComponent<CarCamera>();
		GameObject button = Make("PhotoButton");
		button.SetActive(false);
		GameObject rig = Make("PhotoRig");
		Camera orbitCam = Make("OrbitCam", rig.transform).AddComponent<Camera>();
		rig.SetActive(false);
		rig.AddComponent<PhotoCamera>().photoButton = button;
		EngineHost.Frame();

		rig.SetActive(true);
		EngineHost.Frame();
		Assert.Same(car.transform, rig.transform.parent);
		Assert.Equal(Vector3.zero, rig.transform.localPosition);
		Assert.True(button.activeSelf);
		Assert.True(CarCamera.photoCameraActive);
		Assert.False(chase.enabled);
		Near(-8f, orbitCam.transform.localPosition.z);

		// A tenth of the screen's width turns it 10 degrees; pitch is held to 10..80 and roll to 0.
		EngineHost.MouseDown(new Vector2(500f, 450f));
		EngineHost.Frame();
		EngineHost.MouseMove(new Vector2(600f, 450f));
		EngineHost.Frame();
		Near(10f, rig.transform.localEulerAngles.y);
		Near(10f, rig.transform.localEulerAngles.x);
		EngineHost.MouseMove(new Vector2(600f, 0f));
		EngineHost.Frame();
		Near(80f, rig.transform.localEulerAngles.x);
		Near(0f, rig.transform.localEulerAngles.z);
		EngineHost.MouseMove(new Vector2(700f, 0f));
		EngineHost.Frame();
		float y = rig.transform.localEulerAngles.y;

		// Released, the last turn goes on and keeps 90 % of itself each frame.
		EngineHost.MouseUp();
		EngineHost.Frame();
		Near(y + 9f, rig.transform.localEulerAngles.y);
		EngineHost.Frame();
		Near(y + 9f + 8.1f, rig.transform.localEulerAngles.y);

		rig.SetActive(false);
		EngineHost.Frame();
		Assert.False(CarCamera.photoCameraActive);
		Assert.False(button.activeSelf);
		Assert.True(chase.enabled);
	}

	[Fact]
	public void OverrideZoneSteersTheCarToItsTargetWhichThenClears()
	{
		CarUserControl car = MakeCar(new Vector3(0f, 0f, -10f));
		GameObject zone = Make("OverrideZone");
		zone.AddComponent<BoxCollider>().isTrigger = true;
		zone.transform.localScale = new Vector3(4f, 4f, 4f);
		SetTargetOverride setter = zone.AddComponent<SetTargetOverride>();
		setter.target = Make("Target").transform;
		setter.target.position = new Vector3(10f, 0f, 0f);
		EngineHost.Frame();
		Assert.Null(car.OverrideTarget);

		car.transform.position = Vector3.zero;
		EngineHost.Frame();
		Assert.Same(setter.target, car.OverrideTarget);

		EngineHost.RunSeconds(3f);
		Assert.Null(car.OverrideTarget);
		Assert.InRange((car.transform.position - setter.target.position).magnitude, 0f, car.reachDistance);
	}

	static SpecialTreatmentSector MakeSector(out Camera cam, out ParticleSystem particles)
	{
		GameObject sector = Make("Sector");
		sector.AddComponent<BoxCollider>().isTrigger = true;
		SpecialTreatmentSector treatment = sector.AddComponent<SpecialTreatmentSector>();
		cam = Make("SlowCam").AddComponent<Camera>();
		cam.enabled = false;
		particles = Make("Sparks").AddComponent<ParticleSystem>();
		treatment.specialCamera = cam;
		treatment.particles = particles;
		return treatment;
	}

	[Fact]
	public void SectorSlowsTimeWhileTheCarIsInsideAndRestoresItOnLeaving()
	{
		CarUserControl car = MakeCar(new Vector3(0f, 0f, -10f));
		SpecialTreatmentSector sector = MakeSector(out Camera cam, out ParticleSystem particles);
		EngineHost.Frame();

		car.transform.position = new Vector3(0.2f, 0f, 0f);
		EngineHost.Frame();
		Assert.True(cam.enabled);
		Assert.True(particles.isPlaying);
		Assert.Equal(car.transform.position, particles.transform.position);
		EngineHost.Frame();
		Assert.InRange(Time.timeScale, sector.lowSpeed + 0.01f, 0.999f);
		EngineHost.RunSeconds(1f);
		Assert.Equal(sector.lowSpeed, Time.timeScale);

		// Slowed, the physics step that sees it leave may come a frame later.
		car.transform.position = new Vector3(0f, 0f, 10f);
		EngineHost.Frames(3);
		Assert.False(cam.enabled);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void OnlyOnceSectorWithTimerEndsByItselfAndNeverReplays()
	{
		CarUserControl car = MakeCar(new Vector3(0f, 0f, -10f));
		SpecialTreatmentSector sector = MakeSector(out Camera cam, out ParticleSystem particles);
		sector.onlyOnce = true;
		sector.timer = 0.5f;
		EngineHost.Frame();

		car.transform.position = Vector3.zero;
		EngineHost.Frame();
		Assert.True(cam.enabled);
		EngineHost.RunSeconds(0.6f);
		Assert.False(cam.enabled);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(1f, Time.timeScale);

		// Out and in again: the sector has played.
		car.transform.position = new Vector3(0f, 0f, -10f);
		EngineHost.Frame();
		car.transform.position = Vector3.zero;
		EngineHost.Frame();
		Assert.False(cam.enabled);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void RacePointDialogShowsThePointsStillNeededOnEachOpening()
	{
		IAPManager iap = Make("IAP").AddComponent<IAPManager>();
		iap.carPrices = new[] { 100, 250 };
		iap.racePoints = 40;
		GameObject dialog = Make("Dialog");
		dialog.SetActive(false);
		UILabel label = dialog.AddComponent<UILabel>();
		dialog.AddComponent<ShowRacepointsToNext>();

		dialog.SetActive(true);
		Assert.Equal("Use 60 race points to unlock this car?", label.text);

		dialog.SetActive(false);
		iap.carsUnlocked = 1;
		dialog.SetActive(true);
		Assert.Equal("Use 210 race points to unlock this car?", label.text);
	}

	[Fact]
	public void MenuMusicStartsHomeOnlyWhenItIsNotPlaying()
	{
		GameObject menu = Make("Menu");
		menu.SetActive(false);
		menu.AddComponent<PlayMenuMusic>();
		menu.SetActive(true);
		Assert.Null(MusicManager.Instance);

		MusicManager music = Make("Music").AddComponent<MusicManager>();
		music.tracks = new[] { new AudioClip("Home", 2f), new AudioClip("Jungle", 2f) };
		AudioSource source = music.GetComponent<AudioSource>();
		menu.SetActive(false);
		menu.SetActive(true);
		Assert.True(music.IsTrackPlaying(MusicManager.MusicTrack.Home));
		Assert.Same(music.tracks[0], source.clip);

		// Already playing: left alone, so the 2 s track ends on time instead of starting over.
		EngineHost.RunSeconds(1.5f);
		menu.SetActive(false);
		menu.SetActive(true);
		EngineHost.RunSeconds(0.6f);
		Assert.False(source.isPlaying);
	}
}
