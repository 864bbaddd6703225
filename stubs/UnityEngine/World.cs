// Stand-in for the Unity engine's scene and player loop (Unity engine runtime): the live objects, lifecycle messages found by
// name through reflection (private ones too) on every Component type, deferred destroys, and one frame of the loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static bool inFrame;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
			return methods[(type, name)] = list.ToArray();
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			// An exception from the called method is rethrown with its own stack trace and ends
			// the frame, unlike Unity, which logs an exception from a message and goes on with the
			// other scripts.
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
		}

		internal static bool Call(Component c, string name, object arg = null) { object r; return Call(c, name, arg, out r); }

		/// <summary>Calls the component's method of that name: with arg when it takes one parameter, else with none.</summary>
		internal static bool Call(Component c, string name, object arg, out object result)
		{
			result = null;
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = null, none = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) { pick = m; break; }
				if (ps.Length == 0 && none == null) none = m;
			}
			pick = pick ?? none ?? ms[0];
			object[] args = pick.GetParameters().Length == 0 ? new object[0] : new[] { arg };
			result = Invoke(pick, c, args);
			return true;
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			var list = new List<GameObject>();
			var stack = new Stack<Transform>();
			stack.Push(root.t);
			while (stack.Count > 0)
			{
				Transform x = stack.Pop();
				list.Add(x.go);
				for (int i = x.children.Count - 1; i >= 0; i--) stack.Push(x.children[i]);
			}
			return list;
		}

		/// <summary>Awake (once) then OnEnable, for a component on an active object.</summary>
		internal static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (!c.destroyed && c.IsOn && c.go.activeInHierarchy) Enable(c);
		}

		internal static void Enable(Component c)
		{
			if (c.enabledCalled) return;
			c.enabledCalled = true;
			Call(c, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Call(c, "OnDisable");
		}

		/// <summary>Runs a change of active state or parent, then the lifecycle of every object whose activeInHierarchy changed.</summary>
		internal static void ChangeHierarchy(GameObject root, Action change)
		{
			List<GameObject> sub = Subtree(root);
			var was = new bool[sub.Count];
			for (int i = 0; i < sub.Count; i++) was[i] = sub[i].activeInHierarchy;
			change();
			for (int i = 0; i < sub.Count; i++)
			{
				GameObject g = sub[i];
				bool now = g.activeInHierarchy;
				if (g.destroyed || now == was[i]) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (c.destroyed || g.activeInHierarchy != now) continue;
					if (now) Wake(c);
					else { Disable(c); if (c is MonoBehaviour mb) Coroutines.StopAll(mb); }
				}
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				List<GameObject> sub = Subtree(g);
				foreach (GameObject x in sub)
					if (x.activeInHierarchy) foreach (Component c in x.components.ToArray()) Disable(c);
				foreach (GameObject x in sub)
					foreach (Component c in x.components.ToArray())
					{
						if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
						if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
					}
				if (g.t.p != null) g.t.p.children.Remove(g.t);
				foreach (GameObject x in sub)
				{
					x.destroyed = true;
					foreach (Component c in x.components) c.destroyed = true;
					objects.Remove(x);
				}
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
				Disable(c);
				if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				if (c.awoken) { c.awoken = false; Call(c, "OnDestroy"); }
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static List<Component> LiveComponents()
		{
			var list = new List<Component>();
			foreach (GameObject g in objects)
				if (g.activeInHierarchy) list.AddRange(g.components);
			return list;
		}

		static bool Running(Component c) { return !c.destroyed && c.started && c.IsOn && c.go.activeInHierarchy; }

		static void Send(string message)
		{
			foreach (Component c in LiveComponents()) if (Running(c)) Call(c, message);
		}

		/// <summary>Start (once, before the first update) for every switched-on component; an IEnumerator Start runs as a coroutine.</summary>
		static void StartPass()
		{
			foreach (Component c in LiveComponents())
			{
				if (c.started || !c.awoken || c.destroyed || !c.IsOn || !c.go.activeInHierarchy) continue;
				c.started = true;
				object r;
				if (Call(c, "Start", null, out r) && r is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
		}

		internal static void SendToAll(string message, object arg)
		{
			foreach (Component c in LiveComponents()) if (!c.destroyed && c.awoken) Call(c, message, arg);
		}

		internal static void Frame(float delta)
		{
			if (inFrame) throw new InvalidOperationException("EngineHost.Frame was called from inside a frame");
			inFrame = true;
			try
			{
				Time.frameCount++;
				Time.realNow += delta;
				Time.dt = delta * Time.timeScale;
				Time.now += Time.dt;
				Input.BeginFrame();
				Application.AdvanceLoads();
				StartPass();
				Time.inFixed = true;
				try
				{
					// There is no cap on catch-up steps here, unlike Unity's
					// Time.maximumDeltaTime: a 1 s frame at the 0.02 s default runs 50 FixedUpdate
					// steps.
					while (Time.fixedDeltaTime > 0f && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
					{
						Time.fixedNow += Time.fixedDeltaTime;
						Send("FixedUpdate");
						Physics.Step(Time.fixedDeltaTime);
					}
				}
				finally { Time.inFixed = false; }
				Send("Update");
				Coroutines.Resume();
				Send("LateUpdate");
				// OnGUI runs once a frame here, unlike Unity, which calls it at least twice a
				// frame, for the layout and repaint events.
				Send("OnGUI");
				Coroutines.ResumeEndOfFrame();
				DoDestroys();
			}
			finally { Input.EndFrame(); inFrame = false; }
		}

		static void DoDestroys()
		{
			while (true)
			{
				int i = pendingDestroys.FindIndex(kv => kv.Value <= Time.now + 1e-9);
				if (i < 0) return;
				Object o = pendingDestroys[i].Key;
				pendingDestroys.RemoveAt(i);
				DestroyNow(o);
			}
		}

		internal static void Clear()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear(); pendingDestroys.Clear(); Coroutines.running.Clear(); inFrame = false;
		}
	}
}
