// Stand-in for the Unity engine: UnityEngine.Random, backed by System.Random. Each run of the frame loop
// (EngineLoop.Reset) starts from the same seed, so runs are repeatable like the loop's time.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(0);

        static Random()
        {
            EngineLoop.Resetting += () => rng = new System.Random(0);
        }

        // max is exclusive; equal bounds give min; reversed bounds give a value in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max) return rng.Next(min, max);
            if (min > max) return rng.Next(max + 1, min + 1);
            return min;
        }

        // Both bounds inclusive.
        public static float Range(float min, float max)
        {
            float t = rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return min + (max - min) * t;
        }
    }
}
