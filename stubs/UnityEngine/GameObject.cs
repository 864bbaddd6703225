// Stand-in for Unity's UnityEngine.GameObject (Unity engine object model): active state with the lifecycle it triggers,
// components by class or interface, SendMessage, Find by name or "/path".
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform t;
		internal bool selfActive = true;
		string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform), true) { }

		internal GameObject(string name, Type transformType, bool register)
		{
			this.name = name;
			t = (Transform)Activator.CreateInstance(transformType, true);
			t.go = this;
			components.Add(t);
			if (register) World.objects.Add(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
		/// any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here and null becomes "Untagged", unlike Unity, which throws for
		/// a tag that is not defined in the project.
		/// </summary>
		public string tag { get { return objectTag; } set { objectTag = value ?? "Untagged"; } }

		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && (t.p == null || t.p.go.activeInHierarchy); } }

		[Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), activeSelf or activeInHierarchy.")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		/// <summary>Activating runs Awake (first time) and OnEnable; deactivating runs OnDisable and stops coroutines, for the whole subtree.</summary>
		public void SetActive(bool value)
		{
			// A destroyed object is left as it is without an error here, unlike Unity, which
			// throws MissingReferenceException when a destroyed GameObject is used.
			if (destroyed || selfActive == value) return;
			World.ChangeHierarchy(this, () => selfActive = value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (activeInHierarchy) World.Wake(c);
			return c;
		}

		/// <summary>AddComponent&lt;RectTransform&gt;() turns the Transform into a RectTransform in place, as Unity does.</summary>
		Transform ReplaceTransform(Type type)
		{
			if (type.IsInstanceOfType(t)) return t;
			var n = (Transform)Activator.CreateInstance(type, true);
			n.go = this; n.lp = t.lp; n.lr = t.lr; n.ls = t.ls; n.p = t.p;
			n.children.AddRange(t.children);
			foreach (Transform c in n.children) c.p = n;
			if (n.p != null) n.p.children[n.p.children.IndexOf(t)] = n;
			t.destroyed = true;
			components[0] = t = n;
			return n;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (!c.destroyed && c is T x) return x;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T x) list.Add(x);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		/// <summary>This object and its descendants, depth first; inactive ones only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (GameObject g in World.Subtree(this))
				if (includeInactive || g.activeInHierarchy) list.AddRange(g.GetComponents<T>());
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform x = t; x != null; x = x.p)
			{
				if (!x.go.activeInHierarchy) continue;
				T c = x.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls every method of that name (private too) on this object's components; nothing when the object is inactive.</summary>
		internal void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (!c.destroyed && World.Call(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>An active object by name, or by "/root/child" path from a root.</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.StartsWith("/"))
			{
				Transform x = Transform.FindFromRoot(name.Substring(1));
				return x != null && x.go.activeInHierarchy ? x.go : null;
			}
			int slash = name.IndexOf('/');
			foreach (GameObject g in World.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (slash < 0) { if (g.name == name) return g; continue; }
				if (g.name != name.Substring(0, slash)) continue;
				Transform x = g.t.Find(name.Substring(slash + 1));
				if (x != null && x.go.activeInHierarchy) return x.go;
			}
			return null;
		}
	}
}
