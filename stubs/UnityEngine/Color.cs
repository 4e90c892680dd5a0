// Stand-in for UnityEngine.Color (RGBA colour with HSV conversion).
namespace UnityEngine {
	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public static Color operator * (Color x, Color y) {
			return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
		}

		/// <summary>
		/// Components are compared exactly in this stub, while Unity's Color == allows a small
		/// tolerance, as its Vector4 == does.
		/// </summary>
		public static bool operator == (Color x, Color y) {
			return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
		}

		public static bool operator != (Color x, Color y) {
			return !(x == y);
		}

		public override bool Equals (object other) {
			return other is Color c && this == c;
		}

		public override int GetHashCode () {
			return System.HashCode.Combine(r, g, b, a);
		}

		public override string ToString () {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}

		public static implicit operator Vector4 (Color c) {
			return new Vector4(c.r, c.g, c.b, c.a);
		}

		public static Color HSVToRGB (float H, float S, float V) {
			if (S <= 0f) return new Color(V, V, V, 1f);
			float h = (H - (float)System.Math.Floor(H)) * 6f;
			int sector = (int)h;
			float f = h - sector;
			float p = V * (1f - S), q = V * (1f - S * f), t = V * (1f - S * (1f - f));
			switch (sector) {
				case 0: return new Color(V, t, p, 1f);
				case 1: return new Color(q, V, p, 1f);
				case 2: return new Color(p, V, t, 1f);
				case 3: return new Color(p, q, V, 1f);
				case 4: return new Color(t, p, V, 1f);
				default: return new Color(V, p, q, 1f);
			}
		}

		public static void RGBToHSV (Color rgbColor, out float H, out float S, out float V) {
			float max = System.Math.Max(rgbColor.r, System.Math.Max(rgbColor.g, rgbColor.b));
			float min = System.Math.Min(rgbColor.r, System.Math.Min(rgbColor.g, rgbColor.b));
			float d = max - min;
			V = max;
			S = max > 0f ? d / max : 0f;
			if (d <= 0f) { H = 0f; return; }
			float h;
			if (max == rgbColor.r) h = (rgbColor.g - rgbColor.b) / d;
			else if (max == rgbColor.g) h = 2f + (rgbColor.b - rgbColor.r) / d;
			else h = 4f + (rgbColor.r - rgbColor.g) / d;
			h /= 6f;
			if (h < 0f) h += 1f;
			H = h;
		}
	}
}
