// Stand-in for UnityEngine.Random (Unity engine): real math (xorshift128 generator).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        /// <summary>Restarts the sequence; the same seed gives the same numbers.</summary>
        public static void InitState(int seed)
        {
            // Spread the seed over the four state words so that no word is zero.
            uint z = (uint)seed;
            s0 = z = 1812433253u * (z ^ (z >> 30)) + 1u;
            s1 = z = 1812433253u * (z ^ (z >> 30)) + 2u;
            s2 = z = 1812433253u * (z ^ (z >> 30)) + 3u;
            s3 = 1812433253u * (z ^ (z >> 30)) + 4u;
        }

        private static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A number in 0..1, both ends included.</summary>
        public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

        /// <summary>A float in min..max, both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int from min up to but not including max (from max+1 to min when max &lt; min).</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
            return (int)(min - (long)(Next() % (uint)((long)min - max)));
        }

        /// <summary>A uniformly random point on the sphere of radius 1.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = (float)Math.Sqrt(1f - z * z);
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }
    }
}
