// Stand-in for Unity's UnityEngine.Rect, Bounds, Ray and Plane (Unity engine geometry).
using System;

namespace UnityEngine
{
	public struct Rect
	{
		float mx, my, mw, mh;
		public Rect(float x, float y, float width, float height) { mx = x; my = y; mw = width; mh = height; }

		/// <summary>
		/// Position and size are read-only here and change only through xMin, yMin, xMax and yMax,
		/// while Unity's Rect also lets x, y, width and height be set.
		/// </summary>
		public float x { get { return mx; } }
		public float y { get { return my; } }
		public float width { get { return mw; } }
		public float height { get { return mh; } }
		public float xMin { get { return mx; } set { float xm = xMax; mx = value; mw = xm - mx; } }
		public float yMin { get { return my; } set { float ym = yMax; my = value; mh = ym - my; } }
		public float xMax { get { return mx + mw; } set { mw = value - mx; } }
		public float yMax { get { return my + mh; } set { mh = value - my; } }
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mx, my, mw, mh); }
	}

	public struct Bounds
	{
		Vector3 c, e;
		public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

		public Vector3 center { get { return c; } }
		public Vector3 size { get { return e * 2f; } }
		public Vector3 min { get { return c - e; } }
		public Vector3 max { get { return c + e; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max) { e = (max - min) * 0.5f; c = min + e; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }

		public override string ToString() { return "Center: " + c + ", Extents: " + e; }
	}

	public struct Ray
	{
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } }
		public Vector3 direction { get { return d; } }
		public override string ToString() { return "Origin: " + o + ", Dir: " + d; }
	}

	public struct Plane
	{
		Vector3 n;
		float d;
		public Plane(Vector3 inNormal, Vector3 inPoint) { n = inNormal.normalized; d = -Vector3.Dot(n, inPoint); }
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(n, p) + d; }
	}
}
