// Stand-in for Unity's UnityEngine.Random (plain): int Range excludes max, float Range includes it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Unseeded System.Random; unlike Unity's Random, this class has no InitState or state
        /// member to fix the sequence.
        /// </summary>
        private static System.Random s_Rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive > maxExclusive) return maxExclusive + 1 + s_Rng.Next(minInclusive - maxExclusive);  // (max, min]
            return s_Rng.Next(minInclusive, maxExclusive);
        }
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        // In [0, 1], both ends included.
        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Rng.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }
    }
}
