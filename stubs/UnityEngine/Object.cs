// Stand-in for Unity's UnityEngine.Object and ScriptableObject (Unity engine object model): destroyed objects compare
// equal to null and are false; Destroy is carried out at the end of the frame; Instantiate copies as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal bool destroyed;
		internal readonly int id = ++nextId;
		string objectName = "";

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.name : objectName; }
			set { if (this is Component c && c.go != null) c.go.name = value; else objectName = value ?? ""; }
		}

		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys the object at the end of the current frame (or of the next one, when called between frames).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroys the object at the end of the first frame at least t seconds (game time) from now.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (obj is null) return;
			World.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		/// <summary>First among the active objects (in creation order) holding a T.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Every T on objects active in the hierarchy (disabled components included, as Unity does).</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject g in World.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (g is T gt) found.Add(gt);
				foreach (Component c in g.components) if (c is T ct && !c.destroyed) found.Add(ct);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, position, rotation);
		}
	}

	public class ScriptableObject : Object { }
}
