/*
 * Boots the app from a Unity component: Awake starts GameLauncher, and a failed startup quits. A
 * successful startup names the asset bundles, makes sure the temp folder exists, subscribes to the
 * load and update events and then runs the version update. When the update completes,
 * VersionManager initializes; on success LoadManager loads the game, and its completion starts the
 * pack launcher with the local launch file. Start separately configures crash reporting and places
 * the background prefab.
 */
using UnityEngine;
using System.IO;
using PackUpdater;
using Ixlarel.FileSystem;
using Ixlarel.Asset;

public class AppLauncher : MonoBehaviour {
    const string BuglyAppIDForIOS = "YOUR_BUGLY_IOS_APP_ID";
    const string BuglyAppIDForAndroid = "YOUR_BUGLY_ANDROID_APP_ID";

    static AppLauncher mInstance = null;
    /// <summary>
    /// Lazily finds an existing component or creates a new "AppLauncher" object, though Awake then
    /// replaces the reference with whichever instance woke last.
    /// </summary>
    public static AppLauncher Instance {
        get {
            if (mInstance == null) {
                mInstance = FindObjectOfType(typeof(AppLauncher)) as AppLauncher;
                if (mInstance == null) {
                    GameObject go = new GameObject("AppLauncher");
                    mInstance = go.AddComponent(typeof(AppLauncher)) as AppLauncher;
                }
            }
            return mInstance;
        }
    }

    void Awake() {
        mInstance = this;

        // inited is per instance and only becomes true after a successful startup.
        if (!inited) {
            Init();
        }
    }

    public PackLauncher m_PackLauncher;

    public GUISkin mySkin;

    public GameObject BackGroundObj;
    GameObject UIRootObj;

    bool CopyFilesCompletted;

    bool inited = false;

    void Start() {
        // Only the iPhone player gets the iOS ID; every other platform, the editor included, gets
        // the Android one.
        DebugManager.SetConfigBeforeInit(Application.platform == RuntimePlatform.IPhonePlayer ? BuglyAppIDForIOS : BuglyAppIDForAndroid, string.Empty, false);

        UIRootObj = GameObject.Find("UI Root");

        if (BackGroundObj != null) {
            // A prefab named "ChannelBackground" is parented under UI Root; any other prefab goes
            // under this object as "MainBackground".
            if (BackGroundObj.gameObject.name.Equals("ChannelBackground")) {
                GameObject localPanel = NGUITools.AddChild(UIRootObj, BackGroundObj);
                localPanel.gameObject.name = "ChannelBackground";
            }
            else {
                GameObject localPanel = NGUITools.AddChild(this.gameObject, BackGroundObj);
                localPanel.gameObject.name = "MainBackground";
            }
        }
    }

    void Init() {
        // If either manager is missing, nothing starts and inited stays false.
        if (AssetManager.Instance == null || ResourceManager.Instance == null)
            return;

        MsgBox.Instance.mySkin = mySkin;
        GameLauncher.Instance.Startup(OnGameLauncherStartup);
    }

    void OnGameLauncherStartup(bool bSuccessed) {
        if (!bSuccessed) {
            CommonUtil.Quit();
            return;
        }

        BeginLauncher();
        inited = true;
    }

    void BeginLauncher() {
        ChannelUtil.ChannelBundleName = string.Empty;

        CommonUtil.SetAssetBundleName("config", "config");
        CommonUtil.SetAssetBundleName("resource", "Resources_UI");
        CommonUtil.SetAssetBundleName("game", "Resources_UI");

        // for update
        LoadManager.Instance.OnLoadCompletted += OnLoadCompletted;
        // create temp file folder if it's not exists
        if (!Directory.Exists(UpdateUtil.LocalTempPath)) {
            Directory.CreateDirectory(UpdateUtil.LocalTempPath);
        }
        // update
        UpdateManager.Instance.OnUpdateCompletted += OnUpdateCompletted;
        // Both handlers are subscribed before the update starts, so no completion event is missed.
        UpdateManager.Instance.UpdateVersion();
    }

    public void OnLoadCompletted() {
        m_PackLauncher.StartLaunch(UpdateUtil.LocalLaunchFilePath);
    }

    public void OnUpdateCompletted() {
        // Init should happen after OnUpdateCompletted();
        VersionManager.Instance.Init(OnLoadBundleVersionConfigCompleted);
    }

    void OnLoadBundleVersionConfigCompleted(bool bSuccessed, string error) {
        // On failure the game is never loaded: the error is shown and its OK quits.
        if (bSuccessed) {
            LoadManager.Instance.LoadGame();
        }
        else {
            UpdateMsgBox.Instance.Show(error, CommonUtil.Quit);
        }
    }

    void OnDestroy() {
        // Clearing the static field makes the next Instance access search or create again.
        mInstance = null;
        UIRootObj = null;
        BackGroundObj = null;
    }
}
