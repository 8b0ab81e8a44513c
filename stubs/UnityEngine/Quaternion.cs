// Plain stand-in for Unity's Quaternion: a rotation with real quaternion arithmetic (angles in degrees).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        /// Rotation of z degrees around z, then x around x, then y around y (Unity's order).
        public static Quaternion Euler(float x, float y, float z)
        {
            return axisAngle(0f, 1f, 0f, y) * axisAngle(1f, 0f, 0f, x) * axisAngle(0f, 0f, 1f, z);
        }

        /// The shortest rotation that turns direction from_direction into to_direction.
        public static Quaternion FromToRotation(Vector3 from_direction, Vector3 to_direction)
        {
            Vector3 f = normalize(from_direction);
            Vector3 t = normalize(to_direction);
            float dot = f.x * t.x + f.y * t.y + f.z * t.z;
            if (dot >= 1f - 1e-6f)
            {
                return identity;
            }
            if (dot <= -1f + 1e-6f)
            {
                // Opposite directions: half a turn around any axis at right angles to from.
                Vector3 axis = cross(new Vector3(1f, 0f, 0f), f);
                if (axis.x * axis.x + axis.y * axis.y + axis.z * axis.z < 1e-6f)
                {
                    axis = cross(new Vector3(0f, 1f, 0f), f);
                }
                axis = normalize(axis);
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = cross(f, t);
            float s = (float)Math.Sqrt((1f + dot) * 2f);
            return new Quaternion(c.x / s, c.y / s, c.z / s, s * 0.5f);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        private static Quaternion axisAngle(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
        }

        private static Vector3 cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        private static Vector3 normalize(Vector3 v)
        {
            float length = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return length > 1e-5f ? new Vector3(v.x / length, v.y / length, v.z / length) : new Vector3(0f, 0f, 0f);
        }
    }
}
