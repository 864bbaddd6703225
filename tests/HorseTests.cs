/*
 * Drives the horse scripts through the engine host. Horse builds a gravity-free Rigidbody with a
 * box collider and an Animator; Runner makes it kinematic and adds a HorseController with
 * turnSpeed 175; Trigger reads whether an animator trigger is set; Choose switches the field
 * camera's activity by passing it a toggle that is on, named for the activity. The facts cover the
 * field scene (spawning, targets, feeding, petting and camera swipes), a race, a jump course
 * judged from logged text, and tilt control read from the accelerometer.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class HorseTests : WorldTest
{
	static GameObject Horse(string name, Transform parent = null, bool kinematic = false)
	{
		var horse = Make(name, parent);
		horse.AddComponent<BoxCollider>();
		var body = horse.AddComponent<Rigidbody>();
		body.isKinematic = kinematic;
		body.useGravity = false;
		horse.AddComponent<Animator>();
		return horse;
	}

	static HorseController Runner(string name, Transform parent = null)
	{
		var control = Horse(name, parent, true).AddComponent<HorseController>();
		control.turnSpeed = 175f;
		return control;
	}

	static bool Trigger(Component c, string t) { return c.GetComponent<Animator>().IsTriggerSet(t); }

	static void Near(Vector3 e, Vector3 a, float d) { Assert.InRange((e - a).magnitude, 0f, d); }

	static void Choose(HorseFieldCamera field, string toggleName)
	{
		var toggle = Make(toggleName).AddComponent<UIToggle>();
		toggle.value = true;
		field.SwitchActivity(toggle);
	}

	[Fact]
	public void FieldHorseChasesDrinksIsPettedAndWatchedFromSwipedHolders()
	{
		var prefabs = Make("Prefabs").transform;
		// The prefab holder is inactive, so the horse templates under it do not run.
		prefabs.gameObject.SetActive(false);
		var ground = Make("Ground").AddComponent<BoxCollider>();
		ground.size = new Vector3(99f, 1f, 99f);
		// The ground box is 99 wide with its top face at y 0.
		ground.center = Vector3.down * 0.5f;
		Make("Gestures").AddComponent<FingerGestures>();
		var cam = Make("FieldCam").AddComponent<Camera>();
		var field = cam.gameObject.AddComponent<HorseFieldCamera>();
		var holders = field.cameraHolders = new GameObject[3];
		for (int i = 0; i < 3; i++)
			(holders[i] = Make("Holder")).transform.position = Quaternion.Euler(0f, 120f * i, 0f) * new Vector3(0f, 8f, -12f);
		field.camSwitchTime = 0.5f;
		field.targetButton = Make("TargetButton");
		field.targetSpawn = Make("Target", prefabs);
		field.waterTrough = Make("WaterTrough");
		var spawner = Make("Spawner").AddComponent<HorseFieldSpawner>();
		spawner.transform.position = Vector3.forward;
		spawner.playerOptions = new[] { Runner("Horse", prefabs).gameObject, Runner("Cart", prefabs).gameObject };
		spawner.PlayerHorseType = eHorseType.eHT_Cart;
		spawner.fieldCam = field;
		Frames(2);
		var horse = field.horse;
		// PlayerHorseType Cart picks the second option, the Cart prefab.
		Assert.Equal("Cart(Clone)", horse.name);
		Assert.Equal(spawner.transform.position, horse.transform.position);

		// The target goes where the ray meets the ground.
		Choose(field, "TargetToggle");
		var spot = new Vector3(3f, 0f, 6f);
		MouseMove(cam.WorldToScreenPoint(spot));
		// The pointer is placed over the spot, so PlaceTarget's ray meets the ground there.
		field.PlaceTarget();
		Transform target = horse.target;
		Near(spot, target.position, 0.01f);
		Assert.True(Trigger(horse, "startWalking"));
		Frames(10);
		float early = horse.currentSpeed;
		Assert.True(horse.transform.forward.x > 0f);
		RunSeconds(7f);
		// On arrival the horse has slowed, the target object is gone and no activity is left.
		Assert.True(horse.currentSpeed < early && target == null && horse.currentActivity == eHorseActivity.eHA_None);
		Near(spot, horse.transform.position, 0.3f);

		Choose(field, "FeedToggle");
		Assert.Same(field.waterTrough.transform, horse.target);
		// Feeding makes the water trough the target and hides the target button.
		Assert.False(field.targetButton.activeSelf);
		Choose(field, "PetToggle");
		ActivityTests.Drag(cam.WorldToScreenPoint(horse.transform.position), new Vector2(6f, 0f));
		Assert.True(Trigger(horse, "startPet"));

		Choose(field, "TargetToggle");
		// A 400-pixel swipe to the right moves the camera toward holder 1 over the 0.5 s switch
		// time; it is not there at 0.2 s and is at 0.5 s.
		ActivityTests.Drag(new Vector2(100f, 100f), new Vector2(400f, 0f));
		RunSeconds(0.2f);
		Assert.NotEqual(holders[1].transform.position, cam.transform.position);
		RunSeconds(0.3f);
		Near(holders[1].transform.position, cam.transform.position, 0.001f);
		// The camera faces a point one unit above the horse.
		Near((horse.transform.position + Vector3.up - cam.transform.position).normalized, cam.transform.forward, 0.001f);
		ActivityTests.Drag(new Vector2(500f, 100f), new Vector2(-400f, 0f));
		RunSeconds(0.5f);
		Near(holders[0].transform.position, cam.transform.position, 0.001f);
	}

	[Fact]
	public void RaceRunsAtScaledSpeedUntilEnded()
	{
		var horse = Runner("Horse");
		horse.raceSpeedMod = 1.5f;
		(horse.target = Make("Finish").transform).position = new Vector3(0f, 0f, 50f);
		var anim = horse.GetComponent<Animator>();
		Frame();
		horse.StartRace();
		// StartRace sets speed 10 for the race.
		Assert.True(Trigger(horse, "startRace") && anim.GetBool("isRacing") && horse.currentSpeed == 10f);
		RunSeconds(1f);
		// Moving at 10 scaled by 1.5 for one second gives about z 15.
		Assert.InRange(horse.transform.position.z, 14.5f, 15.5f);
		Assert.True(anim.speed == 1.5f && anim.GetFloat("moveSpeed") == 10f);
		// 35 of the 50 units are left, so the normalized distance is 0.7.
		Assert.InRange(horse.normalizedDistanceToTarget, 0.69f, 0.71f);
		horse.EndRace();
		float z = horse.transform.position.z;
		RunSeconds(0.5f);
		// After EndRace the horse no longer moves.
		Assert.Equal(z, horse.transform.position.z);
		horse.currentActivity = eHorseActivity.eHA_None;
		horse.currentSpeed = 5f;
		Frame();
		// With no activity and speed 5, the next frame stops the horse: stop trigger, speed 0,
		// animator speed back to 1.
		Assert.True(Trigger(horse, "stop") && horse.currentSpeed == 0f && anim.speed == 1f);
	}

	// The judgement is only logged, and Debug.Log writes to the console.
	static string Jump()
	{
		TextWriter before = Console.Out;
		var log = new StringWriter();
		// Console output is captured while space is held for one frame, then the previous writer
		// is restored.
		Console.SetOut(log);
		KeyDown(KeyCode.Space);
		Frame();
		KeyUp(KeyCode.Space);
		Console.SetOut(before);
		return log.ToString();
	}

	[Fact]
	public void CourseRunsTargetsJudgingJumpsThenEnds()
	{
		var course = Make("Course").AddComponent<HorseCourseController>();
		var horse = course.horse = Horse("CourseHorse").AddComponent<HorseCourseHorseController>();
		horse.moveBias = 1f;
		course.moveTargets = new[] { Make("MoveTarget0"), Make("MoveTarget1Jump"), Make("MoveTarget2") };
		for (int i = 0; i < 3; i++)
		{
			var t = course.moveTargets[i];
			t.AddComponent<BoxCollider>().isTrigger = true;
			// Targets are at (0,0,4), (2,0,11) and (2,0,18), each a 2-unit trigger; the second is
			// the jump.
			t.transform.position = new Vector3(i == 0 ? 0f : 2f, 0f, 4f + 7f * i);
			t.transform.localScale = Vector3.one * 2f;
		}
		course.jumpSlider = Make("JumpSlider").AddComponent<UnityEngine.UI.Slider>();
		course.sweetSpotIndicator = Make("SweetSpot").AddComponent<UnityEngine.UI.Slider>();
		course.sweetSpotIndicator.value = 0.5f;
		RunSeconds(1.5f);
		Assert.Same(course.moveTargets[1], course.jumpTarget);
		// Heading from the first target to the second means turning toward x 2.
		Assert.True(horse.transform.forward.x > 0f);
		Assert.Contains("jumpped too early", Jump());
		Assert.True(Trigger(horse, "jump"));
		// Frames run until the jump slider falls to the sweet spot value 0.5, with a cap of 300.
		for (int i = 0; i < 300 && course.jumpSlider.value > 0.5f; i++)
			Frame();
		Assert.Contains("perfect jump", Jump());
		RunSeconds(0.5f);
		Assert.Contains("jumped too late", Jump());

		RunSeconds(5f);
		Assert.Null(course.jumpTarget);
		Vector3 end = horse.transform.position;
		RunSeconds(1f);
		Assert.Equal(end, horse.transform.position);
		// After the last target the jump target is cleared and the horse stays put past z 16.
		Assert.True(end.z > 16f);

		// A looping course goes from the last target back to the first.
		course.loopTargets = true;
		course.NextMoveTarget();
		course.NextMoveTarget();
		// With looping on, the third call is expected to return true and send the horse back to
		// the first target.
		Assert.True(course.NextMoveTarget());
		Assert.Same(course.moveTargets[0].transform, horse.moveTarget);
	}

	[Fact]
	public void TiltHorseTurnsWithCameraAndJumpsOnShake()
	{
		var horse = Horse("TiltHorse");
		var anim = horse.GetComponent<Animator>();
		var control = horse.AddComponent<HorseManualControl>();
		control.moveSpeed = 100f;
		control.camera = Make("TiltCam");
		control.camera.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
		control.FenceCollider = Make("Fence").AddComponent<BoxCollider>();
		SetAcceleration(Vector3.down);
		RunSeconds(1f);
		// With the camera turned 30 degrees, a second of tilt input is expected to turn the horse
		// to a yaw between 10 and 30 and move it about two units.
		Assert.InRange(horse.transform.eulerAngles.y, 10f, 30f);
		Assert.InRange(horse.transform.position.magnitude, 1.8f, 2.1f);
		control.isJumping = true;
		Frame();
		// Jumping switches the fence collider off.
		Assert.False(control.FenceCollider.enabled);
		Assert.False(anim.IsTriggerSet("jump"));
		SetAcceleration(new Vector3(3f, -1f, 0f));
		Frame();
		// The jump trigger is set only once the acceleration reads as a shake.
		Assert.True(anim.IsTriggerSet("jump"));
	}
}
