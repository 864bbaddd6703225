/*
 * Tests the container hub, its store and age gates, and demo mode. Hub builds a
 * ContainerSceneSelect whose grid-placed buttons each carry a lock child, and Store builds the
 * store controller with its store and age gate. The tests then tap, buy and restore through these.
 * Results are read from active flags, from AnalyticsHost events, and from the captured console
 * text in log; Dispose puts back the console and the static project fields, so later tests start
 * clean.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using P = BuildOptionData.Project;
using Ctl = ContainerStoreMasterControl;
using static SceneHelp;

// The container hub, its store and age gates, and demo mode.
public class HubTests : WorldTest, IDisposable
{
	// The console (Debug.Log) is read by the tests; the hub's statics outlive a scene.
	readonly TextWriter console = Console.Out, log = new StringWriter();
	/// <summary>
	/// xUnit makes a new instance for each test, so each test captures into its own log.
	/// </summary>
	public HubTests() { Console.SetOut(log); }
	void IDisposable.Dispose() { Console.SetOut(console); ContainerSceneSelect.isInContainer = false; ContainerSceneSelect.primaryProject = ContainerSceneSelect.currentProject = P.pmContainer; Dispose(); }

	/// <summary>
	/// Marking this product as bought is how the tests stand for an owned subscription.
	/// </summary>
	const string Weekly = "com.alvovo.container.subweekly";
	/// <summary>
	/// For ShowStore calls where no UI camera is present.
	/// </summary>
	static readonly UICamera[] NoCams = new UICamera[0];

	static UnityIAPManager Iap() { return Make("IAP").AddComponent<UnityIAPManager>(); }

	/// <summary>
	/// True when any collected analytics event has this key.
	/// </summary>
	static bool Logged(string name) { return AnalyticsHost.Events.Any(e => e.Key == name); }


	// Buttons with a lock overlay as child 0, in a grid.
	static ContainerSceneSelect Hub(params (string name, P project, bool locked)[] buttons)
	{
		UIGrid grid = Make("Grid").AddComponent<UIGrid>();
		grid.cellWidth = 2f;
		grid.transform.position = new Vector3(-2f, 0f, 10f);
		GameObject go = Make("Hub");
		go.SetActive(false);
		ContainerSceneSelect hub = go.AddComponent<ContainerSceneSelect>();
		hub.loadScreen = Make("LoadScreen");
		hub.loadScreen.SetActive(false);
		hub.buttons = buttons.Select(b => {
			GameObject button = Box(b.name, 0f, 10f, grid.transform);
			Make("Lock", button.transform);
			ContainerSceneButton csb = button.AddComponent<ContainerSceneButton>();
			csb.project = b.project; csb.isDefaultLocked = b.locked;
			return csb;
		}).ToArray();
		go.SetActive(true);
		return hub;
	}

	// The store prefab: controller, store and age gate.
	static Ctl Store(UICamera[] cams = null)
	{
		Ctl control = Make("StoreControl").AddComponent<Ctl>();
		control.store = Make("Store", control.transform).AddComponent<ContainerStore>();
		control.ageGate = Make("AgeGate", control.transform);
		control.ageGate.AddComponent<ContainerAgeGate>();
		// The store is shown only when cameras are given; Store() with no argument leaves showing
		// to the caller, as DemoManager.DisplayBuyPanel does.
		if (cams != null) control.ShowStore(cams, null, null);
		return control;
	}

	[Fact]
	public void HubOrdersButtonsAndLocksUntilBought()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycat");
		Iap();
		ContainerSceneSelect hub = Hub(("3_Town", P.pmTown, false), ("1_Cat", P.pmCatPremium, false), ("2_Horse", P.pmHorse, true));
		// After one frame the buttons are renamed. Sorted by name, 0_Cat, 2_Horse and 2_Town take
		// local x 0, 2 and 4 at a cell width of 2.
		EngineHost.Frame();
		Assert.Equal(new[] { "2_Town", "0_Cat", "2_Horse" }, hub.buttons.Select(b => b.name));
		Assert.Equal(new[] { 4f, 0f, 2f }, hub.buttons.Select(b => b.transform.localPosition.x));   // the grid, in name order
		Transform horseLock = hub.buttons[2].transform.GetChild(0);
		// Horse starts locked because it was created with isDefaultLocked; once the weekly
		// subscription is bought, a refresh clears its lock.
		Assert.True(On(horseLock) && !On(hub.buttons[0].transform.GetChild(0)));
		PurchasingHost.MarkBought(Weekly);
		hub.buttons[2].RefreshLockedStatus();
		Assert.False(On(horseLock));
	}

	[Fact]
	public void ButtonClickLoadsTheGameOnce()
	{
		Iap();
		MainCamera().AddComponent<UICamera>();
		ContainerSceneSelect hub = Hub(("Horse", P.pmHorse, false), ("Cat", P.pmCatPremium, false));
		EngineHost.Frame();
		// The first tap shows the load screen and the second tap changes nothing: three frames
		// later Horse3D is loaded, in portrait, with Horse as the current project.
		Tap(hub.buttons[0].gameObject);
		Assert.True(On(hub.loadScreen));
		Tap(hub.buttons[1].gameObject);
		EngineHost.Frames(3);
		Assert.Equal("Horse3D", Application.loadedLevelName);
		Assert.Equal(P.pmHorse, ContainerSceneSelect.currentProject);
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
	}

	[Fact]
	public void SubscriptionClosesTheStoreAndStaysUnbought()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycatfree");
		UnityIAPManager iap = Iap();
		UICamera cam = MainCamera().AddComponent<UICamera>();
		SetActiveOnClick game = Box("GameThing", 0f).AddComponent<SetActiveOnClick>();
		game.target = Make("Shown");
		Ctl control = Store(new[] { cam });
		Tap(game.gameObject);
		Assert.True(On(game.target));

		// The purchase goes through the age gate and is declined, as the log line with its own
		// product id shows. The store closes with nothing bought, and the next tap on the game
		// object turns its target off again.
		control.store.BuyWeekly();
		Assert.True(Logged("ContainerStore.BuyWeekly") && Logged("ContainerStoreMasterControl.AgeGateSuccess"));
		Assert.Contains("com.alvovo.containercatfree.subweekly PaymentDeclined", log.ToString());
		Assert.False(On(control) || iap.IsContentPurchased());
		Tap(game.gameObject);
		Assert.False(On(game.target));
	}

	[Fact]
	public void AgeGatesBuyOnTheSecondTapOrTheDigitsInAnyOrder()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycat");
		Iap();
		Ctl control = Store(NoCams);
		ContainerAgeGate gate = control.ageGate.GetComponent<ContainerAgeGate>();
		// Buying opens the age gate in place of the store; one tap followed by ReturnToStore goes
		// back to the store.
		control.store.BuyYearly();
		Assert.True(On(control.ageGate) && !On(control.store));
		gate.Tap();
		gate.ReturnToStore();
		Assert.True(On(control.store) && !On(control.ageGate));
		// Each showing counts its own taps: after a wrong answer and after a purchase attempt.
		for (int showing = 0; showing < 2; showing++)
		{
			control.store.BuyMonthly();
			gate.Tap();
			Assert.True(On(control));
			gate.Tap();
			Assert.False(On(control));
			control.ShowStore(NoCams, null, null);
		}
		// SoftExit first steps back from the gate to the store, and a second SoftExit closes the
		// store.
		control.PrepareForPurchase(0);
		gate.Tap();
		control.SoftExit();
		Assert.True(On(control.store) && !On(control.ageGate));
		control.SoftExit();
		Assert.False(On(control));

		control.ShowStore(NoCams, null, null);
		GameObject go = Make("AgeGate5");
		go.SetActive(false);
		AgeGate5 five = go.AddComponent<AgeGate5>();
		five.notifyObject = control.gameObject;
		five.numberTex = Make("Number", go.transform).AddComponent<Text>();
		five.guessText = Make("Guess", go.transform).AddComponent<Text>();
		go.SetActive(true);
		string[] words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
		// Turns the number words shown on the gate back into digits by their place in words.
		Func<int[]> digits = () => five.numberTex.text.Split(' ').Select(w => Array.IndexOf(words, w)).ToArray();

		// Entering a digit that is not shown fails and leaves the store open; entering the shown
		// digits in reverse succeeds and closes it.
		five.EnterNumber(Enumerable.Range(0, 10).First(d => !digits().Contains(d)));
		Assert.True(Logged("AgeGate5.OnEnable") && Logged("AgeGate5.Fail") && On(control));
		foreach (int d in digits().Reverse()) five.EnterNumber(d);
		Assert.True(Logged("AgeGate5.Success") && !On(control));
	}

	[Fact]
	public void PurchaseAppLogsTheBuiltIdAndRestoreAsksTheStore()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycatfree");
		// The logged purchase ids are built from the app identifier rather than from the current
		// project.
		ContainerSceneSelect.primaryProject = P.pmCatFree;
		ContainerSceneSelect.currentProject = P.pmHorse;
		UnityIAPManager iap = Iap();
		Ctl control = Store(NoCams);
		control.store.PurchaseApp();
		control.store.PurchaseAll();
		Assert.Contains("Purchase id: com.alvovo.containercatfree.paintmycatfree", log.ToString());
		Assert.Contains("Purchase id: com.alvovo.containercatfree.buyall", log.ToString());
		Assert.True(Ctl.appHasBeenPurchased(P.pmCatFree));
		Assert.False(Ctl.appHasBeenPurchased(P.pmContainer));
		EngineHost.SetIdentifier("com.alvovo.underground.cat");
		Assert.True(Ctl.appHasBeenPurchased(P.pmZooPremium));

		// With the weekly product marked bought, a restore delivers it and the content counts as
		// purchased.
		PurchasingHost.MarkBought(Weekly);
		control.store.RestorePurchases();
		Assert.Contains("Purchase delivered: " + Weekly, log.ToString());
		Assert.True(iap.IsContentPurchased());
	}

	static DemoManager Demo() { return Make("Demo").AddComponent<DemoManager>(); }

	/// <summary>
	/// There is no frame after KeyUp; the next call's frame sees the key released.
	/// </summary>
	static void Escape()
	{
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		EngineHost.KeyUp(KeyCode.Escape);
	}

	[Fact]
	public void DemoLoadsSceneOneAndOpensTheStoreOtherwiseTheTownIsSaved()
	{
		EngineHost.SetBuildScenes("ContainerHub", "Hub");
		ContainerSceneSelect.isInContainer = true;
		// The town objects let the save location be checked, and the back button names Town as the
		// scene to return to.
		Make("Town").AddComponent<LevelDataHolder>().gameObject.AddComponent<PointManager>();
		// Not its Start: that loads a town.
		GameObject manager = Make("LevelDataManager");
		manager.SetActive(false);
		// The instance is set by hand, because the inactive object never runs its Start.
		LevelDataManager.instance = manager.AddComponent<LevelDataManager>();
		Make("Back").AddComponent<ChangeSceneButton>().sceneName = "Town";
		// Before any IAP manager exists, a DemoManager does not report demo mode; once one exists
		// and nothing is bought, it does.
		Assert.False(Demo().InDemo());
		Iap();
		DemoManager demo = Demo();
		demo.containerStore = Store();
		Assert.True(demo.InDemo());

		// In demo mode, Escape loads Hub, the second build scene, and saves no town. After the
		// subscription is bought, Escape goes back to Town and the save file is written.
		Escape();
		Assert.Equal("Hub", Application.loadedLevelName);
		Assert.False(File.Exists(LevelDataHolder.instance.GetSaveLocation()));
		demo.DisplayBuyPanel();
		Assert.True(On(demo.containerStore) && On(demo.containerStore.store));
		PurchasingHost.MarkBought(Weekly);
		Assert.False(Demo().InDemo());
		Escape();
		Assert.Equal("Town", Application.loadedLevelName);
		Assert.True(File.Exists(LevelDataHolder.instance.GetSaveLocation()));
	}
}

// Shared by HubTests and CatRoomsTests.
static class SceneHelp
{
	public static bool On(GameObject go) { return go.activeSelf; }
	public static bool On(Component c) { return c.gameObject.activeSelf; }

	public static GameObject MainCamera() { GameObject go = new GameObject("Camera"); go.tag = "MainCamera"; go.AddComponent<Camera>(); return go; }

	public static GameObject Box(string name, float x, float z = 10f, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// Parenting comes first and keeps local values; the world position is set afterwards, so x
		// and z are world coordinates whatever the parent.
		go.transform.SetParent(parent, false);
		go.transform.position = new Vector3(x, 0f, z);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// Presses at the target's screen point on the main camera and releases one frame later, with
	/// one more frame so the click is handled before the caller checks.
	/// </summary>
	public static void Tap(GameObject target)
	{
		EngineHost.MouseDown(Camera.main.WorldToScreenPoint(target.transform.position));
		EngineHost.Frame();
		EngineHost.MouseUp();
		EngineHost.Frame();
	}
}
