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
    }
}
