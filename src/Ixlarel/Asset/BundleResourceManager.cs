/*
 * Answers synchronous loads straight from the asset manager, where a bundle not yet loaded gives
 * null. An asynchronous load puts the dependencies before the named bundle, loads each missing one
 * in that order on AssetLoader's coroutine, then takes the resource from the last bundle and
 * reports it, or an error, to the callback after finishing the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ixlarel.Asset {
    /// <summary>
    /// Gets resources out of the bundles that AssetManager.Instance holds, loading a bundle (and
    /// the bundles it depends on) first when an asynchronous load asks for one not yet loaded.
    /// </summary>
    public class BundleResourceManager : IResourceManager {
        const string EXTEND_ASSET_BUNDLE = ".assetbundle";

        public UnityEngine.Object Load(string bundleName, string assetName) {
            return AssetManager.Instance.GetResource(bundleName, assetName);
        }

        public UnityEngine.Object Load(string assetName) {
            return AssetManager.Instance.GetAsset(assetName);
        }

        public AsyncWork Load(string bundleName, string resourceName, ResourceManager.RSLoadCallbackDelegate callback, object paramObj1 = null, object paramObj2 = null, List<string> dependBundleList = null) {
            return Load(bundleName, resourceName, typeof(UnityEngine.Object), callback, paramObj1, paramObj2, dependBundleList);
        }

        public AsyncWork Load(string bundleName, string resourceName, Type type, ResourceManager.RSLoadCallbackDelegate callback, object paramObj1 = null, object paramObj2 = null, List<string> dependBundleList = null) {
            AssetWork work = new AssetWork();
            // Dependencies come first and the target bundle last; LoadAsync reads the target from
            // the end, and a name listed twice is skipped the second time as already loaded.
            List<string> bundles = new List<string>();
            if (dependBundleList != null) {
                bundles.AddRange(dependBundleList);
            }
            bundles.Add(bundleName);
            AssetLoader.Instance.StartCoroutine(LoadAsync(bundles, resourceName, type, callback, paramObj1, paramObj2, work));
            return work;
        }

        IEnumerator LoadAsync(List<string> bundles, string resourceName, Type type, ResourceManager.RSLoadCallbackDelegate callback, object paramObj1, object paramObj2, AssetWork work) {
            string bundleName = bundles[bundles.Count - 1];
            string error = null;
            foreach (string bundle in bundles) {
                if (AssetManager.Instance.CheckBundleLoaded(bundle)) {
                    continue;
                }
                string url = AssetManager.Instance.DetectBundleUrl(bundle + EXTEND_ASSET_BUNDLE);
                if (url != null) {
                    // Bundles load one at a time, each waiting on the previous work.
                    yield return AssetManager.Instance.LoadBundleAsync(bundle, url);
                }
                // No url, a failed fetch or a disabled bundle all leave it unloaded, which stops
                // the loop; later bundles are not tried and the callback gets a null object.
                if (!AssetManager.Instance.CheckBundleLoaded(bundle)) {
                    error = "Load bundle failed! bundleName=" + bundle;
                    break;
                }
            }
            UnityEngine.Object obj = null;
            if (error == null) {
                obj = AssetManager.Instance.GetResource(bundleName, resourceName, type);
                if (obj == null) {
                    error = "Load resource failed! bundleName=" + bundleName + " resourceName=" + resourceName;
                }
            }
            // The work is done before the callback runs, so code polling it may see it finished
            // before the result is handed over.
            work.Finish();
            if (callback != null) {
                callback(bundleName, resourceName, obj, paramObj1, paramObj2, error);
            }
        }

        public UnityEngine.Object GetResource(string bundleName, string resourceName) {
            return AssetManager.Instance.GetResource(bundleName, resourceName);
        }

        // A resource stays in its bundle until the bundle is unloaded: nothing is held here.
        public void UnLoad(string bundleName, string resourceName) {
        }

        /// <summary>
        /// Like the overload above, does nothing; the type is not used.
        /// </summary>
        public void UnLoad(string bundleName, string resourceName, Type resourceType) {
        }

        public void UnloadDependBundle(string bundleName) {
            // Forced, so a bundle loaded as static goes as well.
            AssetManager.Instance.UnloadBundle(bundleName, true);
        }
    }
}
