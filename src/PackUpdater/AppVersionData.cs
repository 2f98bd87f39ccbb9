/*
 * Holds app version settings parsed from key=value text: UpdateUtil.ReadDictionary splits the
 * content on '=', and each of the three known keys is copied out, with an empty string when the
 * key is absent.
 */
using System.Collections.Generic;

namespace PackUpdater
{
    public class AppVersionData
    {
        public string ManualUpdateUrl;
        //最小可可进行热更的版本号
        public string AutoUpdateMinVersion;
        //本地当前包的版本号
        public string CurrentAppVersion;


        public static AppVersionData Parse(string filecontent)
        {
            var result = new AppVersionData();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            UpdateUtil.ReadDictionary(filecontent, ref dic,'=');
            result.ManualUpdateUrl = dic.ContainsKey("ManualUpdateUrl") ? dic["ManualUpdateUrl"] : "";
            result.AutoUpdateMinVersion = dic.ContainsKey("AutoUpdateMinVersion") ? dic["AutoUpdateMinVersion"] : "";
            result.CurrentAppVersion = dic.ContainsKey("CurrentAppVersion") ? dic["CurrentAppVersion"] : "";
            return result;
        }
    }
}
