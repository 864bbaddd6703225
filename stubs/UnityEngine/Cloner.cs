// Stand-in for Unity's Instantiate (Unity engine serialization): copies a hierarchy as Unity does. Game scripts get their
// public and [SerializeField] fields copied (arrays, lists and [Serializable] classes deep); stand-in components (declared in
// this assembly) get all their fields copied; references to objects inside the copied hierarchy point at the copies;
// everything else starts fresh from the field initialisers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Assembly standIns = typeof(Object).Assembly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var made = new List<GameObject>();
			GameObject root = Build(src, null, map, made);
			root.name = src.name + "(Clone)";
			root.t.lp = position ?? src.t.position;
			root.t.lr = rotation ?? src.t.rotation;
			foreach (var kv in new List<KeyValuePair<object, object>>(map))
				if (kv.Key is Component from && !(kv.Key is Transform && !(kv.Key is RectTransform))) CopyFields(from, kv.Value, map);
			World.objects.AddRange(made);
			if (root.activeInHierarchy)
				foreach (GameObject g in made)
					foreach (Component c in g.components.ToArray())
						if (!c.destroyed && g.activeInHierarchy) World.Wake(c);
			return (Object)map[original];
		}

		static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made)
		{
			var g = new GameObject(src.name, src.t.GetType(), false) { selfActive = src.selfActive, layer = src.layer, tag = src.tag };
			made.Add(g);
			map[src] = g;
			map[src.t] = g.t;
			g.t.lp = src.t.lp; g.t.lr = src.t.lr; g.t.ls = src.t.ls;
			if (parent != null) { g.t.p = parent; parent.children.Add(g.t); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)New(c.GetType());
				n.go = g;
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.t.children) Build(child.go, g.t, map, made);
			return g;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool Marked(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

		static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(GameObject);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				bool all = t.Assembly == standIns;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) && !all) continue;
					if (!all && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
					object v;
					if (Copy(f.GetValue(from), map, all, out v)) f.SetValue(to, v);
				}
			}
		}

		/// <summary>Unity's rule for what a script field may hold and still be saved with the object.</summary>
		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
			if (t.Assembly == standIns) return t.IsValueType || Marked(t);
			return Marked(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Copy(object v, Dictionary<object, object> map, bool all, out object result)
		{
			result = v;
			// A null field stays null, even for a [Serializable] class field. Unity's serializer
			// would fill that field with a new default instance.
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object mapped;
			if (v is Object o) { result = map.TryGetValue(o, out mapped) ? mapped : o; return true; }
			// An array, list or serializable object reached through two fields gets one copy that
			// both fields share, and a cycle ends here. Unity serializes plain serializable
			// classes and lists inline, so each field there gets its own separate copy.
			if (map.TryGetValue(v, out mapped)) { result = mapped; return true; }
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) { object e; if (Copy(a.GetValue(i), map, all, out e)) n.SetValue(e, i); }
				result = n; return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object x in (IList)v) { object e; n.Add(Copy(x, map, all, out e) ? e : null); }
				result = n; return true;
			}
			if (v is Delegate) return false;
			if (all && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) { result = Activator.CreateInstance(t, v); return true; }
			if (Marked(t) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object n = New(t);
				map[v] = n;
				CopyFields(v, n, map);
				result = n; return true;
			}
			return false;
		}
	}
}
