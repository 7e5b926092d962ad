// Stand-in for UnityEngine.Application: facts about the running program; the host plays a phone.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>Where PlayerPrefs and save files live; the host may point it elsewhere (PERSISTENT_DATA_PATH).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName, productName);
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; PlayerPrefs.Reload(); }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }

        /// <summary>True for a scene that the host registered (a scene in the build).</summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) { return EngineHost.SceneBuild(levelName) != null; }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "2021.3.0f1"; } }
        public static string identifier { get; set; } = "com.game.raft";
        public static string productName { get; set; } = "Raft";
        public static string companyName { get; set; } = "DefaultCompany";
        public static string absoluteURL { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Online over the carrier's data, as a phone in play is; a test may take it offline.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaCarrierDataNetwork;

        public static void Quit() { EngineHost.Quit(); }
    }
}
