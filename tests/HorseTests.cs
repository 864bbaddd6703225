using System;
using System.IO;
using UnityEngine;
using Xunit;

public class HorseTests : WorldTest
{
	// A horse as its prefab holds it: collider, kinematic body, animator and controller.
	static HorseController MakeHorse(string name, Transform parent)
	{
		GameObject horse = Make(name, parent);
		horse.AddComponent<BoxCollider>();
		horse.AddComponent<Rigidbody>().isKinematic = true;
		horse.AddComponent<Animator>();
		HorseController control = horse.AddComponent<HorseController>();
		control.turnSpeed = 10000f;
		return control;
	}

	// The field scene: ground, three camera holders, the camera, and the spawner choosing the pony.
	HorseFieldCamera MakeField(out GameObject targetButton)
	{
		GameObject prefabs = Make("Prefabs");
		prefabs.SetActive(false);
		GameObject ground = Make("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		GameObject cam = Make("FieldCam");
		cam.AddComponent<Camera>();
		HorseFieldCamera fieldCam = cam.AddComponent<HorseFieldCamera>();
		fieldCam.cameraHolders = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			fieldCam.cameraHolders[i] = Make("Holder" + i);
			fieldCam.cameraHolders[i].transform.position = Quaternion.Euler(0f, 120f * i, 0f) * new Vector3(0f, 8f, -12f);
		}
		fieldCam.camSwitchTime = 0.5f;
		fieldCam.targetButton = targetButton = Make("TargetButton");
		targetButton.SetActive(false);
		fieldCam.targetSpawn = Make("Target", prefabs.transform);
		fieldCam.waterTrough = Make("WaterTrough");
		HorseFieldSpawner spawner = Make("Spawner").AddComponent<HorseFieldSpawner>();
		spawner.transform.position = new Vector3(0f, 0f, 1f);
		spawner.playerOptions = new[] { MakeHorse("Horse", prefabs.transform).gameObject, MakeHorse("Cart", prefabs.transform).gameObject, MakeHorse("Pony", prefabs.transform).gameObject };
		spawner.PlayerHorseType = eHorseType.eHT_Pony;
		spawner.fieldCam = fieldCam;
		EngineHost.Frames(2);
		return fieldCam;
	}

	static void Choose(HorseFieldCamera fieldCam, string toggleName)
	{
		UIToggle toggle = Make(toggleName).AddComponent<UIToggle>();
		toggle.value = true;
		fieldCam.SwitchActivity(toggle);
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance)
	{
		Assert.True((expected - actual).magnitude <= tolerance, expected + " vs " + actual);
	}

	[Fact]
	public void FieldSpawnsTheChosenHorseWhichChasesAPlacedTarget()
	{
		HorseFieldCamera fieldCam = MakeField(out GameObject targetButton);
		HorseController horse = fieldCam.horse;
		Assert.Equal("Pony(Clone)", horse.name);
		Assert.Equal(new Vector3(0f, 0f, 1f), horse.transform.position);

		Choose(fieldCam, "TargetToggle");
		Assert.True(targetButton.activeSelf);
		Vector3 spot = new Vector3(3f, 0f, 6f);
		EngineHost.MouseMove(fieldCam.GetComponent<Camera>().WorldToScreenPoint(spot));
		fieldCam.PlaceTarget();
		Transform target = horse.target;
		Near(spot, target.position, 0.01f);
		Assert.Equal(0f, target.position.y);
		Assert.True(horse.GetComponent<Animator>().IsTriggerSet("startWalking"));

		EngineHost.Frames(10);
		float early = horse.currentSpeed;
		Assert.True(Vector3.Dot(horse.transform.forward, Vector3.right) > 0f);
		EngineHost.RunSeconds(1f);
		Assert.True(horse.currentSpeed < early);
		EngineHost.RunSeconds(6f);
		Assert.True(target == null);
		Assert.Equal(eHorseActivity.eHA_None, horse.currentActivity);
		Assert.True(new Vector2(horse.transform.position.x - spot.x, horse.transform.position.z - spot.z).magnitude < 0.3f);
	}

	[Fact]
	public void FieldFeedsPetsAndSwipesTheCameraBetweenHolders()
	{
		HorseFieldCamera fieldCam = MakeField(out GameObject targetButton);
		Camera cam = fieldCam.GetComponent<Camera>();
		Make("Gestures").AddComponent<FingerGestures>();
		HorseController horse = fieldCam.horse;
		Choose(fieldCam, "FeedToggle");
		Assert.Same(fieldCam.waterTrough.transform, horse.target);
		Assert.False(targetButton.activeSelf);

		// Petting: a drag over the horse pets it, and no swipe moves the camera.
		Choose(fieldCam, "PetToggle");
		EngineHost.Frame();
		Vector2 onHorse = cam.WorldToScreenPoint(horse.transform.position);
		EngineHost.MouseDown(onHorse);
		EngineHost.Frame();
		EngineHost.MouseMove(onHorse + new Vector2(6f, 0f));
		EngineHost.Frame();
		EngineHost.MouseMove(onHorse + new Vector2(106f, 0f));
		EngineHost.Frame();
		EngineHost.MouseUp();
		EngineHost.Frame();
		Assert.True(horse.GetComponent<Animator>().IsTriggerSet("startPet"));
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(fieldCam.cameraHolders[0].transform.position, fieldCam.transform.position);

		// A swipe of more than 60 pixels goes to the next holder, blended over camSwitchTime, eyes on the horse.
		Choose(fieldCam, "TargetToggle");
		EngineHost.MouseDown(new Vector2(100f, 100f));
		EngineHost.Frame();
		EngineHost.MouseMove(new Vector2(140f, 100f));
		EngineHost.Frame();
		Assert.Equal(fieldCam.cameraHolders[0].transform.position, fieldCam.transform.position);
		EngineHost.MouseMove(new Vector2(220f, 100f));
		EngineHost.Frames(2);
		EngineHost.MouseUp();
		EngineHost.RunSeconds(0.2f);
		Vector3 mid = fieldCam.transform.position;
		Assert.NotEqual(fieldCam.cameraHolders[0].transform.position, mid);
		Assert.NotEqual(fieldCam.cameraHolders[1].transform.position, mid);
		EngineHost.RunSeconds(0.3f);
		Near(fieldCam.cameraHolders[1].transform.position, fieldCam.transform.position, 0.001f);
		Vector3 toHorse = (horse.transform.position + Vector3.up - fieldCam.transform.position).normalized;
		Near(toHorse, fieldCam.transform.forward, 0.001f);

		// Backwards from holder 0 wraps to the last one.
		fieldCam.SwitchCameraPosition(-80f);
		EngineHost.RunSeconds(0.6f);
		fieldCam.SwitchCameraPosition(-80f);
		EngineHost.RunSeconds(0.6f);
		Near(fieldCam.cameraHolders[2].transform.position, fieldCam.transform.position, 0.001f);
	}

	[Fact]
	public void RaceRunsAtScaledSpeedUntilEndedAndNoneStopsTheHorse()
	{
		HorseController horse = MakeHorse("Horse", null);
		horse.raceSpeedMod = 1.5f;
		horse.target = Make("Finish").transform;
		horse.target.position = new Vector3(0f, 0f, 50f);
		Animator anim = horse.GetComponent<Animator>();
		horse.currentActivity = eHorseActivity.eHA_None;
		EngineHost.Frame();

		horse.StartRace();
		Assert.True(anim.IsTriggerSet("startRace"));
		Assert.True(anim.GetBool("isRacing"));
		Assert.Equal(10f, horse.currentSpeed);
		EngineHost.RunSeconds(1f);
		Assert.InRange(horse.transform.position.z, 14.5f, 15.5f);
		Assert.Equal(1.5f, anim.speed);
		Assert.Equal(10f, anim.GetFloat("moveSpeed"));
		Assert.InRange(horse.normalizedDistanceToTarget, 0.69f, 0.71f);

		horse.EndRace();
		Assert.True(anim.IsTriggerSet("endRace"));
		float z = horse.transform.position.z;
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(z, horse.transform.position.z);

		horse.currentActivity = eHorseActivity.eHA_None;
		horse.currentSpeed = 5f;
		EngineHost.Frame();
		Assert.True(anim.IsTriggerSet("stop"));
		Assert.Equal(0f, horse.currentSpeed);
		Assert.Equal(1f, anim.speed);
	}

	// The course scene: the horse, three move targets (the middle one a jump), the sliders.
	HorseCourseController MakeCourse(bool loop)
	{
		GameObject horse = Make("CourseHorse");
		horse.AddComponent<BoxCollider>();
		horse.AddComponent<Rigidbody>().useGravity = false;
		horse.AddComponent<Animator>();
		HorseCourseHorseController rider = horse.AddComponent<HorseCourseHorseController>();
		rider.moveBias = 1f;
		HorseCourseController course = Make("Course").AddComponent<HorseCourseController>();
		course.horse = rider;
		course.loopTargets = loop;
		course.moveTargets = new GameObject[3];
		string[] names = { "MoveTarget0", "MoveTarget1Jump", "MoveTarget2" };
		Vector3[] spots = { new Vector3(0f, 0f, 4f), new Vector3(2f, 0f, 12f), new Vector3(2f, 0f, 18f) };
		for (int i = 0; i < 3; i++)
		{
			GameObject t = course.moveTargets[i] = Make(names[i]);
			t.AddComponent<BoxCollider>().isTrigger = true;
			t.transform.position = spots[i];
			t.transform.localScale = new Vector3(2f, 2f, 2f);
		}
		course.jumpSlider = Make("JumpSlider").AddComponent<UnityEngine.UI.Slider>();
		course.sweetSpotIndicator = Make("SweetSpot").AddComponent<UnityEngine.UI.Slider>();
		course.sweetSpotIndicator.value = 0.5f;
		return course;
	}

	// Debug.Log writes to the console: the judgement is read there.
	static string Judge(HorseCourseController course)
	{
		TextWriter before = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			EngineHost.KeyDown(KeyCode.Space);
			EngineHost.Frame();
			EngineHost.KeyUp(KeyCode.Space);
		}
		finally
		{
			Console.SetOut(before);
		}
		return log.ToString();
	}

	[Fact]
	public void CourseRunsTargetToTargetWithAPerfectJumpThenEnds()
	{
		HorseCourseController course = MakeCourse(false);
		HorseCourseHorseController horse = course.horse;
		EngineHost.RunSeconds(1.5f);
		Assert.Same(course.moveTargets[1], course.jumpTarget);
		Assert.True(Vector3.Dot(horse.transform.forward, Vector3.right) > 0f);
		float start = course.jumpSlider.value;
		for (int i = 0; i < 600 && course.jumpSlider.value > course.sweetSpotIndicator.value; i++)
			EngineHost.Frame();
		Assert.True(course.jumpSlider.value < start);
		Assert.Contains("perfect jump", Judge(course));
		Assert.True(horse.GetComponent<Animator>().IsTriggerSet("jump"));

		EngineHost.RunSeconds(6f);
		Assert.Null(course.jumpTarget);
		Vector3 end = horse.transform.position;
		EngineHost.RunSeconds(1f);
		Assert.Equal(end, horse.transform.position);
		Assert.True(end.z > 17f);
	}

	[Fact]
	public void JumpPressIsJudgedAgainstTheSweetSpotAndACourseMayLoop()
	{
		HorseCourseController course = MakeCourse(true);
		EngineHost.RunSeconds(1.5f);
		Assert.Contains("jumpped too early", Judge(course));
		course.horse.transform.position = course.moveTargets[1].transform.position + Vector3.back * 1.2f;
		Assert.Contains("jumped too late", Judge(course));

		Assert.True(course.NextMoveTarget());
		Assert.True(course.NextMoveTarget());
		Assert.Same(course.moveTargets[0].transform, course.horse.moveTarget);
	}

	[Fact]
	public void TiltHorseRunsTurnsWithTheCameraAndJumpsOnAShake()
	{
		GameObject horse = Make("TiltHorse");
		horse.AddComponent<Rigidbody>().useGravity = false;
		Animator anim = horse.AddComponent<Animator>();
		HorseManualControl control = horse.AddComponent<HorseManualControl>();
		control.moveSpeed = 100f;
		control.camera = Make("TiltCam");
		control.camera.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
		control.FenceCollider = Make("Fence").AddComponent<BoxCollider>();
		EngineHost.SetAcceleration(new Vector3(0f, -1f, 0f));
		EngineHost.Frame();

		EngineHost.RunSeconds(1f);
		float yaw = horse.transform.eulerAngles.y;
		Assert.InRange(yaw, 10f, 30f);
		Assert.InRange(horse.transform.position.magnitude, 1.8f, 2.1f);
		Assert.Equal(2f, anim.GetFloat("moveSpeed"), 3);
		Assert.True(control.FenceCollider.enabled);

		control.isJumping = true;
		EngineHost.Frame();
		Assert.False(control.FenceCollider.enabled);

		// A gentle tilt is no shake; a sharp jolt past the threshold is.
		EngineHost.SetAcceleration(new Vector3(0.5f, -1f, 0f));
		EngineHost.Frame();
		Assert.False(anim.IsTriggerSet("jump"));
		EngineHost.SetAcceleration(new Vector3(3f, -1f, 0f));
		EngineHost.Frame();
		Assert.True(anim.IsTriggerSet("jump"));
	}
}
