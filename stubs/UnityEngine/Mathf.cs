// Plain stand-in for Unity's Mathf: float maths.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }
}
