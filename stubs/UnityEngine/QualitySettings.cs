/* Stand-in for the engine's QualitySettings: the chosen quality level, kept as set. */
namespace UnityEngine
{
    public static class QualitySettings
    {
        static int level;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }
}
