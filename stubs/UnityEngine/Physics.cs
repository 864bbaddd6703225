// Stand-in for UnityEngine's physics (Physics, RaycastHit, Collision, Rigidbody, RigidbodyConstraints).
// Rigidbodies are integrated (gravity, forces, velocity) in the frame's physics step and contacts are
// reported when collider bounds start or stop overlapping; there is no collision response.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2); // all but Ignore Raycast
		internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Pairs of colliders whose bounds overlapped at the last step.
		static HashSet<Pair> contacts = new HashSet<Pair>();

		struct Pair : System.IEquatable<Pair>
		{
			public Collider a, b;
			public bool Equals(Pair o) { return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				RaycastHit h;
				if (c.Cast(ray, maxDistance, out h) && (!found || h.distance < hitInfo.distance))
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		internal static void Reset()
		{
			contacts.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		// Called by EngineHost.Frame after each FixedUpdate pass.
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
				if (body.gameObject.activeInHierarchy)
					body.Integrate(dt);

			var live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.IsLive)
					live.Add(c);
			var now = new HashSet<Pair>();
			for (int i = 0; i < live.Count; i++)
			{
				Bounds bi = live[i].bounds;
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (a.gameObject != b.gameObject && Reports(a, b) && Overlap(bi, b.bounds))
						now.Add(new Pair { a = a, b = b });
				}
			}
			// Only the Enter and Exit phases are sent here. Unity also sends OnTriggerStay and
			// OnCollisionStay on each physics step while a contact lasts.
			HashSet<Pair> before = contacts;
			contacts = now;
			foreach (Pair p in before)
				if (!now.Contains(p) && p.a != null && p.b != null)
					Send(p.a, p.b, "Exit");
			foreach (Pair p in now)
				if (!before.Contains(p))
					Send(p.a, p.b, "Enter");
		}

		// As in Unity: a contact needs a rigidbody; a non-trigger contact needs a non-kinematic one.
		static bool Reports(Collider a, Collider b)
		{
			Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
			if (ra == null && rb == null)
				return false;
			if (a.isTrigger || b.isTrigger)
				return true;
			return (ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic);
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y
				&& amin.z <= bmax.z && amax.z >= bmin.z;
		}

		static void Send(Collider a, Collider b, string phase)
		{
			if (a.isTrigger || b.isTrigger)
			{
				a.gameObject.SendMessage("OnTrigger" + phase, b, SendMessageOptions.DontRequireReceiver);
				if (b != null && a != null)
					b.gameObject.SendMessage("OnTrigger" + phase, a, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				a.gameObject.SendMessage("OnCollision" + phase, new Collision(b), SendMessageOptions.DontRequireReceiver);
				if (b != null && a != null)
					b.gameObject.SendMessage("OnCollision" + phase, new Collision(a), SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Vector2 textureCoord { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	/// <summary>
	/// Unity's Collision also makes collider public and has contacts, relativeVelocity, rigidbody
	/// and transform. Here gameObject is the only public member.
	/// </summary>
	public class Collision
	{
		internal Collision(Collider other) { collider = other; }
		internal Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	[System.Flags]
	public enum RigidbodyConstraints
	{
		/// <summary>
		/// Unity's enum also has None, FreezePosition, FreezeRotationX, FreezeRotationY,
		/// FreezeRotationZ and FreezeRotation, and only these four are defined here. FreezeAll's
		/// rotation bits have no effect, as Integrate checks only the three position flags.
		/// </summary>
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeAll = 126
	}

	public sealed class Rigidbody : Component
	{
		[SerializeField] Vector3 m_Velocity;
		[SerializeField] float m_Mass = 1f;
		[SerializeField] bool m_UseGravity = true;
		[SerializeField] bool m_IsKinematic;
		[SerializeField] RigidbodyConstraints m_Constraints;
		Vector3 force;
		Vector3? moveTo;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public float mass { get { return m_Mass; } set { m_Mass = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }

		public void AddForce(Vector3 f) { force += f; }
		// No torque: the stand-in has no rotational dynamics.
		public void AddForceAtPosition(Vector3 f, Vector3 position) { force += f; }
		public void AddRelativeForce(Vector3 f) { force += PhysicsMath.Rotate(transform.rotation, f); }
		public void MovePosition(Vector3 position) { moveTo = position; }

		internal void Integrate(float dt)
		{
			if (moveTo.HasValue)
				transform.position = moveTo.Value;
			moveTo = null;
			if (!m_IsKinematic)
			{
				Vector3 a = force * (1f / Mathf.Max(m_Mass, 1e-7f));
				if (m_UseGravity)
					a = a + Physics.gravity;
				Vector3 v = m_Velocity + a * dt;
				if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
				if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
				if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
				m_Velocity = v;
				transform.position = transform.position + v * dt;
			}
			force = Vector3.zero;
		}
	}
}

namespace UnityEngine
{
	// Vector helpers of the physics and camera stand-ins, kept apart from the engine's math types.
	internal static class PhysicsMath
	{
		internal static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
		internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2f;
			return v + t * q.w + Cross(u, t);
		}

		internal static Vector3 InverseRotate(Quaternion q, Vector3 v)
		{
			return Rotate(new Quaternion(-q.x, -q.y, -q.z, q.w), v);
		}
	}
}
