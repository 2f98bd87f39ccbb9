/*
 * Gives the load coroutines one host object: an AssetLoader already in the scene is reused,
 * otherwise one is made and kept across scene loads.
 */
using UnityEngine;

namespace Ixlarel.Asset {
    /// <summary>
    /// Runs the asset and resource managers' loads as coroutines, on its own GameObject.
    /// </summary>
    public class AssetLoader : MonoBehaviour {
        static AssetLoader mInstance = null;
        public static AssetLoader Instance {
            get {
                if (mInstance == null) {
                    mInstance = FindObjectOfType(typeof(AssetLoader)) as AssetLoader;
                    if (mInstance == null) {
                        GameObject go = new GameObject("AssetLoader");
                        DontDestroyOnLoad(go);
                        mInstance = go.AddComponent(typeof(AssetLoader)) as AssetLoader;
                    }
                }
                return mInstance;
            }
        }

        void OnDestroy() {
            // Cleared so the next Instance access finds or makes a new host.
            mInstance = null;
        }
    }
}
