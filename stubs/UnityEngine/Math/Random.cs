// Stand-in for the engine's UnityEngine.Random: a seedable generator (System.Random underneath).
namespace UnityEngine
{
    public static partial class Random
    {
        /// <summary>
        /// The generator starts from seed 0, so every run repeats the same numbers until InitState
        /// is called; Unity seeds its generator from an arbitrary value at startup.
        /// </summary>
        static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed) { s_Rng = new System.Random(seed); }

        /// <summary>Float in [0, 1] inclusive.</summary>
        public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * value; }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return s_Rng.Next(minInclusive, maxExclusive);
        }
        public static Vector2 insideUnitCircle
        {
            get { while (true) { Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }
    }
}
