// Plain stand-in of the Unity engine: value types and math, written from how src/ calls them.
using System.Globalization;

namespace UnityEngine {

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        // LoadMessage assigns `new Vector3(300 * i, 0)` to a Vector2 anchoredPosition.
        public static implicit operator Vector2(Vector3 v) {
            return new Vector2(v.x, v.y);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f) {
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

        public float magnitude {
            get { return (float)System.Math.Sqrt((double)x * x + (double)y * y + (double)z * z); }
        }

        // A vector too short to have a direction normalizes to zero.
        public Vector3 normalized {
            get {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Distance(Vector3 a, Vector3 b) {
            return (a - b).magnitude;
        }

        // Steps from current toward target by at most maxDistanceDelta, never overshooting.
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            Vector3 delta = target - current;
            float dist = delta.magnitude;
            if (dist <= maxDistanceDelta || dist == 0f) {
                return target;
            }
            return current + delta / dist * maxDistanceDelta;
        }

        // t is clamped to 0..1.
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d) {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // Equal when closer than 1e-5, so float noise does not make positions differ.
        public static bool operator ==(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return (double)d.x * d.x + (double)d.y * d.y + (double)d.z * d.z < 1e-10;
        }

        public static bool operator !=(Vector3 a, Vector3 b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            if (!(other is Vector3)) {
                return false;
            }
            Vector3 v = (Vector3)other;
            return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        }

        public override int GetHashCode() {
            return System.HashCode.Combine(x, y, z);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Degrees; applied Z first, then X, then Y (rotation = Ry * Rx * Rz).
        public static Quaternion Euler(float x, float y, float z) {
            return Axis(0, y) * Axis(1, x) * Axis(2, z);
        }

        public static Quaternion Euler(Vector3 euler) {
            return Euler(euler.x, euler.y, euler.z);
        }

        // axis 0 = Y, 1 = X, 2 = Z; angle in degrees.
        private static Quaternion Axis(int axis, float degrees) {
            double half = degrees * System.Math.PI / 360.0;
            float s = (float)System.Math.Sin(half);
            float c = (float)System.Math.Cos(half);
            if (axis == 0) {
                return new Quaternion(0f, s, 0f, c);
            }
            if (axis == 1) {
                return new Quaternion(s, 0f, 0f, c);
            }
            return new Quaternion(0f, 0f, s, c);
        }

        // Degrees, each in 0..360, such that Euler(eulerAngles) gives this rotation back.
        public Vector3 eulerAngles {
            get {
                double m02 = 2.0 * (x * z + y * w);
                double m10 = 2.0 * (x * y + z * w);
                double m11 = 1.0 - 2.0 * (x * x + z * z);
                double m12 = 2.0 * (y * z - x * w);
                double m22 = 1.0 - 2.0 * (x * x + y * y);
                double ex = System.Math.Asin(System.Math.Clamp(-m12, -1.0, 1.0));
                double ey, ez;
                if (System.Math.Abs(m12) < 0.999999) {
                    ey = System.Math.Atan2(m02, m22);
                    ez = System.Math.Atan2(m10, m11);
                } else {
                    // Looking straight up or down: Y and Z turn about the same axis, so Z is 0.
                    double m00 = 1.0 - 2.0 * (y * y + z * z);
                    double m20 = 2.0 * (x * z - y * w);
                    ey = System.Math.Atan2(-m20, m00);
                    ez = 0.0;
                }
                return new Vector3(Degrees360(ex), Degrees360(ey), Degrees360(ez));
            }
        }

        private static float Degrees360(double radians) {
            float d = (float)(radians * 180.0 / System.Math.PI % 360.0);
            if (d < 0f) {
                d += 360f;
            }
            // Also turns -0 into 0.
            return d >= 360f || d == 0f ? 0f : d;
        }

        // Used by Transform's LookAt, Rotate, RotateAround and world/local conversions.
        public static Quaternion Inverse(Quaternion q) {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        public static Quaternion AngleAxis(float degrees, Vector3 axis) {
            Vector3 n = axis.normalized;
            double half = degrees * System.Math.PI / 360.0;
            float s = (float)System.Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)System.Math.Cos(half));
        }

        // Turns forward (0, 0, 1) toward the direction, keeping up on the Y side.
        public static Quaternion LookRotation(Vector3 forward) {
            double yaw = System.Math.Atan2(forward.x, forward.z) * 180.0 / System.Math.PI;
            double flat = System.Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
            double pitch = -System.Math.Atan2(forward.y, flat) * 180.0 / System.Math.PI;
            return Euler((float)pitch, (float)yaw, 0f);
        }

        // Applies b first, then a.
        public static Quaternion operator *(Quaternion a, Quaternion b) {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Rotates v by q.
        public static Vector3 operator *(Quaternion q, Vector3 v) {
            // t = 2 (q.xyz x v); v' = v + w t + q.xyz x t
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;

        // t is clamped to 0..1.
        public static float Lerp(float a, float b, float t) {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>
        /// This is internal here, so only code in the engine stub can call it; Unity's
        /// Mathf.Clamp01 is public.
        /// </summary>
        internal static float Clamp01(float t) {
            return t < 0f ? 0f : (t > 1f ? 1f : t);
        }
    }

    public static class Random {
        private static readonly System.Random shared = new System.Random();

        // Whole numbers from min up to but not including max; min when max <= min.
        public static int Range(int min, int max) {
            return max <= min ? min : shared.Next(min, max);
        }

        // Both ends included.
        public static float Range(float min, float max) {
            double t = shared.Next() / (double)(int.MaxValue - 1);
            return (float)(min + (max - (double)min) * t);
        }

        // The old name; same as Range.
        public static int RandomRange(int min, int max) {
            return Range(min, max);
        }

        public static float RandomRange(float min, float max) {
            return Range(min, max);
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f) {
        }

        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    // A bit per layer; passed where an int layer mask is taken.
    public struct LayerMask {
        public int value;

        public static implicit operator int(LayerMask mask) {
            return mask.value;
        }

        public static implicit operator LayerMask(int value) {
            LayerMask mask;
            mask.value = value;
            return mask;
        }
    }
}
