// Stand-in for Unity's UnityEngine.Screen and Resolution (plain): a 1920x1080 full-screen window whose settings hold what the code sets.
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
        private static int s_Width = 1920, s_Height = 1080;
        private static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen
        {
            get => s_Mode != FullScreenMode.Windowed;
            set => s_Mode = value ? (s_Mode == FullScreenMode.Windowed ? FullScreenMode.FullScreenWindow : s_Mode) : FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width; s_Height = height; s_Mode = fullscreenMode;
        }

        internal static void ResetState() { s_Width = 1920; s_Height = 1080; s_Mode = FullScreenMode.FullScreenWindow; }
    }
}
