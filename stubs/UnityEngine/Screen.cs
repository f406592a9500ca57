// Stand-in for UnityEngine.Screen and QualitySettings (Unity engine, not rebuilt): a 1920x1080
// screen whose size the host's part may set through Host.SetScreenSize.
namespace UnityEngine
{
    public static class Screen
    {
        static Screen()
        {
            Host.Resetting += () =>
            {
                width = 1920;
                height = 1080;
                orientation = ScreenOrientation.LandscapeLeft;
                autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
            };
        }

        /// <summary>
        /// Fixed until Host.SetScreenSize or a reset; Unity reports the real window or display
        /// size, which changes as the window does.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public static class QualitySettings
    {
        static QualitySettings()
        {
            Host.Resetting += () => vSyncCount = 0;
        }

        public static int vSyncCount { get; set; }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }

    public static partial class Host
    {
        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
