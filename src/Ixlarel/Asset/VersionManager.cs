using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PackUpdater;

namespace Ixlarel.Asset {
    /// <summary>
    /// Holds the local bundle list (bundle_version.txt) once the update is over; the asset manager
    /// asks it whether a bundle may be loaded.
    /// </summary>
    public class VersionManager : MonoBehaviour {
        static VersionManager mInstance = null;
        public static VersionManager Instance {
            get {
                if (mInstance == null) {
                    mInstance = FindObjectOfType(typeof(VersionManager)) as VersionManager;
                    if (mInstance == null) {
                        GameObject go = new GameObject("VersionManager");
                        mInstance = go.AddComponent(typeof(VersionManager)) as VersionManager;
                    }
                }
                return mInstance;
            }
        }

        Dictionary<string, BundleVersion> bundleVersions = new Dictionary<string, BundleVersion>();

        public void Init(Action<bool, string> onCompleted) {
            StartCoroutine(LoadBundleVersion(onCompleted));
        }

        IEnumerator LoadBundleVersion(Action<bool, string> onCompleted) {
            WWW www = new WWW(UpdateUtil.LocalFileListURL);
            yield return www;

            if (www.error != null) {
                Debug.LogError("VersionManager load bundle version failed! " + www.error);
                onCompleted(false, www.error);
                yield break;
            }
            bundleVersions = UpdateUtil.ParseBundleVersion(www.text);
            onCompleted(true, null);
        }

        /// <summary>
        /// The entry of a bundle file (e.g. "Resources_UI.assetbundle"), null when it isn't listed.
        /// </summary>
        public BundleVersion GetBundleVersion(string bundleFileName) {
            BundleVersion version;
            return bundleVersions.TryGetValue(bundleFileName, out version) ? version : null;
        }

        void OnDestroy() {
            mInstance = null;
        }
    }
}
