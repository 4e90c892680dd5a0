// Stands in for UnityEngine's math value types: Vector2, Vector3, Vector4, Quaternion, Mathf, Bounds.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 down { get { return new Vector2(0f, -1f); } }
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }

		public void Normalize () {
			float m = magnitude;
			if (m > 1e-5f) { x /= m; y /= m; } else { x = 0f; y = 0f; }
		}

		public static float Distance (Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static float Dot (Vector2 lhs, Vector2 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y; }

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator == (Vector2 lhs, Vector2 rhs) { return (lhs - rhs).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals (object o) { return o is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode () { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString () { return "(" + F(x) + ", " + F(y) + ")"; }

		// One decimal, without .NET's "-0.0" for values that round to zero.
		internal static string F (float v) {
			return (Math.Round(v, 1, MidpointRounding.AwayFromZero) + 0.0).ToString("F1", CultureInfo.InvariantCulture);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y) { this.x = x; this.y = y; z = 0f; }
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		internal float sqrMagnitude { get { return x * x + y * y + z * z; } }
		internal Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		internal static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		// Component-wise division; a zero divisor gives 0 (a collapsed axis keeps no information).
		internal static Vector3 Unscale (Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
		internal static Vector3 Min (Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		internal static Vector3 Max (Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 1e-10f; }
		public static bool operator != (Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals (object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode () { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString () { return "(" + Vector2.F(x) + ", " + Vector2.F(y) + ", " + Vector2.F(z) + ")"; }
	}

	public struct Vector4 {
		internal float x, y, z, w;

		internal Vector4 (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion {
		internal float x, y, z, w;

		internal Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			Vector3 n = axis.normalized;
			if (n.sqrMagnitude == 0f) return identity;
			double h = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		// Unity's order: z around Z first, then x around X, then y around Y.
		public static Quaternion Euler (float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public Vector3 eulerAngles {
			get {
				float m12 = 2f * (y * z - w * x);
				float ex, ey, ez;
				if (Math.Abs(m12) > 0.99999f) {
					ex = m12 < 0f ? 90f : -90f;
					ey = Deg(Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z)));
					ez = 0f;
				} else {
					ex = Deg(Math.Asin(-m12));
					ey = Deg(Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y)));
					ez = Deg(Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z)));
				}
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
		}

		static float Deg (double rad) { return (float)(rad * 180.0 / Math.PI); }
		static float Wrap (float a) { a %= 360f; return a < 0f ? a + 360f : a; }

		internal static Quaternion Inverse (Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		internal Quaternion Normalized () {
			float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
			return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
		}

		internal static Quaternion FromToRotation (Vector3 from, Vector3 to) {
			Vector3 a = from.normalized, b = to.normalized;
			float d = Vector3.Dot(a, b);
			if (d > 0.999999f) return identity;
			if (d < -0.999999f) {
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return new Quaternion(c.x, c.y, c.z, 1f + d).Normalized();
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public static bool operator == (Quaternion lhs, Quaternion rhs) {
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z + lhs.w * rhs.w > 0.999999f;
		}
		public static bool operator != (Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public override bool Equals (object o) { return o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
		public override int GetHashCode () { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
	}

	public struct Mathf {
		public const float PI = (float)Math.PI;

		public static float Abs (float f) { return Math.Abs(f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling(f); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Cos (float f) { return (float)Math.Cos(f); }
		public static float Sin (float f) { return (float)Math.Sin(f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
		public static float Floor (float f) { return (float)Math.Floor(f); }
		public static int FloorToInt (float f) { return (int)Math.Floor(f); }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }

		// Gradient noise on an integer lattice with a fixed shuffled table; smooth, 0..1, 0.5 at lattice points.
		static readonly int[] perm = MakePerm();

		static int[] MakePerm () {
			int[] b = new int[256];
			for (int i = 0; i < 256; i++) b[i] = i;
			uint s = 20170601u;
			for (int i = 255; i > 0; i--) {
				s = s * 1664525u + 1013904223u;
				int j = (int)((s >> 8) % (uint)(i + 1));
				int t = b[i]; b[i] = b[j]; b[j] = t;
			}
			int[] p = new int[512];
			for (int i = 0; i < 512; i++) p[i] = b[i & 255];
			return p;
		}

		static float Fade (float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		static float Grad (int h, float x, float y) {
			const float d = 0.70710678f;
			switch (h & 7) {
				case 0: return x;
				case 1: return -x;
				case 2: return y;
				case 3: return -y;
				case 4: return (x + y) * d;
				case 5: return (x - y) * d;
				case 6: return (-x + y) * d;
				default: return (-x - y) * d;
			}
		}

		public static float PerlinNoise (float x, float y) {
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float xf = x - xi, yf = y - yi;
			xi &= 255; yi &= 255;
			float u = Fade(xf), v = Fade(yf);
			int a = perm[xi] + yi, b = perm[xi + 1] + yi;
			float n0 = Grad(perm[a], xf, yf) + u * (Grad(perm[b], xf - 1f, yf) - Grad(perm[a], xf, yf));
			float n1 = Grad(perm[a + 1], xf, yf - 1f) + u * (Grad(perm[b + 1], xf - 1f, yf - 1f) - Grad(perm[a + 1], xf, yf - 1f));
			float n = n0 + v * (n1 - n0);
			// Clamped into 0..1 in this stub, unlike Unity's PerlinNoise, which can return values
			// slightly below 0 or above 1.
			return Clamp(0.5f + n * 0.70710678f, 0f, 1f);
		}
	}

	public struct Bounds {
		internal Vector3 center { get; set; }
		public Vector3 size { get; set; }

		public Bounds (Vector3 center, Vector3 size) { this.center = center; this.size = size; }

		internal Vector3 min { get { return center - size * 0.5f; } }
		internal Vector3 max { get { return center + size * 0.5f; } }

		public void Encapsulate (Bounds bounds) {
			Vector3 lo = Vector3.Min(min, bounds.min), hi = Vector3.Max(max, bounds.max);
			center = (lo + hi) * 0.5f;
			size = hi - lo;
		}
	}
}
