// Stand-in for Unity's UnityEngine.Transform and RectTransform (Unity engine scene graph): a real parent/child hierarchy
// with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform p;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return p == null ? lp : p.TransformPoint(lp); }
			set { lp = p == null ? value : p.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return p == null ? lr : p.rotation * lr; }
			set { lr = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 lossyScale { get { return p == null ? ls : Vector3.Scale(p.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 v)
		{
			Vector3 inParent = lp + lr * Vector3.Scale(ls, v);
			return p == null ? inParent : p.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 v)
		{
			Vector3 inParent = p == null ? v : p.InverseTransformPoint(v);
			Vector3 r = Quaternion.Inverse(lr) * (inParent - lp);
			return new Vector3(Div(r.x, ls.x), Div(r.y, ls.y), Div(r.z, ls.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return p; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		[Obsolete("use Transform.childCount instead.")]
		public int GetChildCount() { return children.Count; }
		/// <summary>
		/// Iterates a copy of the children taken at the call, so reparenting during a foreach does
		/// not change what it visits, unlike Unity, whose enumerator reads the live child list by
		/// index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public bool IsChildOf(Transform other)
		{
			for (Transform x = this; x != null; x = x.p) if (x == (object)other) return true;
			return false;
		}

		/// <summary>Moves this under newParent (last child); with worldPositionStays the world pose is kept.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == (object)p) return;
			if (newParent != null && newParent.IsChildOf(this)) { Debug.LogError("Cannot make " + name + " a child of its own descendant"); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			World.ChangeHierarchy(go, () =>
			{
				if (p != null) p.children.Remove(this);
				p = newParent;
				if (p != null) p.children.Add(this);
				if (!worldPositionStays) return;
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			});
		}

		/// <summary>A descendant by name or "a/b" path (inactive ones too); a leading "/" starts from the scene roots.</summary>
		public Transform Find(string path)
		{
			if (path == null) return null;
			if (path.StartsWith("/")) return FindFromRoot(path.Substring(1));
			Transform x = this;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in x.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				x = next;
			}
			return x;
		}

		internal static Transform FindFromRoot(string path)
		{
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject g in World.objects)
			{
				if (g.destroyed || g.t.p != null || g.name != first) continue;
				Transform x = slash < 0 ? g.t : g.t.Find(path.Substring(slash + 1));
				if (x != null) return x;
			}
			return null;
		}

		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }
		public void Rotate(Vector3 eulers, Space relativeTo) { Rotate(eulers); } // Space has only Self: the callers' one

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		/// <summary>Turns this about the world axis through point, moving and rotating it.</summary>
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Here sizeDelta is only a stored value and sizes no rect, unlike Unity, where it sets the
		/// rectangle's size relative to its anchors.
		/// </summary>
		public Vector2 sizeDelta { get; set; }
	}
}
