using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Xunit.Abstractions;

public class ScratchPluginsTmpTests : WorldTest
{
	readonly ITestOutputHelper o;
	public ScratchPluginsTmpTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Gestures()
	{
		EngineHost.SetScreenSize(800, 600);
		var cam = Make("Main"); cam.tag = "MainCamera"; cam.AddComponent<Camera>();
		var box = Make("Box"); box.transform.position = new Vector3(0, 0, 5); box.AddComponent<BoxCollider>();
		Make("ET").AddComponent<EasyTouch>(); Make("FG").AddComponent<FingerGestures>();
		var log = new List<string>();
		EasyTouch.SimpleTapHandler tap = g => log.Add("tap " + (g.pickObject ? g.pickObject.name : "none") + " " + g.NormalizedPosition().x);
		EasyTouch.DragStartHandler ds = g => log.Add("ds " + g.pickObject?.name);
		EasyTouch.DragHandler d = g => log.Add("d " + g.deltaPosition.x);
		EasyTouch.DragEndHandler de = g => log.Add("de " + g.position.x);
		EasyTouch.On_SimpleTap += tap; EasyTouch.On_DragStart += ds; EasyTouch.On_Drag += d; EasyTouch.On_DragEnd += de;
		FingerGestures.OnTap += p => log.Add("FG tap " + p);
		FingerGestures.OnFingerDown += (i, p) => log.Add("FG down " + i);
		FingerGestures.OnFingerUp += (i, p, t) => log.Add("FG up " + i + " " + t);
		FingerGestures.OnDragBegin += (p, s) => log.Add("FG db " + s);
		FingerGestures.OnDragMove += (p, dd) => log.Add("FG dm " + dd);
		FingerGestures.OnDragEnd += p => log.Add("FG de " + p);
		EngineHost.MouseDown(new Vector2(400, 300)); EngineHost.Frame(); EngineHost.MouseUp(); EngineHost.Frame();
		EngineHost.MouseDown(new Vector2(400, 300)); EngineHost.Frame();
		EngineHost.MouseMove(new Vector2(430, 300)); EngineHost.Frame();
		EngineHost.MouseMove(new Vector2(450, 300)); EngineHost.Frame();
		EngineHost.MouseUp(); EngineHost.Frame();
		EngineHost.SetTouches(new Touch(1, new Vector2(10, 10), TouchPhase.Began)); EngineHost.Frame();
		EngineHost.SetTouches(new Touch(1, new Vector2(10, 10), TouchPhase.Ended)); EngineHost.Frame();
		foreach (var s in log) o.WriteLine(s);
		EasyTouch.On_SimpleTap -= tap; EasyTouch.On_DragStart -= ds; EasyTouch.On_Drag -= d; EasyTouch.On_DragEnd -= de;
	}

	[Fact]
	public void Tweens()
	{
		var a = Make("A").transform;
		bool done = false, inner = false;
		var t = new GoTween(a, duration: 1f, config: new GoTweenConfig().localPosition(new Vector3(10, 0, 0), viaAddition: true).setIterations(2, GoLoopType.PingPong));
		var j = new GoTween(a, 0.5f, new GoTweenConfig().scale(Vector3.one * 3));
		j.setOnCompleteHandler(x => inner = true);
		var c = new GoTweenChain(); c.appendDelay(1); c.append(t); c.append(j);
		c.setOnCompleteHandler(x => done = true); c.play();
		EngineHost.RunSeconds(1.5f); o.WriteLine("1.5: " + a.localPosition.x);
		EngineHost.RunSeconds(1f); o.WriteLine("2.5: " + a.localPosition.x);
		EngineHost.RunSeconds(1.2f); o.WriteLine("3.7: " + a.localPosition.x + " " + a.localScale.x + " " + inner + " " + done);
		var b = Make("B").transform;
		Go.to(b, 1f, new GoTweenConfig().position(new Vector3(0, 5, 0)));
		EngineHost.RunSeconds(0.5f); Go.killAllTweensWithTarget(b); EngineHost.RunSeconds(1f);
		o.WriteLine("killed at " + b.position.y);
	}

	class L : IStoreListener
	{
		public List<string> log = new List<string>(); public IStoreController c;
		public void OnInitialized(IStoreController controller) { c = controller; log.Add("init"); }
		public void ProcessPurchase(Product product) { log.Add("bought " + product.id); }
		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) { log.Add("fail " + product.id + " " + reason); }
	}

	[Fact]
	public void Billing()
	{
		var l = new L(); UnityPurchasing.Initialize(l, "a", "b");
		l.c.InitiatePurchase("a"); l.c.RestoreTransactions(ok => l.log.Add("done " + ok));
		PurchasingHost.MarkBought("b"); o.WriteLine("b receipt " + l.c.WithID("b").hasReceipt);
		l.c.RestoreTransactions(ok => l.log.Add("done " + ok));
		EngineHost.Reset(); o.WriteLine("after reset " + l.c.WithID("b").hasReceipt);
		foreach (var s in l.log) o.WriteLine(s);
	}
}
