// Stand-in for UnityEngine.Random (Unity engine, not rebuilt): the members the project's scripts call.
namespace UnityEngine
{
    public static class Random
    {
        private const int Steps = 1 << 24;

        private static System.Random generator = new System.Random();

        public static void InitState(int seed) { generator = new System.Random(seed); }

        // 0..1, both ends included.
        public static float value { get { return generator.Next(0, Steps + 1) / (float)Steps; } }

        // max included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // max excluded; with max < min the result lies in (max, min]; with max == min it is min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return (int)(minInclusive + (long)(generator.NextDouble() * ((long)maxExclusive - minInclusive)));
            if (maxExclusive < minInclusive) return (int)(minInclusive - (long)(generator.NextDouble() * ((long)minInclusive - maxExclusive)));
            return minInclusive;
        }
    }
}
