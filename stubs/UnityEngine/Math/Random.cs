// Stands in for Unity's Random: a seeded pseudo-random generator shared by the whole game.
// One System.Random instance backs every call, so a run repeats exactly for a given seed
// (InitState); it starts from a fixed seed of 0.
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
    }
}
