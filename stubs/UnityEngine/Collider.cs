// Stand-in for UnityEngine's colliders (Collider, BoxCollider, SphereCollider, MeshCollider):
// world bounds and ray casts; a MeshCollider hit carries textureCoord from the mesh's uv.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public abstract Bounds bounds { get; }

		internal bool IsLive { get { return this != null && m_Enabled && gameObject.activeInHierarchy; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return IsLive && Cast(ray, maxDistance, out hitInfo);
		}

		internal abstract bool Cast(Ray ray, float maxDistance, out RaycastHit hit);

		internal bool Hit(Ray ray, float t, Vector3 normal, Vector2 uv, out RaycastHit hit)
		{
			hit = new RaycastHit { point = ray.origin + ray.direction * t, normal = normal, distance = t, textureCoord = uv, collider = this };
			return true;
		}

		// World axis-aligned bounds of local points (after rotation and scale).
		internal Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Vector3 min = Vector3.zero, max = Vector3.zero;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				min = i == 0 ? p : PhysicsMath.Min(min, p);
				max = i == 0 ? p : PhysicsMath.Max(max, p);
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		// Slab test against axis-aligned bounds; a ray starting inside does not hit (as in Unity).
		internal bool CastBounds(Ray ray, float maxDistance, Bounds b, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 n = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z, hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Mathf.Abs(da) < 1e-12f)
				{
					if (oa < lo || oa > hi) return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				float sign = -1f;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
				if (t1 > tmin)
				{
					tmin = t1;
					n = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
				}
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0f || tmin > maxDistance)
				return false;
			return Hit(ray, tmin, n, Vector2.zero, out hit);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public override Bounds bounds { get { return WorldBounds(m_Center, m_Size); } }

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			// The ray is tested against the world axis-aligned bounds, not the oriented box. A
			// rotated box can therefore be hit in the empty corners of its bounds, unlike Unity's
			// BoxCollider.
			return CastBounds(ray, maxDistance, bounds, out hit);
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		public override Bounds bounds
		{
			get { float r = WorldRadius; return new Bounds(transform.TransformPoint(m_Center), new Vector3(2 * r, 2 * r, 2 * r)); }
		}

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 c = transform.TransformPoint(m_Center), d = ray.direction, oc = ray.origin - c;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, d), q = Vector3.Dot(oc, oc) - r * r;
			float disc = b * b - q;
			if (q <= 0f || disc < 0f)
				return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f || t > maxDistance)
				return false;
			Vector3 p = ray.origin + d * t;
			return Hit(ray, t, (p - c).normalized, Vector2.zero, out hit);
		}
	}

	public class MeshCollider : Collider
	{
		/// <summary>
		/// It is filled only by a copied field or from the MeshFilter. The sharedMesh property has
		/// no setter here, unlike Unity's, which can be assigned.
		/// </summary>
		[SerializeField] Mesh m_Mesh;

		// Unset, it takes the mesh of the object's MeshFilter, as Unity does when the collider is added.
		public Mesh sharedMesh
		{
			get
			{
				if (m_Mesh == null && GetComponent<MeshFilter>() != null)
					m_Mesh = GetComponent<MeshFilter>().sharedMesh;
				return m_Mesh;
			}
		}

		public override Bounds bounds
		{
			get
			{
				Mesh m = sharedMesh;
				if (m == null)
					return new Bounds(transform.position, Vector3.zero);
				Bounds lb = m.bounds;
				return WorldBounds(lb.center, lb.size);
			}
		}

		internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Mesh m = sharedMesh;
			if (m == null)
				return false;
			Vector3[] v = m.vertices;
			int[] tri = m.triangles;
			Vector2[] uv = m.uv;
			var w = new Vector3[v.Length];
			for (int i = 0; i < v.Length; i++)
				w[i] = transform.TransformPoint(v[i]);
			bool found = false;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				Vector3 p0 = w[tri[i]], e1 = w[tri[i + 1]] - p0, e2 = w[tri[i + 2]] - p0;
				Vector3 pv = PhysicsMath.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, pv);
				if (Mathf.Abs(det) < 1e-12f)
					continue;
				float inv = 1f / det;
				Vector3 tv = ray.origin - p0;
				float u = Vector3.Dot(tv, pv) * inv;
				if (u < 0f || u > 1f)
					continue;
				Vector3 qv = PhysicsMath.Cross(tv, e1);
				float vv = Vector3.Dot(ray.direction, qv) * inv;
				if (vv < 0f || u + vv > 1f)
					continue;
				float t = Vector3.Dot(e2, qv) * inv;
				if (t < 0f || t > maxDistance || (found && t >= hit.distance))
					continue;
				Vector2 tc = Vector2.zero;
				if (uv != null && uv.Length == v.Length)
				{
					Vector2 a = uv[tri[i]], b = uv[tri[i + 1]], c = uv[tri[i + 2]];
					float wa = 1f - u - vv;
					tc = new Vector2(a.x * wa + b.x * u + c.x * vv, a.y * wa + b.y * u + c.y * vv);
				}
				Vector3 n = PhysicsMath.Cross(e1, e2).normalized;
				// Triangles are hit from either side, and the normal is turned to face the ray.
				// With Unity's default Physics.queriesHitBackfaces of false, rays pass through
				// back faces of a mesh instead.
				if (Vector3.Dot(n, ray.direction) > 0f)
					n = n * -1f;
				found = Hit(ray, t, n, tc, out hit);
			}
			return found;
		}
	}
}
