/* Stand-in for the engine's Screen: a fixed window size (changed only by SetResolution), the
   one resolution offered, and the cursor lock flag. */
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static bool fullScreen { get; set; }

        public static bool lockCursor { get; set; }

        public static Resolution[] resolutions
        {
            get { return new[] { currentResolution }; }
        }

        public static Resolution currentResolution
        {
            get
            {
                Resolution resolution = new Resolution();
                resolution.width = width;
                resolution.height = height;
                resolution.refreshRate = 60;
                return resolution;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public int refreshRate { get; set; }
    }
}
