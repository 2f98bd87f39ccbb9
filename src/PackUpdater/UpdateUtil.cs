/*
 * Static helpers for the pack updater. They build file paths and file URLs for three copies: the
 * read-only streaming-assets copy, the writable persistent-data copy and the update server. They
 * parse the key=value text formats those files use, compare dotted version strings and query
 * Android for package and network details. Most local paths are built from LocalUpdateDataPath,
 * and each URL variant passes its path through Path2Url so a URL-based loader can open it. The
 * Android calls go through Unity's JNI bridge and return defaults or null in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PackUpdater
{
    public class UpdateUtil
    {
        public delegate void OnUpdateProgressDelegate(long lFileBytes, float fCurPercent, int nCount, int nComplettedCount);
        public delegate void OnUpdateFailedDelegate(int failFlag, string error);
        public delegate void OnUpdateComplettedDelegate();

        /// <summary>
        /// Plugin instance cached by GetNetworkType once a non-editor call obtains it.
        /// </summary>
        private static AndroidJavaObject m_RalvotraAndroidPlugin = null;

        public static bool ChannelQuitGame;//渠道是否退出游戏
        //路径相关函数
        public static string OriginalConfigDataPath
        {
            get
            {
                return Application.streamingAssetsPath + "/Config/";
            }
        }
        public static string OriginalResDataPath
        {
            get
            {
                return Application.streamingAssetsPath + "/Res/";
            }
        }

        public static string OriginalFileVersionListURL
        {
            get
            {
                return Path2Url(OriginalConfigDataPath + "bundle_version.txt");
            }
        }

        public static string LocalConfigDataPath
        {
            get
            {
                // Every local config file sits under the writable persistent-data directory, e.g.
                // <persistentDataPath>/Config/.
                return LocalUpdateDataPath + "/Config/";
            }
        }

        public static string LocalVersionFilePath
        {
            get
            {
                return LocalConfigDataPath + "/version.txt";
            }
        }
        public static string LocalAppVersionFilePath
        {
            get
            {
                return LocalConfigDataPath + "/app_version.txt";
            }
        }

        public static string LocalVersionFileURL
        {
            get
            {
                return Path2Url(LocalVersionFilePath);
            }
        }

        public static string LocalAppVersionFileURL
        {
            get
            {
                return Path2Url(LocalAppVersionFilePath);
            }
        }

        public static string LocalTempPath
        {
            get
            {
                return LocalUpdateDataPath + "/Temp/";
            }
        }

        //文件版本信息列表路径
        public static string LocalFileListPath
        {
            get
            {
                return LocalConfigDataPath + "bundle_version.txt";
            }
        }

        //文件版本信息列表URL
        public static string LocalFileListURL
        {
            get
            {
                return Path2Url(LocalFileListPath);
            }
        }
        
        //服务器的文件版本信息列表URL
        public static string ServerFileListURL
        {
            get
            {
                // AutoUpdateURL is concatenated as is, so the configured URL needs its trailing
                // separator to give <url>bundle_version.txt.
                return AutoUpdateURL +"bundle_version.txt";
            }
        }

        //服务器上的服务器可更新信息
        public static string ServerUpdateFileURL
        {
            get
            {
                return AutoUpdateURL + "server_update.txt";
            }
        }


        //服务器自动更新URL Path
        public static string AutoUpdateURL
        {
            get
            {
                // The server base URL is looked up in the updateAttr map under this key on every
                // read; it is not cached here.
                return UpdateConfig.updateAttr["updateserver.update.url"];
            }
        }
        // 下载下来的数据存放路径   
        public static string LocalUpdateDataPath
        {
            get
            {

                if (Application.isEditor)
                {
                    return Application.persistentDataPath;
                }

                return Application.persistentDataPath;
            }
        }

        //用于存放bundles样式的Resources数据
        public static string LocalResDataPath
        {
            get
            {
                return LocalUpdateDataPath + "/Res/";
            }
        }

        public static string LocalResDataURL
        {
            get
            {
                return Path2Url(LocalResDataPath);
            }
        }

        public static string LocalLoadFilePath
        {
            get
            {
                return LocalConfigDataPath + "/load.xml";
            }
        }
        public static string LocalLaunchFilePath
        {
            get
            {
                return LocalConfigDataPath + "/launch.xml";
            }
        }

        /// <summary>
        /// Fills props from lines of the form key&lt;c&gt;value, splitting each line at the first c
        /// only, so 'a=b=c' with '=' gives key 'a' and value 'b=c'. Keys and values are trimmed,
        /// which also strips a trailing \r from CRLF text. Lines without c are ignored, and when a
        /// key repeats the first value is kept. Null or empty text leaves props unchanged, and
        /// props must already be non-null.
        /// </summary>
        public static void ReadDictionary(string text, ref Dictionary<string, string> props, char c)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            string[] lines = System.Text.RegularExpressions.Regex.Split(text, "\n");
            foreach (string line in lines)
            {
                int pos = line.IndexOf(c);
                if (pos != -1)
                {                   
                    string key = line.Substring(0, pos);
                    string value = line.Substring(pos + 1);
                    if (props.ContainsKey(key.Trim()) == false)
                    {
                        props.Add(key.Trim(), value.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Parses lines of the form name=md5-version-crc-enable into a map keyed by name, e.g.
        /// 'ui.bundle=9f2c-3-12345-True' gives version 3, crc 12345, enabled. Lines with no '=' or
        /// fewer than four dash-separated fields are skipped, and fields after the fourth are
        /// ignored. Null or empty text yields an empty map.
        /// </summary>
        public static Dictionary<string, BundleVersion> ParseBundleVersion(string text)
        {
            Dictionary<string, BundleVersion> dict = new Dictionary<string, BundleVersion>();
            if (string.IsNullOrEmpty(text))
            {
                return dict;
            }

            string[] lines = text.Split('\n');
            foreach (var line in lines)
            {
                int pos = line.IndexOf('=');
                if (pos != -1)
                {
                    // The key is not trimmed, so spaces around the name stay part of the bundle
                    // key.
                    string key = line.Substring(0, pos);
                    string value = line.Substring(pos + 1);
                    string[] parts = value.Split('-');
                    if (parts.Length >= 4)
                    {
                        string md5 = parts[0];
                        string version = parts[1];
                        string crc = parts[2];
                        string enable = parts[3];
                        try
                        {
                            BundleVersion bundle = new BundleVersion();
                            bundle.md5 = md5;
                            bundle.version = int.Parse(version);
                            bundle.crc = uint.Parse(crc);
                            // bool.Parse accepts "True"/"false" but not "1"; a trailing "\r" on
                            // the last field makes it fail, and a failed entry is skipped.
                            bundle.enable = bool.Parse(enable);
                            // Add throws on a repeated name; the catch below turns that into a
                            // warning, so the first entry for a name wins and parsing continues.
                            dict.Add(key, bundle);
                        }
                        catch (System.Exception ae)
                        {                            
                            Debug.LogWarning("ParseBundleVersion warning, key : " + key + " ex : " + ae);
                        }
                    }
                }
            }

            return dict;
        }

        //0保持不动，1向上，-1向下
        public static int CompareVersion(string va, string vb)
        {
            // Compares dotted versions component by component as integers, padding the shorter one
            // with zeros. For example, '1.10' vs '1.9' returns 1 at the second component, and
            // '1.2' vs '1.2.0' returns 0. The first differing component decides. A non-numeric
            // component makes int.Parse throw, and a null argument throws on Split.
            string[] leftValues = va.Split('.');
            string[] rightValues = vb.Split('.');

            int maxLength = Math.Max(leftValues.Length, rightValues.Length);
            for (int i = 0; i < maxLength; ++i)
            {   
                int lv = i < leftValues.Length ? int.Parse(leftValues[i]) : 0;
                int rv = i < rightValues.Length ? int.Parse(rightValues[i]) : 0;
                if (lv > rv)
                {
                    return 1;
                }
                else if (lv < rv)
                {
                    return -1;   
                }
            }
            return 0;
        }

        public static string Path2Url(string path)
        {
            List<string> prefix = new List<string>();
            prefix.Add("file:///");
            prefix.Add("jar:file://");
            prefix.Add("file://");
            string head = "";
            if (Application.isEditor)
            {
                head = "file:///";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                head = "file://";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                head = "file://";
            }
            else
            {
                head = "file://";
            }

            foreach (string item in prefix)
            {
                if (path.StartsWith(item))
                {
                    return path;
                }
            }

            return head + path;
        }

        /// <summary>
        /// Reads the running app's package name, versionName and versionCode from the Android
        /// PackageManager via UnityPlayer.currentActivity. In the editor it returns the AppInfo
        /// field defaults instead.
        /// </summary>
        public static AppInfo GetAppInfo()
        {
            AppInfo info = new AppInfo();

            if (Application.isEditor)
            {
                return info;
            }

            using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                var activity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
                info.packageName = activity.Call<string>("getPackageName");
                var packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
                // Flags 0 requests the basic PackageInfo, which already carries versionName and
                // versionCode.
                var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", info.packageName, 0);
                info.versionName = packageInfo.Get<string>("versionName");
                info.versionCode = packageInfo.Get<int>("versionCode");
                return info;
            }
        }

        /// <summary>
        /// Returns the network type string reported by the RalvotraPlugin Java singleton, creating
        /// and caching the instance on first use. It returns null in the editor and whenever no
        /// instance could be obtained.
        /// </summary>
        public static string GetNetworkType()
        {
            if (!Application.isEditor)
            {
                if (m_RalvotraAndroidPlugin == null)
                {
                    var plugin = new AndroidJavaClass("cn.ralvotra.plugin.RalvotraPlugin");
                    m_RalvotraAndroidPlugin = plugin.CallStatic<AndroidJavaObject>("instance", new object[] { });
                    //手机兼容问题的时候会出现获取插件为空
                    plugin = null;
                    // When instance() yields null the cache stays empty, so the next call tries
                    // the lookup again.
                    if (m_RalvotraAndroidPlugin != null)
                    {
                        return m_RalvotraAndroidPlugin.Call<string>("GetNetworkType");
                    }
                    return null;
                }
                else
                {
                    return m_RalvotraAndroidPlugin.Call<string>("GetNetworkType");
                }
            }

            return null;
        }
    }
}
