// Stand-in for Unity's math types (UnityEngine: Vector2, Vector3, Quaternion, Mathf, Random, Color),
// computed as Unity defines them. Random is seeded so that a run repeats.
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude => (float)System.Math.Sqrt(x * x + y * y);
		public Vector2 normalized => magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : default;

		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 up => new Vector3(0, 1, 0);

		public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public void Normalize() => this = normalized;

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity => new Quaternion { w = 1 };

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			var n = axis.normalized;
			double half = angle * System.Math.PI / 360;
			float s = (float)System.Math.Sin(half);
			return new Quaternion { x = n.x * s, y = n.y * s, z = n.z * s, w = (float)System.Math.Cos(half) };
		}

		// v' = v + 2w(u x v) + 2u x (u x v), u being the vector part
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var u = new Vector3(q.x, q.y, q.z);
			var t = 2 * Cross(u, v);
			return v + q.w * t + Cross(u, t);
		}

		static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}

	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public static float Abs(float f) => System.Math.Abs(f);
		public static int FloorToInt(float f) => (int)System.Math.Floor(f);
		public static int Min(int a, int b) => System.Math.Min(a, b);
		public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
		public static float Repeat(float t, float length) => System.Math.Clamp(t - (float)System.Math.Floor(t / length) * length, 0, length);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random(1);

		public static float value => (float)random.NextDouble();
		/// <summary>
		/// maxInclusive is never returned here, since NextDouble stays below 1; Unity's float Range
		/// can return it.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red => new Color(1, 0, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color white => new Color(1, 1, 1);

		// sRGB to linear, per colour channel
		public Color linear => new Color(Linear(r), Linear(g), Linear(b), a);
		static float Linear(float c) => c <= 0.04045f ? c / 12.92f : (float)System.Math.Pow((c + 0.055) / 1.055, 2.4);

		public static Color Lerp(Color a, Color b, float t)
		{
			t = System.Math.Clamp(t, 0, 1);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
		{
			float max = System.Math.Max(rgb.r, System.Math.Max(rgb.g, rgb.b));
			float d = max - System.Math.Min(rgb.r, System.Math.Min(rgb.g, rgb.b));
			V = max;
			S = max == 0 ? 0 : d / max;
			if (d == 0) H = 0;
			else if (max == rgb.r) H = ((rgb.g - rgb.b) / d + 6) % 6 / 6;
			else if (max == rgb.g) H = ((rgb.b - rgb.r) / d + 2) / 6;
			else H = ((rgb.r - rgb.g) / d + 4) / 6;
		}

		public static Color HSVToRGB(float H, float S, float V)
		{
			float h = (H % 1 + 1) % 1 * 6, f = h - (int)h;
			float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
			var (r, g, b) = (int)h switch { 0 => (V, t, p), 1 => (q, V, p), 2 => (p, V, t), 3 => (p, q, V), 4 => (t, p, V), _ => (V, p, q) };
			return new Color(r, g, b);
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}
}
