// Stand-in for UnityEngine's textures and picture files (Texture, Texture2D, RenderTexture and its
// enums, Graphics, WWW). Textures keep Color32 pixels, row 0 at the bottom as in Unity; PNG files are
// written with StbImageWriteSharp and read with StbImageSharp.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Texture : Object
	{
		[SerializeField] internal int m_Width;
		[SerializeField] internal int m_Height;
		[SerializeField] internal Color32[] m_Pixels;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }

		internal Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
					m_Pixels = new Color32[m_Width * m_Height];
				return m_Pixels;
			}
		}

		internal void Fill(Color32 c)
		{
			Color32[] p = Pixels;
			for (int i = 0; i < p.Length; i++)
				p[i] = c;
		}

		// Nearest-neighbour copy of the whole of src onto the whole of this texture.
		internal void CopyScaled(Texture src)
		{
			if (src.m_Width <= 0 || src.m_Height <= 0)
				return;
			Color32[] s = src.Pixels, d = Pixels;
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
					d[y * m_Width + x] = s[(y * src.m_Height / m_Height) * src.m_Width + x * src.m_Width / m_Width];
		}
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		// Copies a rectangle of RenderTexture.active (nothing when the screen is active: there is no screen image).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture rt = RenderTexture.active;
			if (rt == null)
				return;
			Color32[] s = rt.Pixels, d = Pixels;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
					if (sx >= 0 && sy >= 0 && sx < rt.width && sy < rt.height && dx >= 0 && dy >= 0 && dx < m_Width && dy < m_Height)
						d[dy * m_Width + dx] = s[sy * rt.width + sx];
				}
		}

		public void Apply() { }

		// Host-side (the game does not call these): a test's way to give or read the pixels.
		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public void SetPixels32(Color32[] colors) { System.Array.Copy(colors, Pixels, Pixels.Length); }

		public byte[] EncodeToPNG()
		{
			byte[] data = new byte[m_Width * m_Height * 4];
			Color32[] p = Pixels;
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = p[(m_Height - 1 - y) * m_Width + x];
					int i = (y * m_Width + x) * 4;
					data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
				}
			using (var stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(data, m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}

		internal static Texture2D FromPNG(byte[] bytes)
		{
			var image = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			var tex = new Texture2D(image.Width, image.Height);
			Color32[] p = tex.Pixels;
			for (int y = 0; y < image.Height; y++)
				for (int x = 0; x < image.Width; x++)
				{
					int i = (y * image.Width + x) * 4;
					p[(image.Height - 1 - y) * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			return tex;
		}
	}

	public enum RenderTextureFormat { ARGB32 = 0 }
	public enum RenderTextureReadWrite { Default = 0 }

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();
		public static RenderTexture active;

		[SerializeField] int m_Depth;
		[SerializeField] RenderTextureFormat m_Format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_Width = width;
			m_Height = height;
			m_Depth = depth;
			m_Format = format;
		}

		public bool Create()
		{
			return Pixels != null;
		}

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			for (int i = 0; i < pool.Count; i++)
			{
				RenderTexture rt = pool[i];
				if (rt != null && rt.width == width && rt.height == height && rt.m_Depth == depthBuffer && rt.m_Format == format)
				{
					pool.RemoveAt(i);
					return rt;
				}
			}
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !pool.Contains(temp))
				pool.Add(temp);
		}

		internal static void Reset()
		{
			pool.Clear();
			active = null;
		}
	}

	public static class Graphics
	{
		// Copies source's pixels into dest, scaled to its size (to the screen, with dest null: nothing to keep).
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source != null && dest != null)
				dest.CopyScaled(source);
		}

		// The renderer is the plain part of the stand-in: meshes are not drawn.
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
	}

	// Loads local files only ("file://..."), at once; PNG data is decoded into texture.
	public class WWW : YieldInstruction, System.IDisposable
	{
		Texture2D tex;

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : null;
			if (path == null)
				error = "unsupported URL (the stand-in reads file:// only)";
			else if (!File.Exists(path))
				error = "file not found: " + path;
			else
				bytes = File.ReadAllBytes(path);
		}

		public string error { get; private set; }
		byte[] bytes;
		internal override bool keepWaiting { get { return false; } }

		// Like Unity, data that is not an image gives a small placeholder texture (here 8x8, plain).
		public Texture2D texture
		{
			get
			{
				if (tex == null)
				{
					try { tex = bytes != null ? Texture2D.FromPNG(bytes) : null; }
					catch (System.Exception) { tex = null; }
					if (tex == null)
						tex = new Texture2D(8, 8);
				}
				return tex;
			}
		}

		public void Dispose() { }
	}
}
