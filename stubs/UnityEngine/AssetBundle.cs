// Stand-in for the game engine (UnityEngine.AssetBundle). A bundle file is UTF-8 text, one asset
// a line: `Name` is a blank placeholder GameObject, `Name: TypeA, TypeB` a prefab GameObject
// carrying those scripts, added in that order. Its assets are out of the scene until instantiated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Bundles are read from this line-per-asset text rather than Unity's binary format, and a
        /// name that appears again on a later line replaces the earlier asset.
        /// </summary>
        internal static AssetBundle Parse(string text, string url)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                string[] parts = line.Split(new[] { ':' }, 2);
                GameObject go = new GameObject(parts[0].Trim(), true);
                if (parts.Length > 1)
                {
                    foreach (string typeName in parts[1].Split(',').Select(t => t.Trim()).Where(t => t.Length > 0))
                    {
                        Type type = FindType(typeName);
                        if (type == null) Debug.LogWarning("The referenced script (" + typeName + ") on " + go.name + " is missing!");
                        else go.AddComponentQuiet(type);
                    }
                }
                bundle.assets[go.name] = go;
            }
            return bundle;
        }

        internal static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        public bool Contains(string name) { return assets.ContainsKey(name); }

        public Object Load(string name)
        {
            Object asset;
            return assets.TryGetValue(name, out asset) ? asset : null;
        }

        public Object Load(string name, Type type)
        {
            Object asset = Load(name);
            if (asset == null || type.IsInstanceOfType(asset)) return asset;
            return typeof(Component).IsAssignableFrom(type) ? ((GameObject)asset).GetComponent(type) : null;
        }

        public Object[] LoadAll() { return assets.Values.ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object asset in assets.Values) asset.destroyed = true;
            destroyed = true;
        }
    }
}
