// Stand-in for Unity's UnityEngine.Screen and Resolution (plain): a window, 1920x1080 full screen at first, whose size and mode
// are kept in the player prefs, as Unity keeps them, so that the next run starts as the last one was left.
namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        private const string WidthKey = "Screenmanager Resolution Width", HeightKey = "Screenmanager Resolution Height",
            ModeKey = "Screenmanager Fullscreen mode";
        private static int s_Width = 1920, s_Height = 1080;
        private static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen
        {
            get => s_Mode != FullScreenMode.Windowed;
            set => SetResolution(s_Width, s_Height, value ? (s_Mode == FullScreenMode.Windowed ? FullScreenMode.FullScreenWindow : s_Mode) : FullScreenMode.Windowed);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width; s_Height = height; s_Mode = fullscreenMode;
            PlayerPrefs.SetInt(WidthKey, width);
            PlayerPrefs.SetInt(HeightKey, height);
            PlayerPrefs.SetInt(ModeKey, (int)fullscreenMode);
        }

        // A new run: the size and mode that the player prefs kept.
        internal static void ResetState()
        {
            s_Width = PlayerPrefs.GetInt(WidthKey, 1920);
            s_Height = PlayerPrefs.GetInt(HeightKey, 1080);
            s_Mode = (FullScreenMode)PlayerPrefs.GetInt(ModeKey, (int)FullScreenMode.FullScreenWindow);
        }
    }
}
