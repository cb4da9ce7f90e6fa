// Stand-in for the Unity engine: vectors, rotations, colours, rects and the math helpers the game calls.
using System;

namespace UnityEngine {

public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public float sqrMagnitude => x * x + y * y;
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => a * d;
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override bool Equals(object o) => o is Vector2 v && this == v;
    public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2;
    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && this == v;
    public override int GetHashCode() => x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Vector4 {
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    /// <summary>Rotation by z, then x, then y degrees, as the engine composes Euler angles.</summary>
    public static Quaternion Euler(float ex, float ey, float ez) {
        Quaternion Axis(float deg, int axis) {
            float h = deg * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h), c = (float)Math.Cos(h);
            return axis == 0 ? new Quaternion(s, 0, 0, c) : axis == 1 ? new Quaternion(0, s, 0, c) : new Quaternion(0, 0, s, c);
        }
        return Axis(ey, 1) * Axis(ex, 0) * Axis(ez, 2);
    }
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles {
        get {
            float m12 = 2 * (y * z - x * w), m02 = 2 * (x * z + y * w), m22 = 1 - 2 * (x * x + y * y);
            float m10 = 2 * (x * y + z * w), m11 = 1 - 2 * (x * x + z * z), m20 = 2 * (x * z - y * w), m00 = 1 - 2 * (y * y + z * z);
            float ex = (float)Math.Asin(Mathf.Clamp(-m12, -1, 1)), ey, ez;
            if (Math.Abs(m12) < 0.9999f) { ey = (float)Math.Atan2(m02, m22); ez = (float)Math.Atan2(m10, m11); }
            else { ey = (float)Math.Atan2(-m20, m00); ez = 0; }
            return new Vector3(Norm(ex * Mathf.Rad2Deg), Norm(ey * Mathf.Rad2Deg), Norm(ez * Mathf.Rad2Deg));
        }
        set { this = Euler(value); }
    }
    static float Norm(float a) { a %= 360; if (a < 0) a += 360; return a > 359.9995f ? 0 : a; }

    /// <summary>The rotation whose z axis looks along forward and whose y axis points as near to up as it can.</summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
        Vector3 f = forward.normalized, r = Vector3.Cross(up, f).normalized, u = Vector3.Cross(f, r);
        float m00 = r.x, m11 = u.y, m22 = f.z, tr = m00 + m11 + m22;
        if (tr > 0) { float s = (float)Math.Sqrt(tr + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
        if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
        if (m11 > m22) { float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
        float t = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2; return new Quaternion((f.x + r.z) / t, (f.y + u.z) / t, t / 4, (r.y - u.x) / t);
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v) {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new Vector3(r.x, r.y, r.z);
    }
    /// <summary>
    /// Unity's Quaternion.ToString prints the four components x, y, z and w, but this one prints
    /// the Euler angles.
    /// </summary>
    public override string ToString() => eulerAngles.ToString();
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color clear => new Color(0, 0, 0, 0);
    public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
    /// <summary>
    /// Each channel is compared exactly. Unity counts two colours as equal when they differ by less
    /// than a small epsilon, so a colour reached by arithmetic or Lerp may compare unequal here but
    /// equal in Unity.
    /// </summary>
    public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
    public static bool operator !=(Color x, Color y) => !(x == y);
    public override bool Equals(object o) => o is Color c && this == c;
    public override int GetHashCode() => r.GetHashCode() ^ a.GetHashCode();
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;
    public Vector2 center => new Vector2(x + width / 2, y + height / 2);
    /// <summary>
    /// Points on the xMax and yMax edges count as inside here. Unity's Rect.Contains leaves them
    /// out, so a point at x + width is inside here but outside there.
    /// </summary>
    public bool Contains(Vector2 p) => p.x >= x && p.x <= xMax && p.y >= y && p.y <= yMax;
}

public struct Bounds {
    public Vector3 center, size;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    public Vector3 extents => size / 2;
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
}

public struct Keyframe {
    public float time, value;
    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

/// <summary>A curve of keys joined by straight lines (the engine's curves are smoothed; nothing here needs that).</summary>
[Serializable]
public class AnimationCurve {
    public Keyframe[] keys;
    public AnimationCurve() : this(new Keyframe[0]) { }
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    public float Evaluate(float t) {
        if (keys == null || keys.Length == 0) return 0;
        if (t <= keys[0].time) return keys[0].value;
        for (int i = 1; i < keys.Length; i++)
            if (t <= keys[i].time) {
                var a = keys[i - 1]; var b = keys[i];
                return Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time));
            }
        return keys[keys.Length - 1].value;
    }
}

public static class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int i) => Math.Abs(i);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), 1.1754944E-38f * 8);
}

/// <summary>Seeded anew at each play session, so a run repeats.</summary>
public static class Random {
    /// <summary>
    /// The seed is always 0, where Unity seeds its generator differently on each start.
    /// </summary>
    internal static System.Random rng = new System.Random(0);
    /// <summary>
    /// NextDouble never returns 1, while Unity's Random.value can return both 0 and 1.
    /// </summary>
    public static float value => (float)rng.NextDouble();
    /// <summary>
    /// The result stays below max, while Unity's float Range can also return max itself.
    /// </summary>
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
}

} // namespace UnityEngine
