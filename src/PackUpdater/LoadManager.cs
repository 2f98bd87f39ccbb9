/*
 * Starts and watches the game bundle load on behalf of the update screen. A single LoadManager is
 * reached through Instance, which finds one in the scene or creates it. LoadGame makes one
 * PackLoader on first use and subscribes to its three events. Completion and failure are passed on
 * to this class's own delegates. Progress is drawn on UpdatePanelCtrl, and on completion the
 * update panel and I18Updater objects are destroyed before OnLoadCompletted runs.
 */
using UnityEngine;

namespace PackUpdater
{
    /// <summary>
    /// bundle包加载管理
    /// </summary>
    public class LoadManager : MonoBehaviour
    {       
        private PackLoader m_GameLoader;

        public delegate void OnLoadComplettedDelegate();

        public LoadManager.OnLoadComplettedDelegate OnLoadCompletted;

        public delegate void OnLoadFailedDelegate();

        public LoadManager.OnLoadFailedDelegate OnLoadFailed;

        private static LoadManager mInstance;
        private string _loadHint;

        public static LoadManager Instance
        {
            get
            {
                // Looks for an existing component first, so a LoadManager placed in the scene is
                // reused rather than duplicated.
                if (mInstance == null)
                {
                    mInstance = FindObjectOfType(typeof(LoadManager)) as LoadManager;

                    if (mInstance == null)
                    {
                        GameObject obj = new GameObject("LoadManager");
                        mInstance = obj.AddComponent(typeof(LoadManager)) as LoadManager;
                    }
                }
                return mInstance;
            }
        }

        void Awake()
        {
            // Covers the case where the component exists before Instance is first read.
            mInstance = this;
        }

        public void LoadGame()
        {
            // The loader and its subscriptions are set up only once, so repeated calls restart
            // loading without adding handlers twice.
            if (m_GameLoader == null)
            {
                GameObject obj = new GameObject("PackLoader");
                m_GameLoader = obj.AddComponent(typeof(PackLoader)) as PackLoader;
                m_GameLoader.OnLoadCompletted += new PackLoader.OnLoadComplettedDelegate(_OnLoadCompletted);
                m_GameLoader.OnLoadFailed += new PackLoader.OnLoadFailedDelegate(_OnLoadFailed);
                m_GameLoader.OnLoadProgress += new PackLoader.OnLoadProgressDelegate(OnLoadProgress);
            }
            m_GameLoader.StartLoad(UpdateUtil.LocalResDataURL,UpdateUtil.LocalLoadFilePath);
        }
        void _OnLoadFailed()
        {            
            if (OnLoadFailed != null)
            {
                OnLoadFailed();
            }

        }

        void _OnLoadCompletted()
        {
            // The update UI is torn down before listeners run, so they start from a scene without
            // it.
            Destroy(UpdatePanelCtrl.Instance.gameObject);
            Destroy(I18Updater.Instance.gameObject);
            if (OnLoadCompletted != null)
            {
                OnLoadCompletted();
            }
            UpdateUtil.ChannelQuitGame = false;
        }

        

        void OnLoadProgress(float progress,int nCompleteCount,int nTotal)
        {
            UpdatePanelCtrl.Instance.ShowProgress(I18Updater.Instance.GetProp("updater.Load"));
            // The leading 0 and the argument order here follow OnupdateProgress's own parameter
            // list.
            UpdatePanelCtrl.Instance.OnupdateProgress(0,progress, nTotal, nCompleteCount);
        }

        void OnDestroy()
        {
            // Clearing the static lets Instance find or create a new component after this one is
            // destroyed.
            mInstance = null;
        }
    }

}
