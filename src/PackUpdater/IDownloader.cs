using System;

namespace PackUpdater
{   
    /// <summary>
    /// Failure codes, presumably passed as the int failFlag of UpdateUtil.OnUpdateFailedDelegate.
    /// </summary>
    public enum UpdateFailed
    {
        UNKNOWN = 0,
        NEED_MANUAL_UPDATE = 1,
        FILE_DOWNLOAD_FAILED = 2
    }


    /// <summary>
    /// Init is expected before DownLoad; the id passed to DownLoad lets progress callbacks be
    /// matched to a request.
    /// </summary>
    public interface IDbDownLoad
    {
        /// <summary>
        /// 监听下载进度
        /// </summary>
        void AddListener(Action<int, float, int, string> onProgress);

        /// <summary>
        /// 初始化 ,设置本地存储路径，
        /// </summary>
        /// <param name="maxThreadCount">同时下载的最大数量</param>
        void Init(int maxThreadCount, string localDir);

        /// <summary>
        /// 下载指定的URl文件
        /// </summary>
        void DownLoad(int id, string urlPath, string fileName);

        /// <summary>
        /// 关闭
        /// </summary>
        void Close();
    }
}
