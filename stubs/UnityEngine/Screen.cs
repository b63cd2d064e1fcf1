// Stand-in for Unity's Screen, Resolution, FullScreenMode and QualitySettings : the display keeps what is set on it (1920x1080 full screen window at start).
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        Windowed = 3
    }

    public partial struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }

        public override string ToString() => width + " x " + height;
    }

    public sealed partial class Screen
    {
        static int screenWidth = 1920;
        static int screenHeight = 1080;

        public static int width => screenWidth;
        public static int height => screenHeight;

        // The display's own mode, which changes only when full screen exclusive takes a new size.
        public static Resolution currentResolution { get; private set; } = new Resolution { width = 1920, height = 1080 };

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        // For Engine.Reset: back to the start-up display.
        internal static void Reset()
        {
            SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            currentResolution = new Resolution { width = 1920, height = 1080 };
            QualitySettings.vSyncCount = 1;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            screenWidth = width;
            screenHeight = height;
            fullScreenMode = fullscreenMode;
            if (fullscreenMode == FullScreenMode.ExclusiveFullScreen)
            {
                currentResolution = new Resolution { width = width, height = height };
            }
        }
    }

    public sealed partial class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
