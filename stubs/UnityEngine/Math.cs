// Stand-in for UnityEngine's value types (vectors, colours, rects, bounds, Mathf, Random).
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 one { get { return new Vector2 (1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y); } }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static bool operator == (Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector2 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public override bool Equals (object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }
		public override string ToString () { return string.Format (System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y) : this (x, y, 0)
		{
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }
		public override string ToString () { return string.Format (System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1)
		{
		}

		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color clear { get { return new Color (0, 0, 0, 0); } }
		public static Color magenta { get { return new Color (1, 0, 1, 1); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static implicit operator Color (Color32 c) { return new Color (c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public override string ToString () { return string.Format (System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }

		public Bounds (Vector3 center, Vector3 size) : this ()
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate (Bounds b)
		{
			Vector3 lo = new Vector3 (Math.Min (min.x, b.min.x), Math.Min (min.y, b.min.y), Math.Min (min.z, b.min.z));
			Vector3 hi = new Vector3 (Math.Max (max.x, b.max.x), Math.Max (max.y, b.max.y), Math.Max (max.z, b.max.z));
			center = (lo + hi) * 0.5f;
			size = hi - lo;
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe (float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve
	{
		private System.Collections.Generic.List<Keyframe> keys = new System.Collections.Generic.List<Keyframe> ();

		public int AddKey (Keyframe key)
		{
			keys.Add (key);
			return keys.Count - 1;
		}
	}

	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static int Min (int a, int b) { return Math.Min (a, b); }
		public static int Max (int a, int b) { return Math.Max (a, b); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static float Clamp01 (float f) { return f < 0 ? 0 : (f > 1 ? 1 : f); }
		public static float Clamp (float f, float lo, float hi) { return f < lo ? lo : (f > hi ? hi : f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static bool Approximately (float a, float b) { return Math.Abs (b - a) < Math.Max (1E-06f * Math.Max (Math.Abs (a), Math.Abs (b)), 1.1E-44f); }
	}

	public static class Random
	{
		private static System.Random random = new System.Random ();

		public static int Range (int min, int max) { return max <= min ? min : random.Next (min, max); }
		public static float Range (float min, float max) { return min + (float)random.NextDouble () * (max - min); }
	}
}
