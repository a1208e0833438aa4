// Stand-in for Unity's engine (UnityEngine), not Unity's own code: the maths types that the
// scripts, the example and the tests call, with Unity's left-handed axes (x right, y up, z forward).
using System;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
        {
            float length = MathF.Sqrt(vector.x * vector.x + vector.y * vector.y);
            if (length <= maxLength)
                return vector;
            return new Vector2(vector.x * maxLength / length, vector.y * maxLength / length);
        }
    }

    public struct Quaternion
    {
        readonly float x, y, z, w;

        Quaternion(N.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }

        N.Quaternion numerics { get { return new N.Quaternion(x, y, z, w); } }

        public static Quaternion identity { get { return new Quaternion(N.Quaternion.Identity); } }

        /// <summary>Unity's order: z first, then x, then y (System.Numerics' roll, pitch, yaw).</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));
        }

        /// <summary>Degrees in [0, 360), read back from where the rotation sends the axes.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0);
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1f, 1f))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
            }
        }

        /// <summary>z along forward, y up; a zero forward gives the identity, as in Unity.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            float length = Vector3.Distance(forward, Vector3.zero);
            if (length == 0)
                return identity;
            return Euler(MathF.Asin(-forward.y / length) / Rad, MathF.Atan2(forward.x, forward.z) / Rad, 0);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(N.Quaternion.Lerp(a.numerics, b.numerics, Mathf.Clamp(t, 0, 1)));
        }

        internal static Quaternion Inverse(Quaternion q) { return new Quaternion(N.Quaternion.Inverse(q.numerics)); }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.numerics * b.numerics); }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            N.Vector3 r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.numerics);
            return new Vector3(r.X, r.Y, r.Z);
        }

        const float Rad = MathF.PI / 180f;

        static float Degrees(float radians)
        {
            float d = radians / Rad % 360f;
            d = d < 0 ? d + 360f : d;
            return d >= 360f ? 0 : d;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) { return generator.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
    }
}
