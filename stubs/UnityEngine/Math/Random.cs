// Stand-in for Unity's Random (math); written for this project, not the engine's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Global pseudo-random source (a System.Random). InitState reseeds it so a run can be
    /// repeated; without it the seed is time-based.
    /// </summary>
    public static class Random
    {
        // 2^24 + 1 evenly spaced values make [0, 1] inclusive at float precision.
        private const int UnitSteps = 1 << 24;

        private static System.Random s_Generator = new System.Random();

        /// <summary>Reseeds the generator; the same seed gives the same sequence.</summary>
        public static void InitState(int seed)
        {
            s_Generator = new System.Random(seed);
        }

        /// <summary>A random float in [0, 1], both ends inclusive.</summary>
        public static float value
        {
            get { return s_Generator.Next(0, UnitSteps + 1) / (float)UnitSteps; }
        }

        /// <summary>A random float between minInclusive and maxInclusive (both inclusive).</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        /// <summary>
        /// A random int in [minInclusive, maxExclusive); minInclusive if the two are equal; in
        /// (maxExclusive, minInclusive] if they are given the other way round.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
            {
                return minInclusive;
            }
            if (minInclusive < maxExclusive)
            {
                long span = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + s_Generator.NextInt64(span));
            }
            long reverseSpan = (long)minInclusive - maxExclusive;
            return (int)(minInclusive - s_Generator.NextInt64(reverseSpan));
        }

        /// <summary>A random point inside or on the sphere of radius 1 (uniform over the volume).</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                double radius = Math.Cbrt(value);
                return onUnitSphere * (float)radius;
            }
        }

        /// <summary>A random point on the surface of the sphere of radius 1 (uniform).</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = 2.0 * s_Generator.NextDouble() - 1.0;
                double angle = s_Generator.NextDouble() * 2.0 * Math.PI;
                double ring = Math.Sqrt(Math.Max(0.0, 1.0 - z * z));
                return new Vector3((float)(ring * Math.Cos(angle)), (float)(ring * Math.Sin(angle)), (float)z);
            }
        }

        /// <summary>A uniformly distributed random rotation.</summary>
        public static Quaternion rotation
        {
            get { return rotationUniform; }
        }

        /// <summary>A uniformly distributed random rotation.</summary>
        public static Quaternion rotationUniform
        {
            get
            {
                double u1 = s_Generator.NextDouble();
                double u2 = s_Generator.NextDouble() * 2.0 * Math.PI;
                double u3 = s_Generator.NextDouble() * 2.0 * Math.PI;
                double a = Math.Sqrt(1.0 - u1);
                double b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)),
                    (float)(b * Math.Cos(u3)));
            }
        }
    }
}
