/*
 * Every request goes through Send, which wraps the HTTP call and the reply handling into one
 * function returning the Action that calls the listeners. A sync call runs it and that Action at
 * once on the caller's thread; otherwise a thread-pool task runs the request and queues the Action
 * in answers, and nothing reaches a listener until Dispatch empties the queue. Replies are parsed
 * on the worker thread and listeners are called only from the Action. Any exception from the fetch
 * or from reading the reply becomes an Action for the error listeners instead.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using UJNet.Data;
using UnityEngine;

namespace UJNet
{
    /// <summary>
    /// The game's net layer over HTTP (through the proxy that http_proxy names). SendRequest posts {cmd, data, scope} as JSON to the game
    /// server and hands the reply's data to the response listeners; HttpPost and HttpGet hand the
    /// reply's text to the http response listeners. A failed request goes to the error listeners
    /// with its link key. A sync request is answered before the call returns, any other on the main
    /// thread from UJNetManager.Update.
    /// </summary>
    public class NetClient
    {
        public delegate void OnResponseDelegate(int cmd, UJObject param);

        public delegate void OnHttpResponseDelegate(int cmd, string resp);

        public delegate void OnHttpErrorDelegate(Exception ex, int lk);

        public OnHttpErrorDelegate OnHttpError;

        private List<OnResponseDelegate> responseListeners = new List<OnResponseDelegate>();

        private List<OnHttpResponseDelegate> httpResponseListeners = new List<OnHttpResponseDelegate>();

        /// <summary>
        /// Filled from worker tasks and emptied by Dispatch, hence a concurrent queue.
        /// </summary>
        private ConcurrentQueue<Action> answers = new ConcurrentQueue<Action>();

        /// <summary>
        /// A listener already added is not added twice.
        /// </summary>
        public void AddResponseListener(OnResponseDelegate listener)
        {
            if (!responseListeners.Contains(listener)) responseListeners.Add(listener);
        }

        public void AddHttpResponseListener(OnHttpResponseDelegate listener)
        {
            if (!httpResponseListeners.Contains(listener)) httpResponseListeners.Add(listener);
        }

        public void AddHttpErrorListener(OnHttpErrorDelegate listener)
        {
            OnHttpError -= listener;
            // Removing first means a listener added twice is still called once.
            OnHttpError += listener;
        }

        public void SendRequest(int cmd, UJObject param)
        {
            // Sent asynchronously to the scope's server, with the command itself as link key.
            SendRequest(null, cmd, param, false, cmd);
        }

        /// <summary>
        /// A null url sends to the server the scope names (http_svr_url).
        /// </summary>
        public void SendRequest(string url, int cmd, UJObject param, bool sync, int lk)
        {
            JsonData request = new JsonData();
            request["cmd"] = cmd;
            // param must not be null, as its Data is read here.
            request["data"] = param.Data;
            request["scope"] = Scope();
            // Reading http_svr_url happens on the caller's thread, outside Send's try, so a
            // missing key throws to the caller instead of reaching the error listeners.
            Send("POST", url ?? (string)ScopeHolder.attr["http_svr_url"], request.ToJson(), "application/json", cmd, sync, lk, text =>
            {
                // Parsing runs inside Send's try, so a reply that isn't JSON reaches the error
                // listeners with the link key.
                JsonData reply = JsonMapper.ToObject(text);
                // A reply that is not an object or has no data gives the listeners null.
                UJObject data = UJObject.From(reply.IsObject && reply.ContainsKey("data") ? reply["data"] : null);
                return () =>
                {
                    // A copy of the list is walked so a listener may add listeners while being
                    // called.
                    foreach (OnResponseDelegate listener in responseListeners.ToArray()) listener(cmd, data);
                };
            });
        }

        public void HttpPost(string url, string body, int cmd, bool sync)
        {
            Send("POST", url, body, "application/x-www-form-urlencoded", cmd, sync, cmd, HttpAnswer(cmd));
        }

        public void HttpGet(string url, Dictionary<string, object> paratable, int cmd, bool sync = false)
        {
            if (paratable != null)
            {
                // Pairs go after & if the url already has a query, after ? otherwise.
                url += (url.Contains("?") ? "&" : "?") + CommonUtil.Dic2QueryStr(paratable);
            }
            Send("GET", url, null, null, cmd, sync, cmd, HttpAnswer(cmd));
        }

        private Func<string, Action> HttpAnswer(int cmd)
        {
            return text => () =>
            {
                foreach (OnHttpResponseDelegate listener in httpResponseListeners.ToArray()) listener(cmd, text);
            };
        }

        private static JsonData Scope()
        {
            JsonData scope = new JsonData();
            scope.SetJsonType(JsonType.Object);
            foreach (KeyValuePair<string, object> pair in ScopeHolder.attr)
            {
                object value = pair.Value;
                // Ints and longs stay numbers, anything else is sent as its ToString text, e.g. a
                // bool true as "True", and null as JSON null.
                if (value is int) scope[pair.Key] = (int)value;
                else if (value is long) scope[pair.Key] = (long)value;
                else scope[pair.Key] = value == null ? null : new JsonData(value.ToString());
            }
            return scope;
        }

        private void Send(string method, string url, string body, string contentType, int cmd, bool sync, int lk, Func<string, Action> answer)
        {
            Debug.Log("NetClient " + method + " " + url + " cmd " + cmd);
            Func<Action> request = () =>
            {
                try
                {
                    return answer(Fetch(method, url, body, contentType));
                }
                catch (Exception e)
                {
                    return () =>
                    {
                        if (OnHttpError != null) OnHttpError(e, lk);
                    };
                }
            };
            if (sync)
            {
                // Runs the fetch and then the listeners right away on this thread, blocking until
                // the reply or the 15 second timeout.
                request()();
            }
            else
            {
                // The task only fetches and prepares; the listeners run later in Dispatch.
                Task.Run(() => answers.Enqueue(request()));
            }
        }

        /// <summary>
        /// A failure comes as the WebException the error listeners tell apart: ConnectFailure,
        /// NameResolutionFailure, Timeout, ProtocolError (an HTTP error status) or UnknownError.
        /// </summary>
        private static string Fetch(string method, string url, string body, string contentType)
        {
            using (HttpClient http = new HttpClient())
            using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
            {
                // Running out surfaces as the TaskCanceledException handled below.
                http.Timeout = TimeSpan.FromSeconds(15);
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, contentType);
                }
                try
                {
                    using (HttpResponseMessage response = http.SendAsync(request).GetAwaiter().GetResult())
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            // A non-success status becomes ProtocolError with its code, e.g.
                            // "(404) Not Found".
                            throw new WebException("The remote server returned an error: (" + (int)response.StatusCode + ") " + response.ReasonPhrase, WebExceptionStatus.ProtocolError);
                        }
                        return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
                catch (HttpRequestException e)
                {
                    // Only name resolution and connection errors are told apart; every other
                    // request error is UnknownError.
                    WebExceptionStatus status = e.HttpRequestError == HttpRequestError.NameResolutionError ? WebExceptionStatus.NameResolutionFailure
                        : e.HttpRequestError == HttpRequestError.ConnectionError ? WebExceptionStatus.ConnectFailure : WebExceptionStatus.UnknownError;
                    throw new WebException(e.Message, e, status, null);
                }
                catch (TaskCanceledException e)
                {
                    throw new WebException("The operation has timed out.", e, WebExceptionStatus.Timeout, null);
                }
            }
        }

        /// <summary>
        /// Hands the answers that have come in to their listeners.
        /// </summary>
        internal void Dispatch()
        {
            Action answer;
            while (answers.TryDequeue(out answer))
            {
                // Runs until the queue is empty, so answers that arrive during the loop are
                // handled in the same call.
                answer();
            }
        }
    }
}
