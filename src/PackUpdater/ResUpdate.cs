/*
 * Brings local resource bundles up to date with a server. StartUpdate runs the UpdateFile
 * coroutine, which fetches the server config, version files and bundle list. _CheckVersion then
 * decides between finishing, offering a manual app update or downloading. Downloads go through
 * IDbDownLoad into a ResTemp folder, and OnDownLoadProgress records per-file progress in
 * _fileStartsDic and sets flags. Update polls those flags each frame. It shows errors, or it moves
 * finished files and version lists into place and then raises OnUpdateCompletted. serverFileDic
 * and clientFileDic hold the parsed server and local lists shared by these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

namespace PackUpdater
{

    /// <summary>
    /// bundle包下载管理
    /// </summary>
    public class ResUpdate : MonoBehaviour
    {

        /// <summary>
        /// Set by _OnUpdateCompletted and _OnUpdateFailed; no shown code reads it.
        /// </summary>
        public enum UpdateResult
        {

            UPDATE_RESULT_NONE,

            UPDATE_RESULT_FAILED,

            UPDATE_RESULT_SUCCESSED

        }

        /// <summary>
        /// Possible results of _CheckVersion, and the case labels UpdateFile switches on.
        /// </summary>
        public const int CHECK_VERSION_LASTEST_VERSION = 1;
        public const int CHECK_VERSION_FORCE_AUTO_UPDATE = 2;
        public const int CHECK_VERSION_FORCE_MANUAL_UPDATE = 3;

        public UpdateUtil.OnUpdateComplettedDelegate OnUpdateCompletted;

        public UpdateUtil.OnUpdateFailedDelegate OnUpdateFailed;

        public UpdateUtil.OnUpdateProgressDelegate OnUpdateProgress;


        private WWW m_FileWWW;

        private int m_nFileCount;

        private int m_nComplettedCount;

        private bool _isComplete;

        /// <summary>
        /// Download id to progress record, rebuilt by CheckDownloadFiles; ids start at 1.
        /// </summary>
        private Dictionary<int, DownFileStart> _fileStartsDic;

        /// <summary>
        /// Passed to the manual update dialog; _CheckVersion sets it true when the local resource
        /// version is at or above the server's minimum auto-update version.
        /// </summary>
        private bool _isNotUpdate = false;

        private ResUpdate.UpdateResult m_nUpdateResult;

        private IDbDownLoad _testDl;

        private VersionData LocalVersion;

        private VersionData ServerVersion;

        private AppInfo LocalAppInfo;

        private AppVersionData ServerAppVersion;

        private ServerUpdateData ServerUpdateConfig;

        /// <summary>
        /// Holds the start time of the latest StartUpdate call.
        /// </summary>
        private float t;

        /// <summary>
        /// True while downloads are running; gates the per-frame progress display.
        /// </summary>
        private bool _isUpdater = false;

        private bool _isError;

        private string _error;

        Dictionary<string, BundleVersion> serverFileDic = new Dictionary<string, BundleVersion>();

        Dictionary<string, BundleVersion> clientFileDic = new Dictionary<string, BundleVersion>();

        public void StartUpdate()
        {
            // Called again by OnNewLoadLevel after a download error, so the whole check starts
            // over.
            t = Time.realtimeSinceStartup;
            Debug.Log(I18Updater.Instance.GetProp("updater.Down"));
            StartCoroutine(UpdateFile());
        }

        void Update()
        {
            // The download callback only sets flags, and the UI and file work happen here in
            // Update.
            if (_isError)
            {
                _isError = false;
                _isComplete = false;
                _isUpdater = false;
                UpdateMsgBox.Instance.OnOkPressed = OnNewLoadLevel;
                // Pressing OK runs StartUpdate again through OnNewLoadLevel.
                UpdateMsgBox.Instance.Show(_error, "更新", "重新下载");
            }
            if (_isComplete)
            {
                _isComplete = false;
                _isUpdater = false;

                Debug.Log("Resource downloading complete - Moveing files - <" + UpdateUtil.LocalTempPath + "bundle_version.txt> ======> <" + UpdateUtil.LocalFileListPath + ">");
                // Bundles are moved before the version lists are copied, so the lists only advance
                // once the files are in place.
                ResTempMove();
                Debug.Log("Moveing resource files finished.");
                File.Copy(UpdateUtil.LocalTempPath + "bundle_version.txt", UpdateUtil.LocalFileListPath, true);

                File.Copy(UpdateUtil.LocalTempPath + "version.txt", UpdateUtil.LocalVersionFilePath, true);
                // Puts the new version.txt inside ResTemp too, so CheckTempVersion on a later run
                // compares against the version just installed.
                System.IO.File.Copy(UpdateUtil.LocalTempPath + "version.txt", UpdateUtil.LocalUpdateDataPath + "/ResTemp/version.txt", true);
                Debug.Log("Moveing version files finished. OnUpdateCompletted() Begin.");
                OnUpdateCompletted();
                Debug.Log("OnUpdateCompletted() End.");
            }
            // Returns before reading _fileStartsDic, which is null until CheckDownloadFiles runs.
            if (!_isUpdater) return;
            float prog = _fileStartsDic.Sum((downFileStart => downFileStart.Value.Prog));
            // Mean of the per-file fractions, e.g. four files at 1, 1, 0.5 and 0 give 2.5 / 4 =
            // 0.625, shown as "62.50%".
            UpdatePanelCtrl.Instance.OnupdateProgress(prog / m_nFileCount,(prog /m_nFileCount).ToString("0.00%") );
        }

        void OnNewLoadLevel()
        {
            StartUpdate();
        }

        void _OnUpdateCompletted()
        {
            this.m_nUpdateResult = ResUpdate.UpdateResult.UPDATE_RESULT_SUCCESSED;
            if (OnUpdateCompletted != null)
            {
                OnUpdateCompletted();
            }
        }

        void _OnUpdateFailed(int failFlag, string error)
        {
            this.m_nUpdateResult = ResUpdate.UpdateResult.UPDATE_RESULT_FAILED;
            if (OnUpdateFailed != null)
            {
                // The flag passed on is always 0, whatever failFlag holds.
                OnUpdateFailed(0, error);
            }
        }

        private string MakeAppVersionFilename(string appVersionFilename, string channelId)
        {
            string tempFilename = appVersionFilename.Replace("{PackageName}", channelId);
            return tempFilename;
        }

        IEnumerator UpdateFile()
        {
            //确保下载目录存在，不然无法存放文件
            if (!Directory.Exists(UpdateUtil.LocalResDataPath))
            {
                // The download directory and two empty list files are created up front, so the
                // later local reads of these files have a file to open.
                Directory.CreateDirectory(UpdateUtil.LocalResDataPath);
            }
            //对于ResData/版本文件如果丢失，自动产生一个空文件
            if (!File.Exists(UpdateUtil.LocalFileListPath))
            {
                File.Create(UpdateUtil.LocalFileListPath).Close();
            }
            if (!File.Exists(UpdateUtil.LocalVersionFilePath))
            {
                File.Create(UpdateUtil.LocalVersionFilePath).Close();
            }
            //获取服务器端的版本文件
            WWW www = new WWW(UpdateUtil.ServerUpdateFileURL + "?db=" + UnityEngine.Random.RandomRange(0, 10000));
            yield return www;
            if (www.error != null)
            {
                Debug.LogError(UpdateUtil.ServerUpdateFileURL);
                UpdateMsgBox.Instance.Show("Download update file failed! error=" + www.error);
                yield break;
            }

            ServerUpdateConfig = ServerUpdateData.Parse(www.text);
            // Later downloads in CheckDownloadFiles use ServerUpdateConfig.AutoUpdateUrl as their
            // base.
            UpdateConfig.updateAttr["updateserver.update.url"] = ServerUpdateConfig.AutoUpdateUrl;


            www = new WWW(UpdateUtil.LocalVersionFileURL);
            yield return www;
            LocalVersion = VersionData.Parse(www.text);
            LocalAppInfo = UpdateUtil.GetAppInfo();

            string url = UpdateUtil.AutoUpdateURL + "version.txt?db=" + UnityEngine.Random.RandomRange(0, 10000);
            www = new WWW(url);

            yield return www;
            if (www.error != null)
            {
                string errorStr = "Load server version file failed!";
                string urlError = " url is " + www.url;
                Debug.LogError(errorStr + urlError + " error is " + www.error);
                _OnUpdateFailed(0, errorStr + " error is " + www.error);
                yield break;
            }


            ServerVersion = VersionData.Parse(www.text);
            // Kept in the temp folder until Update copies it into place after a finished download.
            SaveFile(www.text, UpdateUtil.LocalTempPath + "version.txt");

            // The app version file is chosen per package, e.g. "app_version/{PackageName}.txt"
            // with the package name in place of the placeholder.
            var appUrl = UpdateUtil.AutoUpdateURL + MakeAppVersionFilename("app_version/{PackageName}.txt", LocalAppInfo.packageName);
            appUrl = appUrl + "?db=" + UnityEngine.Random.RandomRange(0, 10000);
            www = new WWW(appUrl);
            yield return www;
            if (www.error != null)
            {
                var errorStr = "Load server app version file failed!";
                var urlError = " url is " + www.url;
                var error = " error is " + www.error;
                Debug.LogError(errorStr + urlError + error);
                _OnUpdateFailed(0, errorStr + error);
                yield break;
            }

            ServerAppVersion = AppVersionData.Parse(www.text);

            www = new WWW(UpdateUtil.ServerFileListURL + "?db=" + UnityEngine.Random.RandomRange(0, 10000));
            yield return www;
            // Parsed here so _CheckVersion can look for missing files; DownloadFileList fetches
            // and parses it again before downloading.
            serverFileDic = UpdateUtil.ParseBundleVersion(www.text);

            int ret = _CheckVersion();
            switch (ret)
            {
                case CHECK_VERSION_LASTEST_VERSION://最新版本
                    _OnUpdateCompletted();
                    break;
                case CHECK_VERSION_FORCE_MANUAL_UPDATE://强制手动更新
                    UpdateMsgBox.Instance.ShowUpdate(_isNotUpdate, OnclickDown, OnClickQuitDown, I18Updater.Instance.GetProp("Updater.Content"), I18Updater.Instance.GetProp("Updater.BtnOK"), I18Updater.Instance.GetProp("Updater.BtnQuit"));
                    break;
                case CHECK_VERSION_FORCE_AUTO_UPDATE://强制自动更新
                    string networkType = UpdateUtil.GetNetworkType();
                    // A network type of "WIFI" or an empty one starts downloading at once, and any
                    // other type asks the user first.
                    if (networkType == "WIFI" || string.IsNullOrEmpty(networkType))
                    {
                        Debug.Log("db>>>current NetworkType ：" + networkType);
                        yield return StartCoroutine(DownloadFileList());
                    }
                    else
                    {

                        Debug.Log("db>>>current NetworkType ：" + networkType);
                        string obj = I18Updater.Instance.GetProp("Updater.NetworkType") ?? "no language! {0}";
                        UpdateMsgBox.Instance.ShowUpdate(OnclickGoOn, OnClickQuitGame, string.Format(obj, networkType), "确定", "退出");
                    }
                    break;
            }
        }
        //继续未中断更新
        IEnumerator OnclickGoOn()
        {
            UpdateMsgBox.Instance.Hide();
            yield return StartCoroutine(DownloadFileList());
        }
        //退出游戏，取消更新
        void OnClickQuitGame()
        {
            Application.Quit();
        }
        //取消更新，退出游戏
        void OnClickQuitDown()
        {
            UpdateMsgBox.Instance.Hide();
            int ret = CHECK_VERSION_FORCE_AUTO_UPDATE;
            int res;
            res = UpdateUtil.CompareVersion(ServerVersion.Version, LocalVersion.Version);
            if (res < 0)//服务器端版本比本地版本小
            {
                Debug.Log("服务器端版本小于本地版本,无需更新");
                ret = CHECK_VERSION_LASTEST_VERSION;
            }
            else if (res == 0)
            {
                Debug.Log("服务器端版本等于本地版本,检查是否需要first更新");
                bool firstForceUpdate = false;
                foreach (string key in serverFileDic.Keys)
                {
                    if (serverFileDic[key].enable)
                    {
                        // A file counts as missing only when it is in neither the download folder
                        // nor the streaming files.
                        if (!File.Exists(UpdateUtil.LocalResDataPath + key) && //下载目录不存在
                        !UpdateManager.Instance.StreamingFilesExists(key))//内部目录不存在
                        {
                            firstForceUpdate = true;
                            break;
                        }
                    }
                }
                if (firstForceUpdate)
                {
                    ret = CHECK_VERSION_FORCE_AUTO_UPDATE;
                    Debug.Log("first检查完成，需要强制自动更新");
                }
                else
                {
                    ret = CHECK_VERSION_LASTEST_VERSION;
                    Debug.Log("first检查完成，最新版本,无需更新");
                }
            }
            else
            {
                ret = CHECK_VERSION_FORCE_AUTO_UPDATE;
                Debug.Log("有新版本，需要强制自动更新");
            }
            switch (ret)
            {
                case CHECK_VERSION_LASTEST_VERSION:

                    _OnUpdateCompletted();
                    break;

                case CHECK_VERSION_FORCE_AUTO_UPDATE:

                    StartCoroutine(DownloadFileList());
                    break;
                // Not reached, since ret is only ever set to one of the two cases above.
                default:

                    return;
            }
        }
        //重新下载
        void OnclickDown()
        {
            Application.OpenURL(ServerAppVersion.ManualUpdateUrl);
        }
        //生成文件
        void SaveFile(string text, string filePath)
        {
            FileStream sw = new FileStream(filePath, FileMode.Create);
            byte[] data = System.Text.Encoding.UTF8.GetBytes(text);
            sw.Write(data, 0, data.Length);
            sw.Close();
        }

        IEnumerator DownloadFileList()
        {
            WWW www = new WWW(UpdateUtil.ServerFileListURL + "?db=" + UnityEngine.Random.RandomRange(0, 10000));
            yield return www;
            if (www.error != null)
            {
                string errorStr = "Load server file list failed!";
                Debug.LogError(errorStr + " url is " + www.url + " error is " + www.error);
                _OnUpdateFailed(0, errorStr + " error is " + www.error);
                yield break;
            }
            serverFileDic = UpdateUtil.ParseBundleVersion(www.text);
            // Saved to the temp folder and copied over the local list by Update only after every
            // download succeeds.
            SaveFile(www.text, UpdateUtil.LocalTempPath + "bundle_version.txt");
            www = new WWW(UpdateUtil.LocalFileListURL);
            yield return www;

            clientFileDic = UpdateUtil.ParseBundleVersion(www.text);
            // Must run before downloading starts, so temp files from a different server version
            // are removed first.
            CheckTempVersion();

            //初始化
            _testDl = new DbDownLoad();
            // Downloads land in ResTemp, the folder ResTempMove later empties into the data path.
            _testDl.Init(1,UpdateUtil.LocalUpdateDataPath +"/ResTemp/");
            _testDl.AddListener(OnDownLoadProgress);

            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                // Keeps the screen on during downloads on Android.
                UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
            }
            yield return StartCoroutine(CheckDownloadFiles());
        }

        void OnDownLoadProgress(int id, float pro, int flag, string error)
        {
            // Any failed file sets the error flag; Update then shows the retry dialog.
            if (flag == (int)DbDownLoad.Flagnum.No)
            {
                _isError = true;
                _error = error;
                return;
            }
            if (_fileStartsDic.ContainsKey(id))
            {
                DownFileStart tempFileStart = _fileStartsDic[id];
                if (flag == (int)DbDownLoad.Flagnum.Ok)
                {
                    // A finished file counts as full progress whatever fraction was last reported.
                    tempFileStart.Prog = 1;
                    m_nComplettedCount++;
                }
                else
                {
                    tempFileStart.Prog = pro;
                }
                tempFileStart.Flag = flag;
            }
            // Also checked for ids not in the table.
            if (m_nComplettedCount == m_nFileCount)
            {
                _isComplete = true;
                Debug.Log("OnDownLoadProgress() - Download finished.");
            }
        }

        IEnumerator CheckDownloadFiles()
        {
            UpdatePanelCtrl.Instance.ShowProgress(I18Updater.Instance.GetProp("updater.Down"));
            _fileStartsDic = new Dictionary<int, DownFileStart>();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string path in serverFileDic.Keys)
            {
                // Null and disabled entries are never downloaded.
                if (serverFileDic[path] == null || !serverFileDic[path].enable) continue;

                //本地没有这个文件，或者服务器的文件和客户端的不一样，这时需要下载
                if (!clientFileDic.ContainsKey(path) || !clientFileDic[path].md5.Equals(serverFileDic[path].md5))
                {
                    dic.Add(path, "");
                }
                // 内部存储目录判断：数据目录和streamingAssets中都不存在时需要下载
                else if (!Application.isEditor && !File.Exists(UpdateUtil.LocalResDataPath + path) && !UpdateManager.Instance.StreamingFilesExists(path))
                {
                    Debug.Log(UpdateUtil.LocalResDataPath + path);
                    dic.Add(path, "");
                }
            }

            // Fixes the total that OnDownLoadProgress counts finished files against.
            m_nFileCount = dic.Count;
            m_nComplettedCount = 0;
            if (m_nFileCount > 0)
            {
                _isUpdater = true;
                int id = 0;
              
                foreach (var s in dic.Keys)
                {
                    id++;
                    // Each entry starts with no progress and the No flag, until the downloader
                    // reports on that id.
                    _fileStartsDic[id] = new DownFileStart {Id = id,Prog = 0,Flag = (int)DbDownLoad.Flagnum.No  };
                    _testDl.DownLoad(id,ServerUpdateConfig.AutoUpdateUrl, s);
                }
            }
            else
            {
                // With nothing to download, only the version file is updated. The bundle list in
                // the temp folder is not copied, and OnUpdateCompletted is called directly.
                System.IO.File.Copy(UpdateUtil.LocalTempPath + "version.txt", UpdateUtil.LocalVersionFilePath, true);
                Debug.Log("No need to download files. OnUpdateCompletted() Begin.");
                OnUpdateCompletted();
                Debug.Log("OnUpdateCompletted() End.");
            }
            yield return 0;
        }

        /// <summary>
        /// Loads each server-listed bundle from the data path and instantiates every object in it.
        /// Unload(false) frees the bundle but keeps those objects.
        /// </summary>
        IEnumerator LoadAllAssets()
        {
            string filePath = "";
            foreach (string key in serverFileDic.Keys)
            {
                filePath = UpdateUtil.LocalResDataPath + key;
                WWW www = new WWW(UpdateUtil.Path2Url(filePath));
                yield return www;
                AssetBundle bundle = www.assetBundle;
                if (bundle)
                {
                    UnityEngine.Object[] objs = bundle.LoadAll();
                    foreach (UnityEngine.Object o in objs)
                    {
                        UnityEngine.Object.Instantiate(o);
                    }
                    bundle.Unload(false);
                }
            }
        }
        /// <summary>
        /// The checks run in order, and the first match wins. A newer app version means a manual
        /// update, whatever the resources. Then any enabled file missing locally means an auto
        /// update. Then a newer resource version means an auto update, and otherwise nothing is
        /// needed.
        /// </summary>
        int _CheckVersion()
        {
            if (UpdateUtil.CompareVersion(ServerAppVersion.CurrentAppVersion, LocalAppInfo.versionName) > 0)
            {
                Debug.Log("需要强制手动更新了！");
                _isNotUpdate = UpdateUtil.CompareVersion(ServerAppVersion.AutoUpdateMinVersion, LocalVersion.Version) <= 0;
                return CHECK_VERSION_FORCE_MANUAL_UPDATE;
            }
            if (serverFileDic.Keys.Where(key => serverFileDic[key].enable).Any(key => !File.Exists(UpdateUtil.LocalResDataPath + key) && //下载目录不存在
            !UpdateManager.Instance.StreamingFilesExists(key)))//内部目录不存在
            {
                Debug.Log("需要更新");
                return CHECK_VERSION_FORCE_AUTO_UPDATE;
            }
            if (UpdateUtil.CompareVersion(ServerVersion.Version, LocalVersion.Version) > 0)
            {
                Debug.Log("需要强制自动更新");
                return CHECK_VERSION_FORCE_AUTO_UPDATE;
            }
            else
            {
                Debug.Log("最新版本,无需更新");
                return CHECK_VERSION_LASTEST_VERSION;
            }
        }
        //检查ResTemp緩存下載目錄中的文件有無被修改過
        private void CheckTempVersion()
        {
            if (!System.IO.Directory.Exists(UpdateUtil.LocalUpdateDataPath + "/ResTemp/"))
            {
                System.IO.Directory.CreateDirectory(UpdateUtil.LocalUpdateDataPath + "/ResTemp/");
                return;
            }

            // With no cached version file or an empty one, cached files are left in place.
            if (!System.IO.File.Exists(UpdateUtil.LocalUpdateDataPath + "/ResTemp/version.txt")) return;
            string tempVersionStr = System.IO.File.ReadAllText(UpdateUtil.LocalUpdateDataPath + "/ResTemp/version.txt");
            if (string.IsNullOrEmpty(tempVersionStr)) return;
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            // Reads "key=value" lines into tempDic.
            UpdateUtil.ReadDictionary(tempVersionStr, ref tempDic, '=');

            if (tempDic.ContainsKey("Version"))
            {
                //如果緩存目錄的版本本服務器版本不一致，則清空目錄
                if (UpdateUtil.CompareVersion(tempDic["Version"], ServerVersion.Version) != 0)
                {
                    DelTempSaveFiles();
                }
            }
        }
        /// <summary>
        /// 删除缓存目录中的预下载文件
        /// </summary>
        private void DelTempSaveFiles()
        {
            string[] files = System.IO.Directory.GetFiles(UpdateUtil.LocalUpdateDataPath + "/ResTemp/");
            foreach (string s in files)
            {
                string fileName = System.IO.Path.GetFileName(s);
                // version.txt is kept while every other cached file is deleted.
                if (fileName != null && !fileName.Equals("version.txt"))
                {
                    System.IO.File.Delete(s);
                }
            }
        }

        private void OnApplicationQuit()
        {
            if (_testDl == null) return;
            _testDl.Close();
        }
        // 缓存移动到真实目录
        private void ResTempMove()
        {
            string[] files = System.IO.Directory.GetFiles(UpdateUtil.LocalUpdateDataPath + "/ResTemp/");
            foreach (string s in files)
            {
                string fileName = System.IO.Path.GetFileName(s);
                if (fileName != null && !fileName.Equals("version.txt"))
                {
                    // Files go into the data folder by name only and overwrite what is there; each
                    // temp copy is then deleted.
                    System.IO.File.Copy(s, UpdateUtil.LocalResDataPath + System.IO.Path.GetFileName(s), true);
                    System.IO.File.Delete(s);
                }
            }
        }

    }
}
