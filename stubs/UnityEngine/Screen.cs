// Stand-in for UnityEngine.Screen (Unity engine): the display's size, density and orientation, set by the host (default 1080 x 1920 portrait).
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get; set; } = 440f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

        /// <summary>For the host: the screen's size in pixels.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
