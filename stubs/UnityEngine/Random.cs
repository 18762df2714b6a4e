/* Stand-in for the engine's Random: numbers from a seeded System.Random, so that runs repeat. */
namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;
        static System.Random generator = new System.Random(DefaultSeed);

        /* min inclusive, max inclusive, as the engine does for floats. */
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        /* min inclusive, max exclusive (min when they are equal). */
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return generator.Next(min, max);
        }

        public static Quaternion rotation
        {
            get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); }
        }

        internal static void Reset()
        {
            generator = new System.Random(DefaultSeed);
        }
    }
}
