// Stand-in for UnityEngine's rendering types (Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter,
// Mesh, Material, Shader, Light, GL, Sprite, Terrain). Plain: they keep their values and hand out
// mesh and material instances as Unity does; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>
		/// Unity's Shader.Find returns null for a name it does not know. Here any name gives a
		/// shader, made once and handed out again for that name until Reset.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s) || s == null)
				found[name] = s = new Shader { name = name };
			return s;
		}

		internal static void Reset() { found.Clear(); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { Texture t; textures.TryGetValue(name, out t); return t; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float f; floats.TryGetValue(name, out f); return f; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f); }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public sealed class Mesh : Object
	{
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] int[] m_Triangles = new int[0];
		[SerializeField] Vector2[] m_Uv = new Vector2[0];
		[SerializeField] Vector2[] m_Uv2 = new Vector2[0];
		[SerializeField] Color32[] m_Colors32 = new Color32[0];

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		// Like Unity, the arrays are handed out and taken in as copies.
		public Vector3[] vertices { get { return Copy(m_Vertices); } set { m_Vertices = Copy(value); } }
		public int[] triangles { get { return Copy(m_Triangles); } set { m_Triangles = Copy(value); } }
		public Vector2[] uv { get { return Copy(m_Uv); } set { m_Uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(m_Uv2); } set { m_Uv2 = Copy(value); } }
		public Color32[] colors32 { get { return Copy(m_Colors32); } set { m_Colors32 = Copy(value); } }

		public Bounds bounds
		{
			get
			{
				if (m_Vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Vector3 min = m_Vertices[0], max = m_Vertices[0];
				foreach (Vector3 v in m_Vertices)
				{
					min = PhysicsMath.Min(min, v);
					max = PhysicsMath.Max(max, v);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public void Clear()
		{
			m_Vertices = new Vector3[0]; m_Triangles = new int[0]; m_Uv = new Vector2[0];
			m_Uv2 = new Vector2[0]; m_Colors32 = new Color32[0];
		}

		/// <summary>
		/// In Unity this is only a hint for meshes updated often. Nothing is drawn here, so it does
		/// nothing.
		/// </summary>
		public void MarkDynamic() { }

		internal void CopyTo(Mesh target)
		{
			target.m_Vertices = Copy(m_Vertices); target.m_Triangles = Copy(m_Triangles); target.m_Uv = Copy(m_Uv);
			target.m_Uv2 = Copy(m_Uv2); target.m_Colors32 = Copy(m_Colors32);
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool ownsMesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; ownsMesh = false; } }

		// The first read gives this filter its own copy of the shared mesh (a new empty one when it has none).
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
					m_Mesh = new Mesh();
				else if (!ownsMesh)
				{
					Mesh copy = new Mesh { name = m_Mesh.name + " Instance" };
					m_Mesh.CopyTo(copy);
					m_Mesh = copy;
				}
				ownsMesh = true;
				return m_Mesh;
			}
			set { m_Mesh = value; ownsMesh = true; }
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		readonly HashSet<Material> instances = new HashSet<Material>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}

		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } }

		// Reading material(s) gives this renderer its own copies of the shared materials, once.
		public Material material
		{
			get { return m_Materials.Length > 0 ? Instance(0) : null; }
			set { sharedMaterial = value; instances.Add(value); }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
					Instance(i);
				return (Material[])m_Materials.Clone();
			}
			set
			{
				m_Materials = (Material[])value.Clone();
				foreach (Material m in m_Materials)
					instances.Add(m);
			}
		}

		Material Instance(int i)
		{
			Material m = m_Materials[i];
			if (m != null && !instances.Contains(m))
			{
				m = new Material(m) { name = m.name + " (Instance)" };
				m_Materials[i] = m;
				instances.Add(m);
			}
			return m;
		}

		internal virtual Mesh BoundsMesh { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }

		public Bounds bounds
		{
			get
			{
				Mesh m = BoundsMesh;
				if (m == null)
					return new Bounds(transform.position, Vector3.zero);
				Bounds b = m.bounds;
				Vector3 h = b.size * 0.5f, min = Vector3.zero, max = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 p = transform.TransformPoint(b.center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					min = i == 0 ? p : PhysicsMath.Min(min, p);
					max = i == 0 ? p : PhysicsMath.Max(max, p);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		internal override Mesh BoundsMesh { get { return m_Mesh; } }

		// No skinning in the stand-in: the baked mesh is the shared mesh as it is.
		public void BakeMesh(Mesh mesh)
		{
			if (m_Mesh != null)
				m_Mesh.CopyTo(mesh);
		}
	}

	/// <summary>
	/// Unity's Light has settings such as color, intensity and range. This one has none.
	/// </summary>
	public sealed class Light : Behaviour { }

	public sealed class Terrain : Behaviour { }

	public sealed class Sprite : Object { }

	// Immediate-mode drawing; the renderer is the plain part of the stand-in, so nothing is drawn.
	public sealed class GL
	{
		public const int QUADS = 7;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}
}
