// Stand-in for UnityEngine.Screen and SleepTimeout: the host's screen is a phone's, portrait.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        /// <summary>Seconds of no input before the device sleeps; SleepTimeout.NeverSleep keeps it awake.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
