/*
 * Builds a GET HttpWebRequest with HTTP/1.1, a 15-second timeout and an octet-stream content type.
 * Creation errors are caught: the message goes to error, a line is logged, and null is returned. A
 * URL that yields a non-HTTP request also returns null, with error left null.
 */
using System;
using System.Net;

namespace PackUpdater
{
    public class MyHttpClient
    {
        public static HttpWebRequest DbGetWebRequest(string url, out string error)
        {
            HttpWebRequest myHttpWebRequest = null;
            error = null;
            try
            {
                myHttpWebRequest = WebRequest.Create(url) as HttpWebRequest;

                if (myHttpWebRequest != null)
                {
                    myHttpWebRequest.ProtocolVersion = HttpVersion.Version11;
                    myHttpWebRequest.Method = "GET";
                    //连接超时
                    myHttpWebRequest.Timeout = 15000;
                    myHttpWebRequest.ContentType = "application/octet-stream";


                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                UnityEngine.Debug.LogError("http 失败");
            }
            return myHttpWebRequest;
        }
    }
}
