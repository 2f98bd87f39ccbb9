/*
 * Runs the startup update as a chain of steps driven from Update. Each step's call or coroutine
 * reports success through OnUpdateVersionStepCompleted, which picks the following step and stores
 * it in m_NextStep for the next frame. The chain loads localisation, compares the packaged version
 * with the local one, and may purge stale local resources and recopy config files. It then reads
 * update_cfg.txt into the shared UpdateConfig.updateAttr, reads the streaming file list, and
 * finally starts ResUpdate or reports completion at once when updates are disabled. A step that
 * fails shows or logs an error and sets no next step, so the chain halts there.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace PackUpdater
{
    public class UpdateConfig
    {
        /// <summary>
        /// Static key/value map filled by ReadUpdateConfig and later read by StartAutoUpdate; its
        /// keys are the UpdateConst config keys.
        /// </summary>
        public static Dictionary<string, string> updateAttr = new Dictionary<string, string>();
    }

    public class UpdateConst
    {
        //update_cfg.txt增加如下配置项
        public const string SERVER_RES_URL = "updateserver.update.url";							//增加表示资源服务器的URL
        /// <summary>
        /// Only the exact value "false" disables updating; any other value keeps the server URL and
        /// the ResUpdate run.
        /// </summary>
        public const string UPDATE_ENABLE = "update.enable";
        public const string CHANNEL_ID = "channel.id";

        //更新配置文件相对路径
        public const string CONFIG_RELATIVE_PATH = "/Config/";
        //version.txt
        public const string VERSION_FILE_NAME = "version.txt";
        //本地手机系统原生应用的version
        public const string APP_VERSION_FILE_NAME = "app_version.txt";
        //服务器上原生应用的version
        public const string SERVER_APP_VERSION_FILE_NAME = "app_version/{PackageName}.txt";
        //load.xml
        public const string LOAD_FILE_NAME = "load.xml";
        //bundle_version.txt
        public const string LIST_FILE_NAME = "bundle_version.txt";
        //server_update.txt
        public const string SERVER_UPDATE_FILE_NAME = "server_update.txt";
        //launch.xml
        public const string LAUNCH_FILE_NAME = "launch.xml";
        //i18.txt
        public const string I18_FILE_NAME = "i18.txt";

        //更新资源文件相对路径(在WWW目录下)
        public const string RES_TEMP = "/ResTemp/";  // 不建议使用
    }

    internal class UpdateStepResult
    {
        public int CheckOriginal = 0;
    }

    public class UpdateManager : MonoBehaviour
    {
        #region 成员变量
        public UpdateUtil.OnUpdateComplettedDelegate OnUpdateCompletted;
        public UpdateUtil.OnUpdateFailedDelegate OnUpdateFailed;
        private ResUpdate resUpdate = null;

        /// <summary>
        /// ui资源
        /// </summary>
        public GUISkin theSkin = null;

        private delegate void UpateStepDelegate();

        /// <summary>
        /// 更新步骤
        /// </summary>
        public enum UpdateStep
        {
            /// <summary>
            /// NONE means no step is pending. The order of the steps comes from the switch in
            /// OnUpdateVersionStepCompleted, not from the order of these values.
            /// </summary>
            NONE,

            LOAD_I18N_CONFIG,

            CHECK_VERSION_FOR_ORIGINAL,

            FLUSH_LOCAL_RES_FILES,

            COPY_CONFIG_FILES,

            READ_UPDATE_CONFIG,

            READ_STREAMING_FILE_LIST,

            START_AUTO_UPDATE,
        }

        /// <summary>
        /// 各步骤结果
        /// </summary>
        private UpdateStepResult m_UpdateStepResult;

        /// <summary>
        /// 下一步
        /// </summary>
        private UpdateStep m_NextStep = UpdateStep.NONE;

	    /// <summary>
	    /// 单例
	    /// </summary>
	    private static UpdateManager mInstance;
	    /// <summary>
	    /// Returns the existing component from the scene, or creates a host GameObject with one.
	    /// OnDestroy clears the cache so the lookup runs again.
	    /// </summary>
	    public static UpdateManager Instance
	    {
	        get
	        {
	            if (mInstance == null)
	            {
	                mInstance = FindObjectOfType(typeof(UpdateManager)) as UpdateManager;

	                if (mInstance == null)
	                {
	                    GameObject obj = new GameObject("UpdateManager");
	                    mInstance = obj.AddComponent(typeof (UpdateManager)) as UpdateManager;
	                }
	            }

	            return mInstance;
	        }
	    }

        /// <summary>
        /// 当前流文件列表
        /// </summary>
        public List<string> StreamingFiles = new List<string>();
        #endregion

        void Update()
        {
            // The dialog's confirm button quits the application and its other button only hides
            // the box.
            if (Input.GetKeyDown(KeyCode.Escape) && UpdateUtil.ChannelQuitGame)
            {
                UpdateMsgBox.Instance.ShowUpdate(true, OnQuitGame, OnCancel, I18Updater.Instance.GetProp("Updater.QuitGame"), I18Updater.Instance.GetProp("Updater.OK"), I18Updater.Instance.GetProp("Updater.QuitGame"));
            }
            if (m_NextStep != UpdateStep.NONE)
            {
                UpdateStep step = m_NextStep;
                // Clearing before dispatch matters because a step can finish without yielding;
                // FlushLocalResData with no local list, or StartAutoUpdate, then sets m_NextStep
                // inside this call, and clearing afterwards would lose that value.
                m_NextStep = UpdateStep.NONE;
                DoUpdateVersionStep(step);
            }
        }

        void OnCancel()
        {
            UpdateMsgBox.Instance.Hide();
        }

        #region VersionChecker
        public void UpdateVersion()
        {
            UnityEngine.Debug.LogError("db>>>>开始开始");
            UpdateUtil.ChannelQuitGame = true;
            // Only queues the first step; it actually runs on the next Update.
            m_NextStep = UpdateStep.LOAD_I18N_CONFIG;
        }

        void OnQuitGame()
        {
            Application.Quit();
        }

        void OnUpdateVersionStepFailed(UpdateStep Step, string err)
        {
            Debug.LogError("UpdateVersion Setp: " + Step + " Err: " + err);
            UpdateMsgBox.Instance.Show(err);
        }

        public void OnUpdateVersionStepCompleted(UpdateStep Step, object paramObj = null)
        {
            UpdateStep step = UpdateStep.NONE;
            // START_AUTO_UPDATE, NONE and unlisted results leave step at NONE, which ends the
            // chain.
            switch (Step)
            {
                case UpdateStep.LOAD_I18N_CONFIG:
                    {
                        // Without a network the chain stops here, and the dialog's button quits
                        // the game.
                        if (Application.internetReachability == NetworkReachability.NotReachable)
                        {
                            step = UpdateStep.NONE;
                            UpdateMsgBox.Instance.ShowUpdate(OnQuitGame, I18Updater.Instance.GetProp("Updater.IsNetwork"), I18Updater.Instance.GetProp("Updater.OK"));
                        }
                        else
                        {
                            step = UpdateStep.CHECK_VERSION_FOR_ORIGINAL;
                        }
                        break;
                    }

                case UpdateStep.CHECK_VERSION_FOR_ORIGINAL:
                    {
                        // paramObj must hold a CheckVersionForOriginalResult, because unboxing a
                        // null or a different type throws.
                        CheckVersionForOriginalResult res = (CheckVersionForOriginalResult)paramObj;
                        switch (res)
                        {
                            case CheckVersionForOriginalResult.VERSION_NORMAL:
                                step = UpdateStep.READ_UPDATE_CONFIG;
                                break;

                            case CheckVersionForOriginalResult.LOCAL_VERSION_NOTFOUND:
                            // A missing local version, or a packaged version newer than the local
                            // one, purges local resources and recopies configs. VERSION_NORMAL
                            // skips straight to reading update_cfg.txt.
                            case CheckVersionForOriginalResult.GREATER_THAN_LOCAL_VERSION:
                                step = UpdateStep.FLUSH_LOCAL_RES_FILES;
                                break;
                        }
                        break;
                    }

                case UpdateStep.FLUSH_LOCAL_RES_FILES:
                    {
                        step = UpdateStep.COPY_CONFIG_FILES;
                        break;
                    }

                case UpdateStep.COPY_CONFIG_FILES:
                    {
                        step = UpdateStep.READ_UPDATE_CONFIG;
                        break;
                    }

                case UpdateStep.READ_UPDATE_CONFIG:
                    {
                        step = UpdateStep.READ_STREAMING_FILE_LIST;
                        break;
                    }

                case UpdateStep.READ_STREAMING_FILE_LIST:
                    {
                        step = UpdateStep.START_AUTO_UPDATE;
                        break;
                    }
            }

            //下一步
            m_NextStep = step;
        }
        
        private void DoUpdateVersionStep(UpdateStep Step)
        {
            switch (Step)
            {
                case UpdateStep.LOAD_I18N_CONFIG:
                    {
                        I18Updater.Instance.I18Init();
                        break;
                    }

                case UpdateStep.CHECK_VERSION_FOR_ORIGINAL:   //先检查原始包版本并做替换
                    {
                        StartCoroutine(CheckVersionForOriginal());
                        break;
                    }

                case UpdateStep.FLUSH_LOCAL_RES_FILES:
                    {
                        StartCoroutine(FlushLocalResData());
                        break;
                    }

                case UpdateStep.COPY_CONFIG_FILES:
                    {
                        StartCoroutine(CopyConfigFiles());
                        break;
                    }

                case UpdateStep.READ_UPDATE_CONFIG:
                    {
                        StartCoroutine(ReadUpdateConfig());
                        break;
                    }

                case UpdateStep.READ_STREAMING_FILE_LIST:
                    {
                        StartCoroutine(ReadStreamingFilelist());
                        break;
                    }

                case UpdateStep.START_AUTO_UPDATE:
                    {
                        StartAutoUpdate();
                        break;
                    }
            }
        }

        IEnumerator ReadUpdateConfig()
        {
            string filePath = UpdateUtil.Path2Url(Application.streamingAssetsPath + UpdateConst.CONFIG_RELATIVE_PATH + "update_cfg.txt");

            WWW www = new WWW(filePath);
            yield return www;

            if (www.error != null)
            {
                UpdateMsgBox.Instance.Show("read update config failed! " + www.error);
            }
            else
            {
                UpdateUtil.ReadDictionary(www.text, ref UpdateConfig.updateAttr, '=');

                // The dictionary indexer throws KeyNotFoundException if update_cfg.txt lacks this
                // key or SERVER_RES_URL.
                if (UpdateConfig.updateAttr[UpdateConst.UPDATE_ENABLE] != "false")
                {
                    AssetManager.Instance.SetUpdateServerUrl(UpdateConfig.updateAttr[UpdateConst.SERVER_RES_URL]);
                }

                // Reached only on a successful read; a read error shows a box and the chain stops.
                OnUpdateVersionStepCompleted(UpdateStep.READ_UPDATE_CONFIG);
            }
        }

        IEnumerator ReadStreamingFilelist()
        {
            string filePath = UpdateUtil.Path2Url(Application.streamingAssetsPath + "/filelist.txt");

            WWW www = new WWW(filePath);
            yield return www;

            if (www.error != null)
            {
                Debug.LogError("read streaming file list failed! " + www.error);
                UpdateMsgBox.Instance.Show("read streaming file list failed! " + www.error);
            }
            else
            {
                // The same raw text goes both to this component's list and to AssetManager.
                SetStreamingFileList(www.text);
                AssetManager.Instance.SetStreamingFileList(www.text);
                OnUpdateVersionStepCompleted(UpdateStep.READ_STREAMING_FILE_LIST);
            }
            yield return null;
        }

        void StartAutoUpdate()
        {
            // ResUpdate is created once and its callbacks forward to this class's delegates, so
            // repeated calls reuse the same instance.
            if (resUpdate == null)
            {
                GameObject updateGo = new GameObject("ResUpdate");
                resUpdate = updateGo.AddComponent(typeof(ResUpdate)) as ResUpdate;
                resUpdate.OnUpdateCompletted += _OnUpdateCompletted;
                resUpdate.OnUpdateFailed += _OnUpdateFailed;
            }

            // Same "false" rule as ReadUpdateConfig; with updating disabled, completion is
            // reported without contacting the server.
            if (UpdateConfig.updateAttr[UpdateConst.UPDATE_ENABLE] == "false")
            {
                _OnUpdateCompletted();
            }
            else
            {
                resUpdate.StartUpdate();
            }
        }
        #endregion

        #region IEvent
        public void _OnUpdateCompletted()
        {
            if (OnUpdateCompletted != null)
            {
                OnUpdateCompletted();
            }
        }

        /// <summary>
        /// Without a handler the failure goes to a message box, for example "Error(3): timeout" for
        /// flag 3.
        /// </summary>
        public void _OnUpdateFailed(int failFlag, String error)
        {
            if (OnUpdateFailed != null)
            {
                OnUpdateFailed(failFlag, error);
            }
            else
            {
                UpdateMsgBox.Instance.Show("Error(" + failFlag + "): " + error);
            }
        }

        public void _OnUpdateProgress(long lFileBytes, float fCurPercent, int nCount, int nComplettedCount)
        {

        }
        #endregion

        IEnumerator CheckVersionForOriginal()
        {
            // 原始包版本路径
            string originalVersion = UpdateUtil.Path2Url(UpdateUtil.OriginalConfigDataPath + UpdateConst.VERSION_FILE_NAME);
            WWW www = new WWW(originalVersion);
            yield return www;

            if (www.error != null) //原始包或解压失败
            {
                String message = "CheckVersionForOriginal load file failed!";
                String urlInfo = " url is " + originalVersion;
                String errorInfo = " error is " + www.error;

                UnityEngine.Debug.LogError(message + urlInfo + errorInfo);
                OnUpdateVersionStepFailed(UpdateStep.CHECK_VERSION_FOR_ORIGINAL, message + errorInfo);
            }
            else
            {
                VersionData originalVersionData = VersionData.Parse(www.text);
                www = null;

                // 本地版本路径
                www = new WWW(UpdateUtil.LocalVersionFileURL);
                yield return www;
                if (www.error != null) // 本地没有version，需要替换
                {
                    OnUpdateVersionStepCompleted(UpdateStep.CHECK_VERSION_FOR_ORIGINAL, CheckVersionForOriginalResult.LOCAL_VERSION_NOTFOUND);
                }
                else
                { 
                    // 本地读取，比较后再决定是否更新
                    VersionData localVersionData = VersionData.Parse(www.text);
                    www = null;
                    // A positive result means the packaged version is newer and local data must be
                    // replaced; zero or negative keeps the local data.
                    int compare = UpdateUtil.CompareVersion(originalVersionData.Version, localVersionData.Version);
                    if (compare > 0)// 需要替换
                    {
                        OnUpdateVersionStepCompleted(UpdateStep.CHECK_VERSION_FOR_ORIGINAL, CheckVersionForOriginalResult.GREATER_THAN_LOCAL_VERSION);
                    }
                    else // 不需要替换
                    {
                        OnUpdateVersionStepCompleted(UpdateStep.CHECK_VERSION_FOR_ORIGINAL, CheckVersionForOriginalResult.VERSION_NORMAL);
                    }
                }
            }
        }

        IEnumerator FlushLocalResData()
        {
            // With no local file list there is nothing to purge, so the step completes
            // synchronously on its first run.
            if (!File.Exists(UpdateUtil.LocalFileListPath))
            {
                OnUpdateVersionStepCompleted(UpdateStep.FLUSH_LOCAL_RES_FILES);
                yield break;
            }

            WWW www = new WWW(UpdateUtil.OriginalFileVersionListURL);
            yield return www;

            // On this error, and the one below, the step is only logged and never completes, so
            // the chain halts.
            if (www.error != null)
            {
                Debug.LogError("FlushLocalResData error=" + www.error);
                www.Dispose();
                www = null;
            }
            else
            {
                // Despite its name, this map holds the entries of the packaged file list read from
                // OriginalFileVersionListURL.
                Dictionary<string, BundleVersion> localFileVersions = UpdateUtil.ParseBundleVersion(www.text);
                www.Dispose();
                www = null;

                www = new WWW(UpdateUtil.LocalFileListURL);
                yield return www;

                if (www.error != null)
                {
                    Debug.LogError("FlushLocalResData error=" + www.error);
                    www.Dispose();
                    www = null;
                }
                else
                {
                    Dictionary<string, BundleVersion> localResVersions = UpdateUtil.ParseBundleVersion(www.text);

                    string originalDataPath = UpdateUtil.OriginalResDataPath;
                    string localDataPath = UpdateUtil.LocalResDataPath;

                    // For each packaged entry that has a local copy, the copy is deleted if the
                    // packaged file exists at the original path, or else if the local list lacks
                    // it or its md5 differs. Local files not in the packaged list are never
                    // touched.
                    foreach (var item in localFileVersions)
                    {
                        if (File.Exists(localDataPath + item.Key))
                        {
                            if (File.Exists(originalDataPath + item.Key))
                            {
                                File.Delete(localDataPath + item.Key);
                            }
                            else if (!localResVersions.ContainsKey(item.Key) || localResVersions[item.Key].md5 != item.Value.md5)
                            {
                                File.Delete(localDataPath + item.Key);
                            }
                        }
                    }

                    www.Dispose();
                    www = null;

                    OnUpdateVersionStepCompleted(UpdateStep.FLUSH_LOCAL_RES_FILES);
                }
            }
        }

        IEnumerator CopyConfigFiles()
        {
            //从原始包拷贝到本地文件夹
            String originalPath = UpdateUtil.OriginalConfigDataPath;
            String localPath = UpdateUtil.LocalConfigDataPath;

            // CreateDirectory is only attempted when the directory is missing, so existing config
            // files stay until overwritten below.
            if (!Directory.Exists(localPath))
            {
                Directory.CreateDirectory(localPath);
            }

            // The four config files that are overwritten from the package on every run of this
            // step.
            List<string> source = new List<string>();
            source.Add(UpdateConst.LOAD_FILE_NAME);
            source.Add(UpdateConst.VERSION_FILE_NAME);
            source.Add(UpdateConst.LIST_FILE_NAME);
            source.Add(UpdateConst.LAUNCH_FILE_NAME);

            foreach (string filename in source)
            {
                if (UnityEngine.Application.isEditor)
                {
                    // Overwrites any existing copy.
                    File.Copy(originalPath + filename, localPath + filename, true);
                    continue;
                }
                else
                {
	                // Android中资源不能作为文件流访问，必须先使用WWW类做下载或Copy等操作后才能使用文件流访问资源。
	                // 所以上面的那句File.Copy代码只适用于Editor中运行。
	                Debug.Log("Will copy file " + originalPath + filename);
	                String url = UpdateUtil.Path2Url(originalPath + filename);
                    WWW www = new WWW(url);
                    yield return www;

                    if (www.error != null)
                    {
                        Debug.LogError("AppLauncher copy file failed! File name is " + url);
	                    // One failed file aborts the remaining copies and the step never
	                    // completes, so the chain halts.
	                    yield break;
                    }
                    else
                    {
                        byte[] bytes = www.bytes;

                        // 写入本地存储目录
                        FileStream fs = new FileStream(localPath + filename, FileMode.Create);
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Close();
                        fs.Dispose();
                        fs = null;
                        www = null;
                    }
	                
                }
            }

            // Reached only after all four files were copied.
            OnUpdateVersionStepCompleted(UpdateStep.COPY_CONFIG_FILES);
        }
        #region StreamingList
        public void SetStreamingFileList(string text)
        {
            if (text == null)
            {
                Debug.LogError("TextAsset is null");
                return;
            }

            // Splits on '\n' only, so "\r\n" text leaves '\r' on each entry and a trailing newline
            // adds an empty entry. Entries are appended, so a second call duplicates them.
            string[] files = text.Split('\n');
            foreach (string file in files)
            {
                this.StreamingFiles.Add(file);
            }
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive string comparison.
        /// </summary>
        public bool StreamingFilesExists(string fileName)
        {
            foreach (string file in StreamingFiles)
            {
                if (file.Equals(fileName))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

	    private void OnDestroy()
	    {
		    // Lets a later Instance access find or create a fresh component instead of returning a
		    // destroyed one.
		    mInstance = null;
	    }
    }
}
