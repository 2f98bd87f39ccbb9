// Stand-in for the phone's Java side: com.unity3d.player.UnityPlayer and the activity it holds,
// answering from the phone's settings (stubs/device.txt).
namespace Phone
{
    public static class UnityPlayer
    {
        public static Activity currentActivity { get { return new Activity(); } }
    }

    public class Activity
    {
        public string getPackageName() { return Device.Get("packageName"); }

        public PackageManager getPackageManager() { return new PackageManager(); }
    }

    public class PackageManager
    {
        public PackageInfo getPackageInfo(string packageName, int flags) { return new PackageInfo(); }
    }

    public class PackageInfo
    {
        public string versionName = Device.Get("versionName");
        public int versionCode = int.Parse(Device.Get("versionCode"));
    }
}
