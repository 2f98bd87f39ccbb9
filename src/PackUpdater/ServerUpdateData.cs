/*
 * Parses key=value text with UpdateUtil.ReadDictionary and keeps only AutoUpdateUrl, or an empty
 * string when the key is absent.
 */
using System.Collections.Generic;

namespace PackUpdater
{
    public class ServerUpdateData
    {
        public string AutoUpdateUrl;



        public static ServerUpdateData Parse(string filecontent)
        {
            var result = new ServerUpdateData();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            UpdateUtil.ReadDictionary(filecontent, ref dic,'=');
            result.AutoUpdateUrl = dic.ContainsKey("AutoUpdateUrl") ? dic["AutoUpdateUrl"] : "";
            return result;
        }
    }
}
