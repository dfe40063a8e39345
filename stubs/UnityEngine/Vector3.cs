// Stand-in for Unity's Vector3: a mutable 3D vector struct with lower-case fields, the
// operators and Lerp/Slerp the scripts call, and the few helpers Transform and Quaternion need.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        // t is clamped to [0, 1].
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        // Treats a and b as directions: the angle between them is interpolated, the length linearly.
        // t is clamped to [0, 1].
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            float lenA = a.magnitude;
            float lenB = b.magnitude;
            if (lenA < 1e-6f || lenB < 1e-6f)
            {
                return Lerp(a, b, t);
            }
            Vector3 dirA = a / lenA;
            Vector3 dirB = b / lenB;
            float dot = Mathf.Clamp(Dot(dirA, dirB), -1f, 1f);
            float angle = (float)Math.Acos(dot);
            if (angle < 1e-5f)
            {
                return Lerp(a, b, t);
            }
            Vector3 dir;
            if (dot < -0.99999f)
            {
                // Opposite directions: turn through any axis perpendicular to a.
                Vector3 perp = Cross(dirA, Math.Abs(dirA.x) < 0.9f ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 1f, 0f));
                perp = perp / perp.magnitude;
                dir = dirA * (float)Math.Cos(angle * t) + perp * (float)Math.Sin(angle * t);
            }
            else
            {
                float sin = (float)Math.Sin(angle);
                dir = dirA * ((float)Math.Sin((1f - t) * angle) / sin) + dirB * ((float)Math.Sin(t * angle) / sin);
            }
            return dir * (lenA + (lenB - lenA) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // Unity compares vectors approximately (squared distance below 1e-10).
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).sqrMagnitude < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }
    }
}
