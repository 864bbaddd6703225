// Stand-in for UnityEngine.Camera: perspective and orthographic projection from the camera's
// transform, pixel rect from Screen (or the target texture), Camera.main / allCameras. Render() only
// clears the target texture when clearFlags ask for it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture;
		Shader replacementShader;
		string replacementTag;

		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c != null && c.enabled && c.gameObject.activeInHierarchy)
						list.Add(c);
				return list.ToArray();
			}
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public int pixelWidth { get { return (int)(TargetWidth * rect.width); } }
		public int pixelHeight { get { return (int)(TargetHeight * rect.height); } }
		/// <summary>
		/// This aspect is private and always computed from the pixel size; a 0-pixel-high view
		/// gives 1. Unity's Camera.aspect is public and can be set.
		/// </summary>
		float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		// Half extents of the view at distance 1 (perspective) or of the whole view (orthographic).
		Vector2 HalfExtents
		{
			get
			{
				float h = orthographic ? orthographicSize : (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				return new Vector2(h * aspect, h);
			}
		}

		Vector3 ViewportFromScreen(Vector3 p)
		{
			return new Vector3((p.x - rect.x * TargetWidth) / Mathf.Max(1, pixelWidth), (p.y - rect.y * TargetHeight) / Mathf.Max(1, pixelHeight), p.z);
		}

		Vector3 ScreenFromViewport(Vector3 v)
		{
			return new Vector3(rect.x * TargetWidth + v.x * pixelWidth, rect.y * TargetHeight + v.y * pixelHeight, v.z);
		}

		// A viewport point (x, y in 0..1, z = distance along the view axis) in camera space.
		Vector3 CameraSpace(Vector3 v)
		{
			Vector2 e = HalfExtents;
			float scale = orthographic ? 1f : v.z;
			return new Vector3((2f * v.x - 1f) * e.x * scale, (2f * v.y - 1f) * e.y * scale, v.z);
		}

		Vector3 ToWorld(Vector3 local) { return transform.position + PhysicsMath.Rotate(transform.rotation, local); }

		public Vector3 ViewportToWorldPoint(Vector3 position) { return ToWorld(CameraSpace(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ViewportFromScreen(position)); }
		public Vector3 WorldToScreenPoint(Vector3 position) { return ScreenFromViewport(WorldToViewportPoint(position)); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = PhysicsMath.InverseRotate(transform.rotation, position - transform.position);
			Vector2 e = HalfExtents;
			float scale = orthographic || Mathf.Abs(l.z) < 1e-12f ? 1f : l.z;
			return new Vector3((l.x / (e.x * scale) + 1f) * 0.5f, (l.y / (e.y * scale) + 1f) * 0.5f, l.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ViewportFromScreen(position);
			Vector3 onNear = CameraSpace(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? Vector3.forward : onNear;
			return new Ray(ToWorld(onNear), PhysicsMath.Rotate(transform.rotation, dir).normalized);
		}

		/// <summary>
		/// Skybox clears to backgroundColor like SolidColor, since no skybox is drawn. Depth and
		/// Nothing leave the texture as it was.
		/// </summary>
		public void Render()
		{
			if (targetTexture != null && (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox))
				targetTexture.Fill(backgroundColor);
		}

		/// <summary>
		/// The shader and tag are only kept for CopyFrom to pass on. Unlike Unity, they change
		/// nothing, because no pass renders with them.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			replacementShader = shader;
			this.replacementTag = replacementTag;
		}

		// Copies the other camera's settings, transform and layer, as Unity does.
		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView; nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane;
			orthographic = other.orthographic; orthographicSize = other.orthographicSize; rect = other.rect;
			depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor; targetTexture = other.targetTexture;
			replacementShader = other.replacementShader; replacementTag = other.replacementTag;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}
	}
}
