/*
 * Holds the app's package name, version name and version code, which GetAppInfo fills on a device.
 */
namespace PackUpdater
{
    public class AppInfo
    {
        public string packageName = "com.dranenex.stormoftank.dv";
        public string versionName = "0.0.0.0";
        public int versionCode = 0;
    }
}
