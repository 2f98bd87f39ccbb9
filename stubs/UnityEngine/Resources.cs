// Stand-in for the game engine (UnityEngine.Resources): a blank placeholder asset when a file of
// that path lies under dataPath/Resources (any extension for Load), else null.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static Object Placeholder(Type type, string file)
        {
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(file) == name || Path.GetFileName(file) == name) return (T)Placeholder(typeof(T), file);
            return null;
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", assetPath);
            return File.Exists(file) ? Placeholder(type, file) : null;
        }
    }
}
