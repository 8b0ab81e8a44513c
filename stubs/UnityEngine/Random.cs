// Plain stand-in for Unity's Random: draws from one System.Random for the whole process.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// An int from min up to but not including max; min when max is not above min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + generator.Next(max - min);
        }

        /// A float from min to max, both included.
        public static float Range(float min, float max)
        {
            return min + unitValue() * (max - min);
        }

        /// A point inside the circle of radius 1 around the origin, spread evenly over its area.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = generator.NextDouble() * 2.0 * Math.PI;
                double radius = Math.Sqrt(generator.NextDouble());
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }

        private static float unitValue()
        {
            return generator.Next(0, 16777217) / 16777216f;
        }
    }
}
