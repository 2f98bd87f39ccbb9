using System;
using System.Collections;
using UnityEngine;
using PackUpdater;

namespace Ixlarel.FileSystem {
    /// <summary>
    /// First step of the start: reads the channel settings (Config/game_cfg.txt in the packaged
    /// data) into ScopeHolder.globalAttr.
    /// </summary>
    public class GameLauncher : MonoBehaviour {
        static GameLauncher mInstance = null;
        public static GameLauncher Instance {
            get {
                if (mInstance == null) {
                    mInstance = FindObjectOfType(typeof(GameLauncher)) as GameLauncher;
                    if (mInstance == null) {
                        GameObject go = new GameObject("GameLauncher");
                        mInstance = go.AddComponent(typeof(GameLauncher)) as GameLauncher;
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Calls back true once the settings are read, false when they can't be.
        /// </summary>
        public void Startup(Action<bool> onStartup) {
            StartCoroutine(ReadGameConfig(onStartup));
        }

        IEnumerator ReadGameConfig(Action<bool> onStartup) {
            WWW www = new WWW(UpdateUtil.Path2Url(UpdateUtil.OriginalConfigDataPath + "game_cfg.txt"));
            yield return www;

            if (www.error != null) {
                Debug.LogError("GameLauncher read game config failed! " + www.error);
                onStartup(false);
                yield break;
            }
            UpdateUtil.ReadDictionary(www.text, ref ScopeHolder.globalAttr, '=');
            onStartup(true);
        }

        void OnDestroy() {
            mInstance = null;
        }
    }
}
