/*
 * Downloads files over HTTP into a local directory with a bounded number of worker threads,
 * reporting progress through a callback as id, progress, flag and message. DownLoad starts a new
 * thread while fewer than the maximum are running and otherwise queues the task; each worker runs
 * its task, then takes queued tasks until the queue is empty and removes itself from the pool.
 * SimpleDownload tries a resuming download and then one from zero; a second failure deletes the
 * file, reports No and sets the quit flag, which stops the workers. Init must run before DownLoad
 * so the limit and directory are set.
 */
using System;
using System.IO;
using System.Net;

namespace PackUpdater
{
    internal class DbDownLoad : IDbDownLoad
    {
        public delegate void DownThreadToolStart(object obj);
        /// <summary>
        /// Values sent as the third progress argument: Ok on completion, No on failure, Loading
        /// while reading.
        /// </summary>
        public enum Flagnum
        {
            Ok = 1,
            No = 2,
            Loading = 3,
            Quit = 4
        }
        /// <summary>
        /// One unit of work: the method to run and its DownLoadData argument.
        /// </summary>
        public class DownTask
        {
            public DownThreadToolStart DownFun;
            public DownLoadData ParamObj;
        }



        /// <summary>
        /// Pool entry pairing a worker thread with the first task it runs.
        /// </summary>
        public class DownThread
        {
            public System.Threading.Thread thread;
            public DownTask task;
        }
        //队列管理
        public DbDownLoad()
        {
            _threadPool = new System.Collections.Generic.List<DownThread>();
            _downsQueue = new System.Collections.Generic.Queue<DownTask>();
            // Default failure text sent by UpdateFailed; Download and ReadData overwrite it with
            // the latest error.
            _errorMsg = I18Updater.Instance.GetProp("Updater.ErrorMsg");
        }


        private int _maxThreadCount;
        private string _localDir;
        /// <summary>
        /// Progress is a 0..1 fraction while loading but 100 on completion.
        /// </summary>
        private Action<int, float, int, string> _onProgressAction;
        private System.Collections.Generic.List<DownThread> _threadPool;
        private System.Collections.Generic.Queue<DownTask> _downsQueue;
        /// <summary>
        /// Set by UpdateFailed or Close and checked by the worker loop and the read loop; nothing
        /// in this class resets it.
        /// </summary>
        private bool _isQuit;
        /// <summary>
        /// Wherever both locks are held, _queueLock is taken before _threadLock.
        /// </summary>
        private object _queueLock = new object();
        private object _threadLock = new object();
        private string _errorMsg;
        public void AddListener(Action<int, float, int, string> onProgress)
        {
            // Delegates combine, so each added listener receives every report.
            _onProgressAction += onProgress;
        }
        public void Init(int maxThreadCount,string localDir)
        {
            // Zero or less makes every task go to the queue, with no worker started to take it.
            _maxThreadCount = maxThreadCount;
            // Joined to file names by plain concatenation, e.g. "cache/" + "a/b.dat" gives
            // "cache/a/b.dat".
            _localDir = localDir;
            if (!Directory.Exists(_localDir))
            {
                Directory.CreateDirectory(_localDir);
            }

        }



        public void DownLoad(int id, string urlPath, string fileName)
        {
            // An empty URL or file name drops the request with no progress report.
            if (string.IsNullOrEmpty(urlPath) || string.IsNullOrEmpty(fileName))
            {
                return;
            }
            var task = new DownTask();
            task.DownFun += SimpleDownload;
            task.ParamObj = new DownLoadData() { Id = id, UrlPath = urlPath, FileName = fileName };
            var count = 0;
            // The count check and the add or the queueing below hold the queue lock, which a worker
            // also holds while it finds the queue empty and leaves the pool, so a queued task
            // always has a worker to take it.
            lock (_queueLock)
            {
                lock (_threadLock)
                {
                    count = _threadPool.Count;
                }
                if (count < _maxThreadCount)
                {
                    var thread = new System.Threading.Thread(ThreadStartFun) { Name = "下载线程：" + id};


                    var downthread = new DownThread() { task = task, thread = thread };
                    lock (_threadLock)
                    {
                        _threadPool.Add(downthread);
                    }
                    // Added to the pool before Start, so the next count includes it and the worker
                    // can remove itself.
                    thread.Start(downthread);

                }
                else
                {
                    _downsQueue.Enqueue(task);
                }
            }
        }
        /// <summary>
        /// Worker loop: runs its first task, then dequeues more; when the queue is empty it leaves
        /// the pool and task stays null, ending the loop.
        /// </summary>
        private void ThreadStartFun(object obj)
        {
            var threadObj = (DownThread)obj;
            try
            {

                var task = threadObj.task;
                while (task != null && _isQuit == false)
                {
                    task.DownFun(task.ParamObj);
                    task = null;
                    lock (_queueLock)
                    {
                        if (_downsQueue.Count > 0)
                        {
                            task = _downsQueue.Dequeue();
                        }
                        else
                        {
                            lock (_threadLock)
                            {
                                _threadPool.Remove(threadObj);
                            }
                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
            }
            finally
            {
                // Runs on every exit, covering exceptions and the quit flag; removing an entry
                // already gone does nothing.
                lock (_threadLock)
                {
                    _threadPool.Remove(threadObj);
                }
            }
        }

        // 简单下载类  
        public void SimpleDownload(object obj)
        {

            var data = obj as DownLoadData;
            if (data==null)
            {
                return;
            }
            var mUrl = data.UrlPath + data.FileName + "?db=" + DateTime.Now.Millisecond;
            var localPath = _localDir + data.FileName;
            // Names resolving outside the download directory, such as ones with "..", are reported
            // as No and skipped without setting the quit flag.
            if (!IsInsideLocalDir(localPath))
            {
                if (_onProgressAction != null)
                {
                    _onProgressAction(data.Id, 0f, (int)Flagnum.No, "文件<" + data.FileName + ">");
                }
                UnityEngine.Debug.LogError("文件路径异常<" + data.FileName + ">");
                return;
            }
            // Creates nested folders for names like "a/b.dat"; if creation fails, No is reported
            // only when a listener is set.
            string localdir = Path.GetDirectoryName(localPath);
            if (localdir != null && !Directory.Exists(localdir))
            {
                try
                {
                    Directory.CreateDirectory(localdir);
                }
                catch (Exception ex) 
                {
                    if (_onProgressAction !=null )
                    {
                        _onProgressAction(data.Id, 0f, (int)Flagnum.No, ex.ToString());
                        UnityEngine.Debug.LogError("目录异常");
                    }
                    return;
                }
                
            }
            // The first pass resumes from any existing file, the second starts from zero; after
            // two failures the file is deleted and the quit flag is set.
            var isUseContinue = true;
            while(true)
            {
                if (Download(mUrl, localPath, data, isUseContinue))
                {
                    _onProgressAction(data.Id, 100, (int)Flagnum.Ok, "complete");
                    return;
                }
                if (!isUseContinue)
                {
                    break;
                }
                isUseContinue = false;
            }
            UpdateFailed(localPath, data.Id, _errorMsg);

        }
        private bool IsInsideLocalDir(string localPath)
        {
            try
            {
                // Full paths are compared by ordinal prefix plus a separator, so a base of "/x/dl"
                // rejects "/x/dl2/f"; any path error counts as outside.
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(_localDir) ? "." : _localDir)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                string fullPath = Path.GetFullPath(localPath);
                return fullPath.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.Ordinal)
                    || fullPath.StartsWith(baseDir + Path.AltDirectorySeparatorChar, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true when the file ends at the expected length; request errors are caught and
        /// give false, and ReadData streams the body.
        /// </summary>
        private bool Download(string url, string savePath, DownLoadData filedata, bool bUseContinue)
        {
            bool result = true;
            string ret;
         
            var myHttpWebRequest = MyHttpClient.DbGetWebRequest(url, out ret);
            WebResponse myHttpWebResponse = null;
            long currentLength = 0;
            long offset = 0;
            // offset is where a resume starts; totalLength becomes offset plus the response
            // length, i.e. the expected final size.
            long totalLength = 0;
            FileStream writer = null;
            try
            {
                // A resume keeps the file, whose length is the offset; a download from zero
                // empties it first. A file that can't be opened fails the attempt.
                if (bUseContinue && File.Exists(savePath))
                {
                    writer = new FileStream(savePath, FileMode.OpenOrCreate, FileAccess.Write);
                    offset = writer.Length;
                    currentLength = writer.Length;
                
                }
                else
                {
                    writer = new FileStream(savePath, FileMode.Create, FileAccess.Write);
                    offset = 0;
                    currentLength = writer.Length;
                }

                LocalDebug("下载地址:" + url);
                myHttpWebResponse = myHttpWebRequest.GetResponse();

                LocalDebug("Headers=" + myHttpWebResponse.Headers);
                totalLength = offset + myHttpWebResponse.ContentLength;

                // For a resume, the first response is dropped and a range request is sent; e.g. a
                // 300-byte partial file of a 1000-byte resource gives a first totalLength of 1300,
                // the range response is 700, totalLength becomes 1000, and writing continues at
                // byte 300.
                if (offset != 0 && totalLength != currentLength)
                {
                    if (myHttpWebResponse != null)
                    {
                        myHttpWebResponse.Close();
                        myHttpWebResponse = null;
                    }
                    if (myHttpWebRequest != null)
                    {
                        myHttpWebRequest.Abort();
                        myHttpWebRequest = null;
                    }

                    myHttpWebRequest = MyHttpClient.DbGetWebRequest(url, out ret);
                    LocalDebug("AddRange=" + offset  + " savePath=" + savePath + " url=" + url);
                    myHttpWebRequest.AddRange((int)offset);
                    writer.Seek(offset, SeekOrigin.Begin);
                    myHttpWebResponse = myHttpWebRequest.GetResponse();
                    totalLength = offset + myHttpWebResponse.ContentLength;
                }
                result = true;
            }
            catch (Exception ex)
            {
                // This receive-failure message still fails the attempt but is neither logged nor
                // stored as the error text.
                if (ex.Message != "Error getting response stream (ReadDone1): ReceiveFailure")
                {
                    UnityEngine.Debug.LogError("下载地址< " + url + " >");
                    UnityEngine.Debug.LogError("文件<" + filedata.FileName + ">" + ex.Message);
                    _errorMsg = "文件<" + filedata.FileName + ">" + ex.Message;
                }
                result = false;
            }
            // A response with nothing left to read leaves totalLength equal to currentLength and
            // counts as success without reading.
            if (result && totalLength != currentLength)
            {
                result=ReadData(myHttpWebResponse, writer, filedata, offset, totalLength);
            }
            // File, response and request are closed on every path, including after a caught error.
            DbClose(writer);
            if (myHttpWebResponse != null)
            {
                myHttpWebResponse.Close();
                myHttpWebResponse = null;
            }
            if (myHttpWebRequest != null)
            {
                myHttpWebRequest.Abort();
                myHttpWebRequest = null;
            }

            return result;
        }
        /// <summary>
        /// currentLength starts at the offset; the result is true only when the written bytes bring
        /// it exactly to totalLength, checked in finally so an exception or quit mid-stream gives
        /// false.
        /// </summary>
        private bool ReadData(WebResponse response, FileStream writer, DownLoadData filedata, long currentLength, long totalLength)
        {
            bool result = false;
            var error ="";
            var stream = Stream.Null;
            try
            {
                stream = response.GetResponseStream();
                // Each 512 KB chunk is written, flushed and reported, then the thread pauses 10
                // ms.
                var array = new byte[512 * 1024];
                var count = 0;
                while ((count = stream.Read(array, 0, array.Length)) > 0&& _isQuit==false)
                {
                    currentLength += count;
                    writer.Write(array, 0, count);
                    DbProgressBar(currentLength, totalLength, filedata.Id,  (int)Flagnum.Loading,error);
                    writer.Flush();
                    System.Threading.Thread.Sleep(10);
                }
                array = null;

            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.Message);
                _errorMsg = ex.ToString();
            }
            finally
            {
                if (currentLength == totalLength)
                {
                    result = true;
                }
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
            return result;
        }
        private void UpdateFailed(string path, int id,string error)
        {
            // After the delete and No report, the quit flag ends this worker and makes the others
            // stop after their current chunk or task.
            File.Delete(path);
            _onProgressAction(id,  0, (int)Flagnum.No,error);
            _isQuit = true;
        }
        
        private void DbProgressBar(long currentLength, long totalLength, int id,  int flag, string error)
        {
            // Reports the ratio as a float, e.g. 300 of 1000 bytes gives 0.3.
            double tCurLength = Convert.ToDouble(currentLength);
            double tTotalLength = Convert.ToDouble(totalLength);
            if (_onProgressAction!=null)
            {
                _onProgressAction(id, (float)(tCurLength / tTotalLength), flag, error);
            }
        }
        //下载完成，关闭链接
        private void DbClose(FileStream writer)
        {
            if (writer == null) return;
            writer.Close();
            writer.Dispose();
        }
        //游戏退出是，关闭下载进程 [ 释放进程池 ]
        public void Close()
        {
            // Only sets the flag; threads finish their current chunk and exit, and none are
            // joined.
            _isQuit = true;
        }
        //打印函数
        private void LocalDebug(string info)
        {
        }
    }
    public class DownLoadData
    {
        public int Id;
        public string UrlPath;
        public string FileName;
    }
}
