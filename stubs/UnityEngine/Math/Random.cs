// Stand-in for the Unity engine (UnityEngine): Random, the shared random number generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // Restarts the sequence from a seed (for repeatable runs).
        public static void InitState(int seed) { rng = new System.Random(seed); }

        // 0..1 inclusive.
        public static float value { get { return (float)(rng.Next(0, 0x1000001) / (double)0x1000000); } }

        // min..max inclusive.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // min..max-1; when max < min, max+1..min; when equal, min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive) return (int)(minInclusive - (long)(rng.NextDouble() * ((long)minInclusive - maxExclusive)));
            return minInclusive;
        }
    }
}
