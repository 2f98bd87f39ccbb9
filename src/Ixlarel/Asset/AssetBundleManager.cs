/*
 * Loads named data over WWW on AssetLoader's coroutines and keeps each result in one dictionary,
 * where bundles, text assets and assemblies share a single key space. Each load returns an
 * AssetWork at once; the coroutine consults VersionManager's list, fetches the url, stores what
 * the given reader makes of the response, and finishes the work on success or failure.
 * DetectBundleUrl only finds packaged or server copies once SetStreamingFileList and
 * SetUpdateServerUrl have been called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using PackUpdater;

namespace Ixlarel.Asset {
    /// <summary>
    /// Loads the bundles, text assets and assemblies that load.xml names, from the downloaded
    /// resources, the packaged ones or the update server, and keeps them by name.
    /// </summary>
    public class AssetBundleManager : IAssetManager {
        const string EXTEND_ASSET_BUNDLE = ".assetbundle";

        /// <summary>
        /// Each name maps to an AssetBundle, TextAsset or Assembly, and the getters cast, giving
        /// null for the wrong kind.
        /// </summary>
        Dictionary<string, object> loaded = new Dictionary<string, object>();
        HashSet<string> staticBundles = new HashSet<string>();
        HashSet<string> streamingFiles = new HashSet<string>();
        /// <summary>
        /// A bundle file name is appended to it as is, so it needs its own trailing separator.
        /// </summary>
        string updateServerUrl;

        public bool CheckBundleLoaded(string bundleName) {
            return loaded.ContainsKey(bundleName);
        }

        public AsyncWork LoadBundleAsync(string bundleName, string bundleUrl, bool isStatic = false) {
            if (isStatic) {
                staticBundles.Add(bundleName);
            }
            return Start(bundleName, bundleUrl, www => www.assetBundle);
        }

        public AsyncWork LoadAssetAsync(string name) {
            // The key drops the folders and a trailing .assetbundle, e.g.
            // "cfg/load.xml.assetbundle" gives "load.xml", which is also used as the TextAsset's
            // name.
            string assetName = Path.GetFileName(name);
            if (assetName.EndsWith(EXTEND_ASSET_BUNDLE)) {
                assetName = assetName.Substring(0, assetName.Length - EXTEND_ASSET_BUNDLE.Length);
            }
            return Start(assetName, name, www => new TextAsset(www.text) { name = assetName });
        }

        public AsyncWork LoadAssemblyAsync(string assemblyName, string assemblyUrl) {
            return Start(assemblyName, assemblyUrl, www => Assembly.Load(www.bytes));
        }

        AsyncWork Start(string name, string url, Func<WWW, object> read) {
            AssetWork work = new AssetWork();
            AssetLoader.Instance.StartCoroutine(Load(name, url, read, work));
            return work;
        }

        IEnumerator Load(string name, string url, Func<WWW, object> read, AssetWork work) {
            // Looked up by file name, e.g. a url ending in "Resources_UI.assetbundle" is found as
            // that; an unlisted file loads normally.
            BundleVersion version = VersionManager.Instance.GetBundleVersion(Path.GetFileName(url));
            // A name already loaded is not fetched again, and a disabled file is not fetched at
            // all; both finish the work with nothing new stored, so callers check
            // CheckBundleLoaded afterwards.
            if (loaded.ContainsKey(name) || (version != null && !version.enable)) {
                work.Finish();
                yield break;
            }
            WWW www = new WWW(url);
            yield return www;

            if (www.error != null) {
                Debug.LogError("Load failed! name=" + name + " url=" + url + " error=" + www.error);
                work.Finish();
                yield break;
            }
            // Stored before Finish so anyone waiting on the work finds the result.
            loaded[name] = read(www);
            work.Finish();
        }

        public void SetUpdateServerUrl(string url) {
            updateServerUrl = url;
        }

        public string DetectBundleUrl(string bundleFileName) {
            // A downloaded copy wins over the packaged one, which wins over the server; with none
            // of them the result is null.
            if (File.Exists(UpdateUtil.LocalResDataPath + bundleFileName)) {
                return UpdateUtil.Path2Url(UpdateUtil.LocalResDataPath + bundleFileName);
            }
            if (streamingFiles.Contains(bundleFileName)) {
                return UpdateUtil.Path2Url(UpdateUtil.OriginalResDataPath + bundleFileName);
            }
            if (!string.IsNullOrEmpty(updateServerUrl)) {
                return updateServerUrl + bundleFileName;
            }
            return null;
        }

        AssetBundle GetBundle(string bundleName) {
            object bundle;
            return loaded.TryGetValue(bundleName, out bundle) ? bundle as AssetBundle : null;
        }

        public bool Contains(string bundleName, string fullAssetName) {
            AssetBundle bundle = GetBundle(bundleName);
            return bundle != null && bundle.Contains(fullAssetName);
        }

        public UnityEngine.Object GetAsset(string assetName) {
            object asset;
            // An AssetBundle is itself a UnityEngine.Object, so a bundle's name returns the
            // bundle, while an assembly's name returns null.
            return loaded.TryGetValue(assetName, out asset) ? asset as UnityEngine.Object : null;
        }

        public UnityEngine.Object GetResource(string bundleName, string fullAssetName) {
            AssetBundle bundle = GetBundle(bundleName);
            return bundle != null ? bundle.Load(fullAssetName) : null;
        }

        public UnityEngine.Object GetResource(string bundleName, string fullAssetName, Type type) {
            AssetBundle bundle = GetBundle(bundleName);
            return bundle != null ? bundle.Load(fullAssetName, type) : null;
        }

        public void SetStreamingFileList(string text) {
            // One name per line; trimming drops a trailing \r, blank lines are skipped, and names
            // are added to those already listed.
            foreach (string file in text.Split('\n')) {
                if (file.Trim().Length > 0) {
                    streamingFiles.Add(file.Trim());
                }
            }
        }

        /// <summary>
        /// A bundle loaded as static stays unless the unload is forced.
        /// </summary>
        public bool UnloadBundle(string bundleName, bool forceUnload = false) {
            AssetBundle bundle = GetBundle(bundleName);
            if (bundle == null || (staticBundles.Contains(bundleName) && !forceUnload)) {
                return false;
            }
            // Unload(false) leaves objects already taken out of the bundle alive.
            bundle.Unload(false);
            loaded.Remove(bundleName);
            staticBundles.Remove(bundleName);
            return true;
        }
    }
}
