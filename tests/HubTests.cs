using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using P = BuildOptionData.Project;

// The container hub, its store and age gates, and demo mode (issue 7).
public class HubTests : WorldTest, IDisposable
{
	// The hub's statics outlive a scene: put them back for the tests that follow.
	void IDisposable.Dispose() { ContainerSceneSelect.isInContainer = false; ContainerSceneSelect.primaryProject = ContainerSceneSelect.currentProject = P.pmContainer; Dispose(); }

	const string Weekly = "com.alvovo.container.subweekly";

	static UnityIAPManager Iap() { return Make("IAP").AddComponent<UnityIAPManager>(); }

	static UICamera UiCamera() { GameObject go = Make("UICamera"); go.tag = "MainCamera"; return go.AddComponent<UICamera>(); }

	static void Click(GameObject target)
	{
		EngineHost.MouseDown(Camera.main.WorldToScreenPoint(target.transform.position));
		EngineHost.Frame();
		EngineHost.MouseUp();
		EngineHost.Frame();
	}

	static bool Logged(string name) { return AnalyticsHost.Events.Any(e => e.Key == name); }

	static string Console(Action run)
	{
		TextWriter old = System.Console.Out, log = new StringWriter();
		System.Console.SetOut(log);
		try { run(); } finally { System.Console.SetOut(old); }
		return log.ToString();
	}

	// A hub: buttons (with a lock overlay as child 0) in a grid in front of the camera.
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
			GameObject button = Make(b.name, grid.transform);
			Make("Lock", button.transform);
			button.AddComponent<BoxCollider>();
			ContainerSceneButton csb = button.AddComponent<ContainerSceneButton>();
			csb.project = b.project; csb.isDefaultLocked = b.locked;
			return csb;
		}).ToArray();
		go.SetActive(true);
		return hub;
	}

	// A store controller with its store and age gate as children, as the store prefab holds them; shown over cams.
	static ContainerStoreMasterControl Store(UICamera[] cams = null)
	{
		GameObject go = Make("StoreControl");
		go.SetActive(false);
		ContainerStoreMasterControl control = go.AddComponent<ContainerStoreMasterControl>();
		control.store = Make("Store", go.transform).AddComponent<ContainerStore>();
		control.ageGate = Make("AgeGate", go.transform);
		control.ageGate.AddComponent<ContainerAgeGate>();
		go.SetActive(true);
		if (cams != null) control.ShowStore(cams, null, null);
		return control;
	}

	[Fact]
	public void HubOrdersButtonsAndLocksUntilBought()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycat");
		Iap();
		ContainerSceneSelect hub = Hub(("3_Town", P.pmTown, false), ("1_Cat", P.pmCatPremium, false), ("2_Horse", P.pmHorse, true));
		EngineHost.Frame();

		Assert.Equal(new[] { "2_Town", "0_Cat", "2_Horse" }, hub.buttons.Select(b => b.name));
		Assert.Equal(new[] { 4f, 0f, 2f }, hub.buttons.Select(b => b.transform.localPosition.x));
		Assert.True(hub.buttons[2].transform.GetChild(0).gameObject.activeSelf);
		Assert.False(hub.buttons[0].transform.GetChild(0).gameObject.activeSelf);

		PurchasingHost.MarkBought(Weekly);
		hub.buttons[2].RefreshLockedStatus();
		Assert.False(hub.buttons[2].transform.GetChild(0).gameObject.activeSelf);
	}

	[Theory]
	[InlineData(P.pmHorse, "Horse3D", ScreenOrientation.Portrait)]
	[InlineData(P.pmTown, "Town", ScreenOrientation.LandscapeLeft)]
	public void ButtonClickLoadsTheGameOnce(P project, string scene, ScreenOrientation orientation)
	{
		EngineHost.SetBuildScenes("ContainerHub", "Horse3D", "Town");
		Iap();
		UiCamera();
		ContainerSceneSelect hub = Hub(("Game", project, false), ("Other", P.pmCatPremium, false));
		EngineHost.Frame();

		Click(hub.buttons[0].gameObject);
		Assert.True(hub.loadScreen.activeSelf);
		Click(hub.buttons[1].gameObject);
		EngineHost.Frames(3);

		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(project, ContainerSceneSelect.currentProject);
		Assert.Equal(orientation, Screen.orientation);
	}

	[Fact]
	public void SubscriptionGoesToTheStoreAndStaysUnbought()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycatfree");
		UnityIAPManager iap = Iap();
		UICamera cam = UiCamera();
		ContainerStoreMasterControl control = Store(new[] { cam });
		Assert.False(cam.useMouse || cam.useTouch);
		string log = Console(() => control.store.BuyWeekly());

		Assert.True(Logged("ContainerStore.BuyWeekly") && Logged("ContainerStoreMasterControl.AgeGateSuccess"));
		Assert.Contains("com.alvovo.containercatfree.subweekly PaymentDeclined", log);
		Assert.True(!control.gameObject.activeSelf && cam.useMouse && cam.useTouch);
		Assert.False(iap.IsContentPurchased());
	}

	[Fact]
	public void ContainerAgeGateBuysOnTheSecondTapOnly()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycat");
		Iap();
		ContainerStoreMasterControl control = Store(new UICamera[0]);
		ContainerAgeGate gate = control.ageGate.GetComponent<ContainerAgeGate>();
		control.store.BuyYearly();
		Assert.True(control.ageGate.activeSelf && !control.store.gameObject.activeSelf);
		gate.ReturnToStore();
		Assert.True(control.store.gameObject.activeSelf && !control.ageGate.activeSelf);
		control.PrepareForPurchase(ContainerStore.SubscriptionType.Yearly);
		gate.Tap();
		Assert.True(control.gameObject.activeSelf);
		gate.Tap();
		Assert.False(control.gameObject.activeSelf);

		control.ShowStore(new UICamera[0], null, null);
		control.PrepareForPurchase(ContainerStore.SubscriptionType.Yearly);
		gate.Tap();
		Assert.True(control.gameObject.activeSelf);
	}

	[Fact]
	public void AgeGate5TakesTheDigitsInAnyOrder()
	{
		Iap();
		ContainerStoreMasterControl control = Store(new UICamera[0]);
		GameObject go = Make("AgeGate5");
		go.SetActive(false);
		AgeGate5 gate = go.AddComponent<AgeGate5>();
		gate.notifyObject = control.gameObject;
		gate.numberTex = Make("Number", go.transform).AddComponent<Text>();
		gate.guessText = Make("Guess", go.transform).AddComponent<Text>();
		go.SetActive(true);
		string[] words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
		Func<int[]> digits = () => gate.numberTex.text.Split(' ').Select(w => Array.IndexOf(words, w)).ToArray();

		gate.EnterNumber(Enumerable.Range(0, 10).First(d => !digits().Contains(d)));
		Assert.True(Logged("AgeGate5.OnEnable") && Logged("AgeGate5.Fail") && control.gameObject.activeSelf);

		foreach (int d in digits().Reverse()) gate.EnterNumber(d);
		Assert.True(Logged("AgeGate5.Success") && !control.gameObject.activeSelf);
	}

	[Fact]
	public void StoreBlocksGameInputAndExitsStepByStep()
	{
		UICamera cam = UiCamera();
		GameObject target = Make("GameThing");
		target.transform.position = new Vector3(0f, 0f, 10f);
		SetActiveOnClick onClick = target.AddComponent<BoxCollider>().gameObject.AddComponent<SetActiveOnClick>();
		onClick.target = Make("Shown");
		EngineHost.SetIdentifier("com.alvovo.paintmycat");
		Iap();
		ContainerStoreMasterControl control = Store(new[] { cam });
		Click(target);
		Assert.True(onClick.target.activeSelf);
		control.PrepareForPurchase(ContainerStore.SubscriptionType.Weekly);
		control.SoftExit();
		Assert.True(control.gameObject.activeSelf && control.store.gameObject.activeSelf);
		control.SoftExit();
		Assert.False(control.gameObject.activeSelf);
		Click(target);
		Assert.False(onClick.target.activeSelf);
	}

	[Fact]
	public void PurchaseAppLogsTheBuiltIdAndRestoreAsksTheStore()
	{
		EngineHost.SetIdentifier("com.alvovo.paintmycatfree");
		ContainerSceneSelect.primaryProject = P.pmCatFree;
		ContainerSceneSelect.currentProject = P.pmHorse;
		UnityIAPManager iap = Iap();
		ContainerStoreMasterControl control = Store(new UICamera[0]);
		string log = Console(() => { control.store.PurchaseApp(); control.store.PurchaseAll(); });
		Assert.Contains("Purchase id: com.alvovo.containercatfree.paintmycatfree", log);
		Assert.Contains("Purchase id: com.alvovo.containercatfree.buyall", log);
		Assert.False(iap.IsContentPurchased());
		Assert.True(ContainerStoreMasterControl.appHasBeenPurchased(P.pmCatFree));
		Assert.False(ContainerStoreMasterControl.appHasBeenPurchased(P.pmContainer));
		EngineHost.SetIdentifier("com.alvovo.underground.cat");
		Assert.True(ContainerStoreMasterControl.appHasBeenPurchased(P.pmZooPremium));

		PurchasingHost.MarkBought(Weekly);
		log = Console(() => control.store.RestorePurchases());
		Assert.Contains("Purchase delivered: " + Weekly, log);
		Assert.True(iap.IsContentPurchased());
	}

	static DemoManager Demo() { return Make("Demo").AddComponent<DemoManager>(); }

	[Fact]
	public void DemoLoadsSceneOneAndOpensTheStoreOtherwiseTheTownIsSaved()
	{
		EngineHost.SetBuildScenes("ContainerHub", "Hub", "Town");
		ContainerSceneSelect.isInContainer = true;
		Make("Town").AddComponent<LevelDataHolder>().gameObject.AddComponent<PointManager>();
		// The town's own loading (LevelDataManager.Start) is not part of this scene.
		GameObject manager = Make("LevelDataManager");
		manager.SetActive(false);
		LevelDataManager.instance = manager.AddComponent<LevelDataManager>();
		Make("Back").AddComponent<ChangeSceneButton>().sceneName = "Town";
		Assert.False(Demo().InDemo());
		Iap();
		DemoManager demo = Demo();
		demo.containerStore = Store();
		Assert.True(demo.InDemo());

		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal("Hub", Application.loadedLevelName);
		Assert.False(File.Exists(LevelDataHolder.instance.GetSaveLocation()));
		demo.DisplayBuyPanel();
		Assert.True(demo.containerStore.gameObject.activeSelf && demo.containerStore.store.gameObject.activeSelf);
		ContainerSceneSelect.isInContainer = false;
		Assert.False(demo.InDemo());

		ContainerSceneSelect.isInContainer = true;
		PurchasingHost.MarkBought(Weekly);
		Assert.False(Demo().InDemo());
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		Assert.Equal("Town", Application.loadedLevelName);
		Assert.True(File.Exists(LevelDataHolder.instance.GetSaveLocation()));
	}
}
