/*
 * Tests for the game's small behaviours, each built through Scene<T> so its fields are set while
 * the object is inactive, then run through EngineHost frames or timed runs and checked. Click
 * sends the OnClick message the way a UI click reaches behaviours, and Set writes non-public
 * instance fields by reflection for the analytics tracker types. Static state changed by a test,
 * such as ContainerSceneSelect.isInContainer, is reset in a finally block.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Analytics.Experimental.Tracker;
using Xunit;

/// <summary>
/// An empty subclass used to test TypedSingleton's lookup on its own.
/// </summary>
public class TestSingleton : TypedSingleton<TestSingleton> { }

/// <summary>The game's small behaviours, each set up as a scene holds it and run through the engine stand-in.</summary>
public class SimpleBehaviourTests : WorldTest
{
	/// <summary>Adds T to an inactive object, lets the caller fill its fields as the scene file would, then activates it.</summary>
	static T Scene<T>(string name, System.Action<T> setup = null) where T : Component
	{
		GameObject go = Make(name);
		// Adding the component while the object is inactive holds back its activation callbacks
		// until setup has filled its fields.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		if (setup != null) setup(c);
		go.SetActive(true);
		return c;
	}

	/// <summary>
	/// DontRequireReceiver keeps the engine from raising an error when no component on the object
	/// handles OnClick.
	/// </summary>
	static void Click(Component c) { c.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
	/// <summary>
	/// Only non-public instance fields of the runtime type are found; a wrong name makes GetField
	/// return null and the SetValue call throw.
	/// </summary>
	static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value); }

	[Fact]
	public void ClickHandlersSetTheirTargets()
	{
		GameObject a = Make("a"), b = Make("b");
		a.SetActive(false);
		// b is both activated and deactivated and ends inactive, so the deactivation is applied
		// after the activation.
		Click(Scene<ActivateOnClick>("menu", m => { m.toActivate = new[] { a, b }; m.toDeactivate = new[] { b }; }));
		Assert.True(a.activeSelf);
		Assert.False(b.activeSelf);

		SetActiveOnClick set = Scene<SetActiveOnClick>("set", s => { s.target = a; s.state = false; });
		// SetActiveOnClick sets a fixed state rather than flipping it, so two clicks still leave a
		// inactive.
		Click(set); Click(set);
		Assert.False(a.activeSelf);

		ToggleOnClick toggle = Scene<ToggleOnClick>("toggle", t => t.target = a);
		Click(toggle);
		Assert.True(a.activeSelf);
		// With useDelay the flip waits one frame: a is still active right after the click and
		// inactive after the next frame.
		toggle.useDelay = true;
		Click(toggle);
		Assert.True(a.activeSelf);
		EngineHost.Frame();
		Assert.False(a.activeSelf);
	}

	[Fact]
	public void EnableDrivenBehavioursMirrorTheirObject()
	{
		GameObject target = Make("target"), panel = Make("panel");
		// Both deactivate their targets when enabled and reactivate them when disabled.
		ToggleOnEnable toggler = Scene<ToggleOnEnable>("toggler", t => { t.toToggle = new[] { target }; t.activate = false; });
		PanelOverride over = Scene<PanelOverride>("over", p => p.targetPanel = panel);
		Assert.False(target.activeSelf);
		Assert.False(panel.activeSelf);
		toggler.gameObject.SetActive(false);
		over.gameObject.SetActive(false);
		Assert.True(target.activeSelf);
		Assert.True(panel.activeSelf);
	}

	[Fact]
	public void DisableAfterTimeCountsFromEachEnable()
	{
		// The timer is 0.5 s: still active at 0.45 s, gone by 0.55 s, and the count restarts on
		// re-enable, so 0.45 s later it is still active.
		DisableAfterTime d = Scene<DisableAfterTime>("hint", x => x.TimeToDisable = 0.5f);
		EngineHost.RunSeconds(0.45f);
		Assert.True(d.gameObject.activeSelf);
		EngineHost.RunSeconds(0.1f);
		Assert.False(d.gameObject.activeSelf);
		d.gameObject.SetActive(true);
		EngineHost.RunSeconds(0.45f);
		Assert.True(d.gameObject.activeSelf);
	}

	[Fact]
	public void PerPlatformObjectDestroyerKeepsOrRemovesByPlatform()
	{
		EngineHost.SetPlatform(RuntimePlatform.Android);
		var onlyIos = Scene<PerPlatformObjectDestroyer>("ios", p => p.supportedPlatform = RuntimePlatform.IPhonePlayer);
		var onlyAndroid = Scene<PerPlatformObjectDestroyer>("android", p => p.supportedPlatform = RuntimePlatform.Android);
		var notAndroid = Scene<PerPlatformObjectDestroyer>("notAndroid", p => { p.supportedPlatform = RuntimePlatform.Android; p.invert = true; });
		// One frame lets the destroys take effect; destroyed components then compare equal to
		// null: the iPhone-only and the inverted Android objects go, and the Android-only one
		// stays.
		EngineHost.Frame();
		Assert.True(onlyIos == null);
		Assert.True(onlyAndroid != null);
		Assert.True(notAndroid == null);
	}

	[Fact]
	public void RotatorsTurnAtTheirRatePerSecond()
	{
		Transform simple = Scene<SimpleRotator>("simple", s => s.rotationPerSecond = new Vector3(0, 45, 0)).transform;
		Transform roundabout = Scene<RoundaboutRotate>("roundabout").transform;
		Transform stars = Scene<StarsHit>("stars").transform;
		// Half a second at 45 degrees per second gives 22.5; the other two assertions imply 100
		// degrees per second about z and 90 about y.
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(22.5f, simple.eulerAngles.y, 2);
		Assert.Equal(50f, roundabout.eulerAngles.z, 2);
		Assert.Equal(45f, stars.eulerAngles.y, 2);
	}

	[Fact]
	public void SmoothLookAtEasesTowardOrTurnsItsBackOnTheTarget()
	{
		Transform target = Make("target").transform;
		target.position = new Vector3(10, 0, 0);
		SmoothLookAt looker = Scene<SmoothLookAt>("looker", s => s.target = target);
		// The target lies 90 degrees to the right; one frame turns 9 of them, and two seconds
		// finish the turn.
		EngineHost.Frame();
		Assert.Equal(9f, looker.transform.eulerAngles.y, 1);
		EngineHost.RunSeconds(2f);
		Assert.Equal(90f, looker.transform.eulerAngles.y, 1);

		looker.smooth = false;
		target.position = new Vector3(0, 0, 10);
		EngineHost.Frame();
		Assert.True(looker.transform.forward == Vector3.back);

		Transform other = Make("other").transform;
		// The point lies at -90 degrees; one call turns 9 degrees toward it, which reads as 351.
		SmoothLookAt.LookAtSmooth(other, new Vector3(-5, 0, 0), 6f);
		Assert.Equal(351f, other.eulerAngles.y, 1);
	}

	[Fact]
	public void DuplicateGrassAddsOneTurnedCopyThatGoesWithTheOriginal()
	{
		DuplicateGrass grass = Scene<DuplicateGrass>("grass", g => g.transform.position = new Vector3(2, 0, 0));
		// Two frames give the copy time to appear: a single clone turned 90 degrees at the
		// original's position, without DuplicateGrass of its own, so only two Transforms exist.
		EngineHost.Frames(2);
		GameObject clone = GameObject.Find("grass(Clone)");
		Assert.Equal(90f, clone.transform.eulerAngles.y, 2);
		Assert.True(clone.transform.position == new Vector3(2, 0, 0));
		Assert.Null(clone.GetComponent<DuplicateGrass>());
		Assert.Equal(2, Object.FindObjectsOfType<Transform>().Length);
		grass.gameObject.SetActive(false);
		EngineHost.Frame();
		Assert.True(clone == null);
	}

	[Fact]
	public void PlayIntroMovieOnceMarksTheMovieForLaterRuns()
	{
		string path = Application.persistentDataPath;
		Assert.Equal(0, PlayerPrefs.GetInt("introMoviePlayed", 0));
		Scene<PlayIntroMovieOnce>("intro");
		EngineHost.Frame();
		// Reset clears the host; setting the same data path again shows the played flag survived,
		// and a second run leaves it at 1.
		EngineHost.Reset();
		EngineHost.SetPersistentDataPath(path);
		Assert.Equal(1, PlayerPrefs.GetInt("introMoviePlayed", 0));
		Scene<PlayIntroMovieOnce>("intro");
		EngineHost.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("introMoviePlayed", 0));
	}

	[Fact]
	public void ContainerMusicPlaysOneOfItsClips()
	{
		var clips = new[] { new AudioClip("a"), new AudioClip("b") };
		AudioSource source = Scene<ContainerMusic>("music", m => { m.gameObject.AddComponent<AudioSource>(); m.musicClips = clips; }).GetComponent<AudioSource>();
		EngineHost.Frame();
		Assert.Contains(source.clip, clips);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void WebPagesOpenExceptOnIPhone()
	{
		Scene<ShowPrivacyPolicy>("privacy").ShowWebPage("https://example.com/privacy");
		Assert.Equal("https://example.com/privacy", EngineHost.OpenedURL);
		ShowWebsiteOnClick site = Scene<ShowWebsiteOnClick>("site", s => s.httpAddress = "https://example.com");
		// On iPhone the click opens nothing, so the last URL stays the privacy page; on Android
		// the site opens.
		EngineHost.SetPlatform(RuntimePlatform.IPhonePlayer);
		Click(site);
		Assert.Equal("https://example.com/privacy", EngineHost.OpenedURL);
		EngineHost.SetPlatform(RuntimePlatform.Android);
		Click(site);
		Assert.Equal("https://example.com", EngineHost.OpenedURL);
	}

	[Fact]
	public void ReturnToContainerButtonHidesOutsideTheContainerAndLoadsLevelOne()
	{
		try
		{
			// Outside the container the button hides itself when enabled; inside it, both Escape
			// and a click load level 1, level 0 being loaded in between so the click's effect
			// shows.
			ContainerSceneSelect.isInContainer = false;
			Assert.False(Scene<ReturnToContainerButton>("back").gameObject.activeSelf);
			ContainerSceneSelect.isInContainer = true;
			ReturnToContainerButton back = Scene<ReturnToContainerButton>("back");
			EngineHost.KeyDown(KeyCode.Escape);
			EngineHost.Frame();
			Assert.Equal(1, Application.loadedLevel);
			Application.LoadLevel(0);
			Click(back);
			Assert.Equal(1, Application.loadedLevel);
		}
		finally { ContainerSceneSelect.isInContainer = false; }
	}

	[Fact]
	public void TypedSingletonFindsExactlyOneActiveInstance()
	{
		Assert.Null(TestSingleton.Instance);
		TestSingleton first = Make("first").AddComponent<TestSingleton>();
		Assert.Same(first, TestSingleton.Instance);
		Make("second").AddComponent<TestSingleton>();
		Assert.Same(first, TestSingleton.Instance);

		// The painting is found even though its object is inactive under the UI root.
		Assert.Null(TypedSingleton<FingerPainting>.Instance);
		GameObject holder = Make("Painting", Make("UI Root (2D)").transform);
		holder.SetActive(false);
		FingerPainting painting = holder.AddComponent<FingerPainting>();
		Assert.Same(painting, TypedSingleton<FingerPainting>.Instance);
	}

	[Fact]
	public void AnalyticsTrackerReadsStaticAndLiveValues()
	{
		GameObject tracked = Make("tracked");
		tracked.transform.position = new Vector3(4, 0, 0);
		var field = new TrackableField();
		Set(field, "m_Target", tracked);
		Set(field, "m_Path", "transform.position.x");
		// The path is read on the target at call time, giving the tracked object's x of 4.
		Assert.Equal(4f, field.GetValue());

		var value = new ValueProperty();
		// The static value is trimmed, so " 7 " reads as "7".
		Set(value, "m_Value", " 7 ");
		Assert.Equal("7", value.propertyValue);
		Set(value, "m_Value", "");
		value.valueType = "System.String";
		Assert.False(value.IsValid());
		value.valueType = "System.Int32";
		Assert.True(value.IsValid());
		// A dynamic property is valid only once it has a target, and then reports the tracked
		// field's value as "4"; a disabled property is never valid.
		Set(value, "m_PropertyType", ValueProperty.PropertyType.Dynamic);
		Assert.False(value.IsValid());
		Set(value, "m_Target", field);
		Assert.True(value.IsValid());
		Assert.Equal("4", value.propertyValue);
		Set(value, "m_PropertyType", ValueProperty.PropertyType.Disabled);
		Assert.False(value.IsValid());

		Assert.Equal("score", new AnalyticsEventParam(" score ").name);
		Assert.Throws<System.NullReferenceException>(() => new AnalyticsEventParam().name);
	}
}
