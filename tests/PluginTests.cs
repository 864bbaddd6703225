/*
 * Tests that drive the game's UI behaviours through EngineHost: simulated mouse, touch and key
 * input is fed in frame by frame, a UICamera raycasts into colliders placed in front of it, and
 * assertions check panel activation, scroll positions, toggles, recording state and scrollbar
 * values. NGUISwitchMenu.panelHistory is static and shared, so each test that uses it clears it
 * first. The helpers build the camera, a collider button at screen centre, panels and input
 * sequences. MakeUICamera sets the 800x600 screen that the Centre point relies on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PluginTests : WorldTest
{
	/// <summary>
	/// Centre is the middle of the 800x600 screen, so a ray from there reaches MakeButton's
	/// collider straight ahead; Corner lies well outside it.
	/// </summary>
	static readonly Vector2 Centre = new Vector2(400, 300), Corner = new Vector2(5, 5);

	// A UI camera at the origin looking along +z, over an 800x600 screen.
	static UICamera MakeUICamera()
	{
		EngineHost.SetScreenSize(800, 600);
		GameObject go = Make("UI Camera");
		go.AddComponent<Camera>();
		return go.AddComponent<UICamera>();
	}

	// An object with a collider in the middle of the screen, 5 units in front of the camera.
	static GameObject MakeButton(string name, Transform parent = null)
	{
		GameObject go = Make(name, parent);
		go.transform.position = new Vector3(0, 0, 5);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// The press gets a frame of its own before the move and release, so down and up land in
	/// different frames; passing a different up point lets a test release away from the button.
	/// </summary>
	static void Click(Vector2 down, Vector2 up)
	{
		EngineHost.MouseDown(down);
		EngineHost.Frame();
		EngineHost.MouseMove(up);
		EngineHost.MouseUp();
		EngineHost.Frame();
	}

	/// <summary>
	/// A touch with id 3 begins in one frame and ends in the next; the touch list is emptied
	/// afterwards so later frames see no touch left over.
	/// </summary>
	static void Tap(Vector2 pos)
	{
		EngineHost.SetTouches(new Touch(3, pos, TouchPhase.Began));
		EngineHost.Frame();
		EngineHost.SetTouches(new Touch(3, pos, TouchPhase.Ended));
		EngineHost.Frame();
		EngineHost.SetTouches();
	}

	static UIPanel MakePanel(string name, bool active)
	{
		GameObject go = Make(name);
		go.SetActive(active);
		return go.AddComponent<UIPanel>();
	}

	[Fact]
	public void UICameraClickReachesTheButtonOnlyWhileItsInputIsOn()
	{
		// Entries left by other tests in the static history would break the final Equal check.
		NGUISwitchMenu.panelHistory.Clear();
		UICamera ui = MakeUICamera();
		UIPanel menu = MakePanel("Menu", true), next = MakePanel("Next", false);
		NGUISwitchMenu button = MakeButton("Forward", menu.transform).AddComponent<NGUISwitchMenu>();
		button.nextPanel = next;

		// With mouse input off the click is ignored, and with touch off the tap is too, so the
		// menu is still shown after both.
		ui.useMouse = false;
		Click(Centre, Centre);
		ui.useTouch = false;
		Tap(Centre);
		Assert.True(menu.gameObject.activeSelf);
		ui.useMouse = true;
		Click(Centre, Corner);                       // released away from the button: no click
		Assert.True(menu.gameObject.activeSelf);
		Click(Centre, Centre);
		Assert.False(menu.gameObject.activeSelf);
		Assert.True(next.gameObject.activeSelf);

		// Touch is back on, so this tap switches again; each switch pushed menu, which gives the
		// two-entry history checked below.
		menu.gameObject.SetActive(true);
		ui.useTouch = true;
		Tap(Centre);
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal(new[] { menu, menu }, NGUISwitchMenu.panelHistory);
	}

	[Fact]
	public void SwitchMenuGoesForwardAndBackThroughTheHistory()
	{
		NGUISwitchMenu.panelHistory.Clear();
		UIPanel a = MakePanel("A", true), b = MakePanel("B", false), c = MakePanel("C", false);
		NGUISwitchMenu forward = Make("Forward", a.transform).AddComponent<NGUISwitchMenu>();
		forward.nextPanel = b;
		NGUISwitchMenu back = Make("Back", b.transform).AddComponent<NGUISwitchMenu>();
		back.goBack = true;

		// Going forward pushes a onto the history; going back pops it and shows a again, leaving
		// the history empty.
		forward.ExecuteSwitchMenu();
		Assert.True(b.gameObject.activeSelf);
		Assert.False(a.gameObject.activeSelf);
		Assert.Equal(new[] { a }, NGUISwitchMenu.panelHistory);

		back.ExecuteSwitchMenu();
		Assert.True(a.gameObject.activeSelf);
		Assert.False(b.gameObject.activeSelf);
		Assert.Empty(NGUISwitchMenu.panelHistory);

		// Without history entry there is no way back.
		NGUISwitchMenu oneWay = Make("OneWay", a.transform).AddComponent<NGUISwitchMenu>();
		oneWay.nextPanel = c;
		// With no entry pushed, the history stays empty, so the back switch from c has nothing to
		// return to and the test expects ArgumentOutOfRangeException.
		oneWay.addThisMenuToHistory = false;
		oneWay.ExecuteSwitchMenu();
		Assert.True(c.gameObject.activeSelf);
		Assert.Empty(NGUISwitchMenu.panelHistory);
		NGUISwitchMenu backFromC = Make("Back", c.transform).AddComponent<NGUISwitchMenu>();
		backFromC.goBack = true;
		Assert.Throws<System.ArgumentOutOfRangeException>(() => backFromC.ExecuteSwitchMenu());
	}

	[Fact]
	public void ARButtonSkipsOneMoreEntryAndSelectsThePicturesRoom()
	{
		NGUISwitchMenu.panelHistory.Clear();
		// The progression is filled while the object is inactive, so it is in place before the
		// manager's activation callbacks run.
		GameObject unlock = Make("Unlock");
		unlock.SetActive(false);
		unlock.AddComponent<UnlockManager>().unlockProgression = new[] { ColouringManager.PictureId.Cat };
		unlock.SetActive(true);
		DorteroSceneManager rooms = Make("Rooms").AddComponent<DorteroSceneManager>();
		UIPanel menu = MakePanel("Menu", false), gallery = MakePanel("Gallery", false), ar = MakePanel("AR", true);
		// The history is menu then gallery; going back from the AR button removes both, so menu,
		// the older entry, is shown and the history ends empty.
		NGUISwitchMenu.panelHistory.AddRange(new[] { menu, gallery });
		GameObject go = Make("ARButton", ar.transform);
		// The AR button reads this sibling's picture id; the test expects it to select the
		// dressing room.
		go.AddComponent<PaintingSelectButton>().pictureId = 150;
		NGUISwitchMenuARButton button = go.AddComponent<NGUISwitchMenuARButton>();
		button.goBack = true;

		button.ExecuteSwitchMenu();

		Assert.True(menu.gameObject.activeSelf);
		Assert.False(gallery.gameObject.activeSelf);
		Assert.False(ar.gameObject.activeSelf);
		Assert.Empty(NGUISwitchMenu.panelHistory);
		Assert.Equal(DorteroSceneManager.SceneId.DressingRoom, rooms.currentlySelectedScene);
	}

	[Fact]
	public void ScrollViewButtonSpringsUntilItsLimitAndRecentresOnRelease()
	{
		MakeUICamera();
		UIScrollView view = Make("View").AddComponent<UIScrollView>();
		GameObject grid = Make("Grid", view.transform);
		grid.AddComponent<UICenterOnChild>();
		Make("A", grid.transform);
		// B sits 8 units left of A, so centring on B moves the view to x = 8.
		Make("B", grid.transform).transform.localPosition = new Vector3(-8, 0, 0);
		ScrollViewButton button = MakeButton("Right").AddComponent<ScrollViewButton>();
		button.scrollview = view;
		button.xLimit = 5;

		// Holding the press over the button pushes the view right each frame: after 10 frames it
		// is partway to the limit of 5, and after 200 it has stopped, with up to 1.5 units allowed
		// past the limit.
		EngineHost.MouseDown(Centre);
		EngineHost.Frames(10);
		float early = view.transform.localPosition.x;
		Assert.True(early > 0 && early < 5);
		EngineHost.Frames(200);
		float x = view.transform.localPosition.x;
		Assert.InRange(x, 5f, 6.5f);               // stopped at the limit: no further pushes

		// On release the centre-on-child logic picks the nearer child: with the view near 5.5, A
		// is at 5.5 and B at -2.5, so B wins.
		EngineHost.MouseUp();
		EngineHost.Frames(200);
		Assert.Equal(8f, view.transform.localPosition.x, 3);   // B, 8 left of A, now sits at the centre
	}

	[Fact]
	public void ToolsPrescrollFollowsTheCurveWithButtonsAndUIHeldUntilTheEnd()
	{
		GarbageCollector gc = Make("GC").AddComponent<GarbageCollector>();
		GameObject buttons = Make("Buttons");
		BoxCollider[] colliders = { Make("B1", buttons.transform).AddComponent<BoxCollider>(), Make("B2", buttons.transform).AddComponent<BoxCollider>() };
		GameObject go = Make("Bar");
		go.SetActive(false);
		UIScrollBar bar = go.AddComponent<UIScrollBar>();
		// The prescroll is configured while the object is inactive so its settings are in place
		// before its activation callbacks run.
		TweenToolsPrescroll intro = go.AddComponent<TweenToolsPrescroll>();
		intro.totalTime = 2;
		intro.startScroll = 0.2f;
		intro.percentCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		intro.buttonParent = buttons;
		go.SetActive(true);

		EngineHost.RunSeconds(0.4f);                 // still in the delay
		// The curve is linear from (0,0) to (1,1), so Evaluate(0.2) is 0.2, the start scroll; the
		// colliders under buttonParent stay off and the UI stays frozen during the delay.
		Assert.Equal(intro.percentCurve.Evaluate(0.2f), bar.value, 4);
		Assert.False(gc.shouldUnfreezeUI);
		Assert.All(colliders, c => Assert.False(c.enabled));

		EngineHost.RunSeconds(0.5f);
		float mid = bar.value;
		Assert.True(mid > intro.percentCurve.Evaluate(0.2f) && mid < 1f);
		Assert.All(colliders, c => Assert.False(c.enabled));

		// At 2.9 seconds in, the tween is past its end: the bar rests at the curve's final value
		// and the colliders and UI are released.
		EngineHost.RunSeconds(2f);
		Assert.Equal(1f, bar.value, 4);              // the curve's end
		Assert.True(gc.shouldUnfreezeUI);
		Assert.All(colliders, c => Assert.True(c.enabled));
	}

	[Fact]
	public void ToolSelectionFlipsItsToggleAndTurnsTheParticleBrushOff()
	{
		GameObject go = Make("Colours");
		UIToggle own = go.AddComponent<UIToggle>();
		own.value = true;
		ToolSelectionController tools = go.AddComponent<ToolSelectionController>();
		tools.particleBrushToggle = Make("Particles").AddComponent<UIToggle>();
		tools.particleBrushToggle.value = true;

		// Each call flips the object's own toggle (true, then false, then true) while the particle
		// brush toggle is set off both times.
		ToolSelectionController.Instance.ToggleBackToColours();
		Assert.False(own.value);
		Assert.False(tools.particleBrushToggle.value);
		ToolSelectionController.Instance.ToggleBackToColours();
		Assert.True(own.value);
		Assert.False(tools.particleBrushToggle.value);
	}

	[Fact]
	public void ToggleKeyBindingOnClickSwitchesTheBindingAndRestoresItWhenDisabled()
	{
		MakeUICamera();
		// The target has no collider, so the clicks below land only on the Lock button at the
		// centre.
		GameObject target = Make("Record");
		target.AddComponent<UIButton>();
		VideoButton video = target.AddComponent<VideoButton>();
		UIKeyBinding binding = target.AddComponent<UIKeyBinding>();
		binding.keyCode = KeyCode.R;
		ToggleKeyBindingOnClick toggler = MakeButton("Lock").AddComponent<ToggleKeyBindingOnClick>();
		toggler.keyBinding = binding;

		// The first click disables the binding and the second leaves it disabled, so R does not
		// start recording.
		Click(Centre, Centre);
		Assert.False(binding.enabled);
		Click(Centre, Centre);
		Assert.False(binding.enabled);
		PressKey(KeyCode.R);
		Assert.False(video.isRecording);

		// Deactivating the toggler re-enables the binding, and R then starts recording through the
		// target's VideoButton.
		toggler.gameObject.SetActive(false);
		Assert.True(binding.enabled);
		PressKey(KeyCode.R);
		Assert.True(video.isRecording);
	}

	/// <summary>
	/// Down and up are sent in separate frames, so the key is seen pressed for one frame.
	/// </summary>
	static void PressKey(KeyCode key)
	{
		EngineHost.KeyDown(key);
		EngineHost.Frame();
		EngineHost.KeyUp(key);
		EngineHost.Frame();
	}

	[Fact]
	public void VideoButtonClicksFlipRecordingAndDisablingStopsIt()
	{
		MakeUICamera();
		GameObject go = MakeButton("Video");
		UISprite sprite = go.AddComponent<UISprite>();
		UIButton uiButton = go.AddComponent<UIButton>();
		VideoButton video = go.AddComponent<VideoButton>();

		// A click starts recording and turns the button's default colour and the sprite red; the
		// next click stops it and returns the sprite to white.
		Click(Centre, Centre);
		Assert.True(video.isRecording);
		Assert.Equal(Color.red, uiButton.defaultColor);
		Assert.Equal(Color.red, sprite.color);
		Click(Centre, Centre);
		Assert.False(video.isRecording);
		Assert.Equal(Color.white, sprite.color);

		// The third click starts recording again, so the deactivation below is what stops it and
		// resets the default colour to white.
		Click(Centre, Centre);
		go.SetActive(false);
		Assert.False(video.isRecording);
		Assert.Equal(Color.white, uiButton.defaultColor);
	}

	[Fact]
	public void ReplaysButtonShowsOnlyAfterMoreThanFivePaintings()
	{
		GameObject go = Make("Replays");
		go.SetActive(false);
		UITexture texture = go.AddComponent<UITexture>();
		texture.enabled = false;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.enabled = false;
		go.AddComponent<ShowReplaysButton>();

		// The count is read when the object is activated: 5 leaves the texture and collider off,
		// and 6 turns both on; the object is deactivated first so the later activation checks
		// again.
		PlayerPrefs.SetInt("PaintingsCount", 5);
		go.SetActive(true);
		Assert.False(texture.enabled || box.enabled);

		go.SetActive(false);
		PlayerPrefs.SetInt("PaintingsCount", 6);
		go.SetActive(true);
		Assert.True(texture.enabled && box.enabled);
	}

	[Fact]
	public void PreviewBackgroundDragMovesTheScrollbarWithinItsRange()
	{
		PreviewBackground preview = Make("Preview").AddComponent<PreviewBackground>();
		preview.scrollbar = Make("Bar").AddComponent<Scrollbar>();
		preview.valueMod = 0.01f;

		// Only the x delta counts: 30 * 0.01 gives 0.3, then 0.3 - 1.0 gives -0.7, held at 0, then
		// 0 + 5 gives 5, held at 1.
		preview.OnDrag(new PointerEventData { delta = new Vector2(30, 50) });
		Assert.Equal(0.3f, preview.scrollbar.value, 4);
		preview.OnDrag(new PointerEventData { delta = new Vector2(-100, 0) });
		Assert.Equal(0f, preview.scrollbar.value);
		preview.OnDrag(new PointerEventData { delta = new Vector2(500, 0) });
		Assert.Equal(1f, preview.scrollbar.value);
	}
}
