// Stand-in for the game engine (UnityEngine.SystemInfo), answering from the phone's settings.
using Phone;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Device.Get("deviceUniqueIdentifier"); } }

        public static string deviceModel { get { return Device.Get("deviceModel"); } }
    }
}
