// Part of the stand-in for the phone: its settings, read from stubs/device.txt (key=value),
// or from the file the player's --device names.
using System.Collections.Generic;
using System.IO;

namespace Phone
{
    public static class Device
    {
        static readonly Dictionary<string, string> settings = new Dictionary<string, string>();

        public static void Load(string file)
        {
            settings.Clear();
            Activity.Reset();
            foreach (string line in File.ReadAllLines(file))
            {
                int pos = line.IndexOf('=');
                if (pos > 0 && !line.StartsWith("#")) settings[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
            }
        }

        public static string Get(string key)
        {
            string value;
            return settings.TryGetValue(key, out value) ? value : "";
        }

        public static void Set(string key, string value) { settings[key] = value; }
    }
}
