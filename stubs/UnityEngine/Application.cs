// Stand-in for the game engine (UnityEngine.Application), as on an Android phone: the data and
// saved-file folders are set by Engine.Reset, the network state comes from the phone's settings.
using Phone;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static LogCallback logCallback;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        /// <summary>True while the player runs: from Engine.Reset until the app has quit, as the editor leaves play mode.</summary>
        public static bool isPlaying { get { return dataPath != null && !Engine.HasQuit; } }

        public static string dataPath { get; internal set; }

        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static string persistentDataPath { get; internal set; }

        public static NetworkReachability internetReachability
        {
            get
            {
                if (Device.Get("reachable") != "true") return NetworkReachability.NotReachable;
                return Device.Get("networkType") == "WIFI" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.ReachableViaCarrierDataNetwork;
            }
        }

        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }

        public static void OpenURL(string url) { Engine.Trace("[app] open url " + url); }

        /// <summary>Loads the scene at the end of the frame (the game's scenes are not here: it adds none).</summary>
        public static void LoadLevel(int index) { Engine.levelToLoad = index; }

        public static void Quit() { Engine.quitRequested = true; }
    }
}
