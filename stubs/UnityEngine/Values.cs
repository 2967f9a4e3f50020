// Stand-in for the Unity engine's value types and maths (plain stand-in: the members the game calls).
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2 (float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2 (0, 0); }
        }

        public static implicit operator Vector3 (Vector2 v)
        {
            return new Vector3 (v.x, v.y, 0);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3 (float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
        public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
        public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
        public static Vector3 down { get { return new Vector3 (0, -1, 0); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt (x * x + y * y + z * z); }
        }

        public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
        public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator * (float d, Vector3 a) { return a * d; }
        public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
        public static bool operator == (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

        public static Vector3 Scale (Vector3 a, Vector3 b)
        {
            return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public override bool Equals (object other)
        {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode ()
        {
            return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode ();
        }

        public override string ToString ()
        {
            return string.Format (System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>Kept as Euler angles in degrees: the game only turns things around z.</summary>
    public struct Quaternion
    {
        Vector3 angles;

        public static Quaternion identity
        {
            get { return new Quaternion (); }
        }

        public Vector3 eulerAngles
        {
            get { return angles; }
            set { angles = new Vector3 (Wrap (value.x), Wrap (value.y), Wrap (value.z)); }
        }

        public static Quaternion Euler (float x, float y, float z)
        {
            return Euler (new Vector3 (x, y, z));
        }

        public static Quaternion Euler (Vector3 euler)
        {
            Quaternion q = new Quaternion ();
            q.eulerAngles = euler;
            return q;
        }

        static float Wrap (float degrees)
        {
            degrees %= 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color (1, 1, 1); } }
        public static Color red { get { return new Color (1, 0, 0); } }
        public static Color green { get { return new Color (0, 1, 0); } }
        public static Color yellow { get { return new Color (1, 0.92f, 0.016f); } }

        /// <summary>
        /// Compares every channel exactly, while Unity's Color == allows a tiny tolerance, so
        /// colours reached by arithmetic can be unequal here yet equal in Unity.
        /// </summary>
        public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator != (Color x, Color y) { return !(x == y); }

        public override bool Equals (object other)
        {
            return other is Color && this == (Color)other;
        }

        public override int GetHashCode ()
        {
            return r.GetHashCode () ^ g.GetHashCode () ^ b.GetHashCode ();
        }

        public override string ToString ()
        {
            return string.Format (System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;

        public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01 (float value) { return Clamp (value, 0f, 1f); }
        public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
        public static float Cos (float f) { return (float)Math.Cos (f); }
        /// <summary>
        /// Subtracting 1e-4 first differs from Unity: 2.00005 becomes 1.99995 and gives 2 here,
        /// where Unity's CeilToInt gives 3.
        /// </summary>
        public static int CeilToInt (float f) { return (int)Math.Ceiling (f - 1e-4f); }
        public static int RoundToInt (float f) { return (int)Math.Round (f); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random ();

        /// <summary>The upper bound is left out.</summary>
        public static int Range (int min, int max)
        {
            return max <= min ? min : generator.Next (min, max);
        }

        public static float Range (float min, float max)
        {
            // NextDouble stays below 1, so max is never returned, while Unity's float Range can
            // return max.
            return min + (float)generator.NextDouble () * (max - min);
        }
    }
}
