// Stand-in for the game engine (UnityEngine.WWW): file:// urls are read from disk, http(s)://
// ones are fetched with HttpClient, which goes through the proxy that http_proxy (or
// HttpClient.DefaultProxy) names. Each request is traced once its answer is seen.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        readonly Task task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        bool traced;
        static int notDone;

        public WWW(string url)
        {
            this.url = url;
            System.Threading.Interlocked.Increment(ref notDone);
            task = Task.Run(() => Fetch());
        }

        /// <summary>How many WWWs have no answer yet.</summary>
        public static int NotDone { get { return notDone; } }

        public string url { get; private set; }

        public bool isDone { get { return task.IsCompleted; } }

        void Fetch()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    string path = url.Substring("file://".Length);
                    if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                    else m_Error = "Couldn't open file " + path;
                    return;
                }
                using (HttpClient client = new HttpClient())
                using (HttpResponseMessage response = client.GetAsync(url).Result)
                {
                    m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = (e.InnerException ?? e).Message;
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref notDone);
            }
        }

        // Waits for the answer (the game reads it after yielding on it) and traces it once.
        internal bool Observe()
        {
            if (!isDone) return false;
            if (!traced)
            {
                traced = true;
                Engine.Trace("[www] " + url + (m_Error == null ? " -> " + m_Bytes.Length + " bytes" : " -> error: " + m_Error));
            }
            return true;
        }

        void Wait()
        {
            task.Wait();
            Observe();
        }

        public string error { get { Wait(); return m_Error; } }

        public byte[] bytes { get { Wait(); return m_Bytes; } }

        public string text
        {
            get
            {
                Wait();
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public AssetBundle assetBundle { get { return error == null ? AssetBundle.Parse(text, url) : null; } }

        public void Dispose() { }
    }
}
