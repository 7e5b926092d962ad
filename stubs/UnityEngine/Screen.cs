// Stand-in for UnityEngine.Screen and SleepTimeout: the host's screen is a phone's, portrait.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;

        /// <summary>Seconds of no input before the device sleeps; SleepTimeout.NeverSleep keeps it awake.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
