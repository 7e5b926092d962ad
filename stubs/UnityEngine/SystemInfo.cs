// Stand-in for UnityEngine.SystemInfo: the facts of the host's device, a mid-range phone. A test may set
// them to stand for another device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Host Phone";
        public static string operatingSystem { get; set; } = "Android OS 12 / API-31";
        public static string processorType { get; set; } = "ARM64 FP ASIMD AES";
        public static int processorCount { get; set; } = 8;
        public static int processorFrequency { get; set; } = 2000;
        /// <summary>In megabytes.</summary>
        public static int systemMemorySize { get; set; } = 4096;
        public static string graphicsDeviceName { get; set; } = "Mali-G57";
        /// <summary>In megabytes.</summary>
        public static int graphicsMemorySize { get; set; } = 1024;
    }
}
