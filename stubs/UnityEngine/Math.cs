// Stand-in for the Unity engine: Mathf, Random and the value types Vector2, Vector3, Quaternion, Color, Rect.
using System;
using System.Globalization;

namespace UnityEngine {

public static class Mathf {
	public const float PI = 3.14159274f;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;
	public static float Abs(float f) { return Math.Abs(f); }
	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
	public static float Cos(float f) { return (float)Math.Cos(f); }
	public static float Sin(float f) { return (float)Math.Sin(f); }
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	public static int Max(int a, int b) { return a > b ? a : b; }
	public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
	public static int RoundToInt(float f) { return (int)Math.Round(f); }
}

// Unity's Random; the host or a test sets the seed with InitState.
public static class Random {
	static System.Random _random = new System.Random();
	/// <summary>
	/// A seed gives System.Random's sequence, so the numbers differ from those Unity draws for the
	/// same seed.
	/// </summary>
	public static void InitState(int seed) { _random = new System.Random(seed); }
	/// <summary>
	/// NextDouble stays below 1, so value and the float Range reach their upper bound only when
	/// rounding to float yields 1, whereas Unity's Random.value includes 1.0.
	/// </summary>
	public static float value { get { return (float)_random.NextDouble(); } }
	public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }
	public static float Range(float min, float max) { return min + (max - min) * value; }
}

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	public static Vector2 up { get { return new Vector2(0f, 1f); } }
	public static Vector2 down { get { return new Vector2(0f, -1f); } }
	public float sqrMagnitude { get { return x * x + y * y; } }
	public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
	public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector2(x / m, y / m) : zero; } }
	public void Normalize() { this = normalized; }
	public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
	public static float Angle(Vector2 from, Vector2 to) {
		double d = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
		return d < 1e-15 ? 0f : (float)(Math.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / d, -1.0, 1.0)) * Mathf.Rad2Deg);
	}
	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
	public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
	public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
	public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
	public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
	public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
	public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? new Vector3(x / m, y / m, z / m) : zero; } }
	public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
	public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
	public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
	public static float Angle(Vector3 from, Vector3 to) {
		double d = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
		return d < 1e-15 ? 0f : (float)(Math.Acos(Math.Clamp(Dot(from, to) / d, -1.0, 1.0)) * Mathf.Rad2Deg);
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
}

public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		Vector3 n = axis.normalized;
		if (n.sqrMagnitude == 0f) return identity;
		double half = angle * Mathf.Deg2Rad * 0.5;
		float s = (float)Math.Sin(half);
		return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
	}
	public static Quaternion Inverse(Quaternion q) {
		float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
		return n == 0f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
	}
	// Normalised linear interpolation along the shorter arc.
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp01(t);
		float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
		var r = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
		float m = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
		return m < 1e-9f ? identity : new Quaternion(r.x / m, r.y / m, r.z / m, r.w / m);
	}
	public static Quaternion operator *(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
		float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
		float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
		return new Vector3(
			(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
			(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
			(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
	}
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
}

public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b) : this(r, g, b, 1f) {}
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
	public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
	public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
	public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
	public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
	public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
	public static Color Lerp(Color a, Color b, float t) {
		t = Mathf.Clamp01(t);
		return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
	}
	// Approximate, as Unity's.
	public static bool operator ==(Color x, Color y) {
		float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
		return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
	}
	public static bool operator !=(Color x, Color y) { return !(x == y); }
	public override bool Equals(object o) { return o is Color c && r == c.r && g == c.g && b == c.b && a == c.a; }
	public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
	public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	public bool Contains(Vector3 p) { return Contains((Vector2)p); }
}

}
