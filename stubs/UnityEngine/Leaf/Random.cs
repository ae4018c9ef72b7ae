// Stand-in for the Unity engine: Random, drawing from one shared System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        // Integer range: min inclusive, max exclusive; returns min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            lock (rng) return rng.Next(min, max);
        }

        // Float range: both ends inclusive.
        public static float Range(float min, float max)
        {
            double t;
            lock (rng) t = rng.NextDouble();
            float v = (float)(min + (max - min) * t);
            return v > max && max >= min ? max : v;
        }
    }
}
