/*
 * Parses key=value text with UpdateUtil.ReadDictionary and keeps only Version, empty when the key
 * is missing.
 */
using System;
using System.Collections.Generic;

namespace PackUpdater
{
    public class VersionData
    {
        public string Version;

        public static VersionData Parse(string filecontent)
        {
            var result = new VersionData();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            UpdateUtil.ReadDictionary(filecontent, ref dic,'=');
            result.Version = dic.ContainsKey("Version") ? dic["Version"] : "";
            return result;
        }
    }
}
