// Stands in for Unity's Random: a seeded pseudo-random generator shared by the whole game.
// One System.Random instance backs every call, so a run repeats exactly for a given seed
// (InitState); it starts from a fixed seed of 0.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // Float in [0, 1], both ends inclusive.
        public static float value
        {
            get { return (float)s_Rng.NextDouble(); }
        }

        // Float in [minInclusive, maxInclusive]; the bounds may be given in either order.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // Int in [minInclusive, maxExclusive); min when both are equal. When min > max the
        // result lies in (maxExclusive, minInclusive].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            if (minInclusive < maxExclusive)
            {
                long span = (long)maxExclusive - minInclusive;
                return (int)(minInclusive + s_Rng.NextInt64(span));
            }
            long back = (long)minInclusive - maxExclusive;
            return (int)(minInclusive - s_Rng.NextInt64(back));
        }

        // Uniform point inside (or on) the sphere of radius 1.
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }

        // Uniform point on the surface of the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = p.sqrMagnitude;
                    if (sqr <= 1f && sqr > 1e-6f)
                        return p / (float)Math.Sqrt(sqr);
                }
            }
        }

        // Uniform point inside (or on) the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                        return p;
                }
            }
        }
    }
}
