// Stand-in for Unity's UnityEngine.Component and Behaviour (Unity engine object model): what every component can reach
// (its GameObject, transform, sibling components) and the enabled switch that runs OnEnable/OnDisable.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, enabledCalled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.t; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		/// <summary>Whether the frame loop treats this component as switched on (Behaviour overrides).</summary>
		internal virtual bool IsOn { get { return true; } }
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (destroyed || go == null || !awoken || !go.activeInHierarchy) return;
				if (value) World.Enable(this); else World.Disable(this);
			}
		}

		internal override bool IsOn { get { return on; } }
	}
}
