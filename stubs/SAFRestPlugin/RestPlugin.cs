// Stand-in for the SAF REST utility plug-in: SendRequestAsync sends the request to the server whose
// address the device value "rtc/db/comss/gpmurl/apps" holds (the request's path is appended to it)
// and returns a request id; the answer comes to the handler, posted to the main loop, as
// {"id": <request id>, "status": "<HTTP status>", "stat": "ok" or "fail", "requrl": <url>,
// "data": <the server's JSON>, null when nothing came back}.
// "headers": {<response header name>: <value>, …; "ETag" always}, "data": <the server's JSON>}.
// Answers to the main loop come as a network's do: in order, each once the program has handled the one before
// (MainLoop.PostAnswer), though this stand-in answers the loop's requests at once.
// With no address set, or while "network/default_gateway" is set false, no request is sent and the answer has status "0".
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Tizen;
using Tizen.Applications;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.SAFRestPlugin
{
    public class RestPlugin : UtilityPlugIn
    {
        public const string ServerKey = "rtc/db/comss/gpmurl/apps";

        private static int lastId;
        private static readonly HttpClient client = new HttpClient();

        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private string body;
        private int timeoutMs = 10000;

        public void Init()
        {
            headers.Clear();
            body = null;
        }

        public void SetTimeout(int milliseconds, int retryCount)
        {
            timeoutMs = milliseconds;
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void SetBody(string content)
        {
            body = content;
        }

        public string SendRequestAsync(string url, string method, UIPlugInEventHandler handler)
        {
            string id = "rest-" + Interlocked.Increment(ref lastId);
            SynchronizationContext loop = SynchronizationContext.Current;
            string server = DeviceStore.GetString(ServerKey);
            string fullUrl = string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + "/" + url.TrimStart('/');
            Log.Info("SAFREST", method + " " + fullUrl);
            var request = new HttpRequestMessage(new HttpMethod(method), fullUrl);
            foreach (var header in headers)
            {
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            if (body != null)
            {
                request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            }
            // The request is answered before this returns, and the answer is posted to the main loop,
            // so the caller keeps the request id before its handler runs. Sent from a worker thread, it
            // is answered on another thread (as over the network) and the answer posted to the main loop.
            bool fromWorker = loop == null && MainLoop.LoopThreadId != -1;
            bool onLoop = MainLoop.IsLoopThread;
            Action send = () =>
            {
                var answer = new JsonObject { ["id"] = id, ["requrl"] = url, ["headers"] = new JsonObject { ["ETag"] = null } };
                try
                {
                    if (string.IsNullOrEmpty(server)) throw new InvalidOperationException("no server address");
                    if (DeviceStore.Contains("network/default_gateway") && !DeviceStore.GetBool("network/default_gateway")) throw new InvalidOperationException("network not connected");
                    using (var cts = new CancellationTokenSource(timeoutMs))
                    using (HttpResponseMessage response = client.Send(request, cts.Token))
                    {
                        string text = response.Content.ReadAsStringAsync().Result;
                        answer["status"] = ((int)response.StatusCode).ToString();
                        answer["headers"] = Headers(response);
                        answer["stat"] = response.IsSuccessStatusCode ? "ok" : "fail";
                        answer["data"] = string.IsNullOrEmpty(text) ? null : JsonNode.Parse(text);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("SAFREST", "request failed: " + e.Message);
                    answer["status"] = "0";
                    answer["stat"] = "fail";
                    answer["data"] = null;
                }
                string result = answer.ToJsonString();
                if (onLoop || fromWorker)
                {
                    MainLoop.PostAnswer(() => handler?.Invoke(this, result));
                }
                else if (loop != null)
                {
                    loop.Post(__ => handler?.Invoke(this, result), null);
                }
                else
                {
                    handler?.Invoke(this, result);
                }
            };
            if (fromWorker)
            {
                MainLoop.BeginWork();
                global::System.Threading.Tasks.Task.Run(() => { try { Thread.Sleep(20); send(); } finally { MainLoop.EndWork(); } });
            }
            else send();
            return id;
        }

        /// <summary>
        /// The response's headers (and its content's), each name with its values joined by ", "; "ETag",
        /// which the callers read, is there (null) when the server sent none.
        /// </summary>
        private static JsonObject Headers(HttpResponseMessage response)
        {
            var headers = new JsonObject { ["ETag"] = null };
            foreach (var header in response.Headers) headers[header.Key] = string.Join(", ", header.Value);
            foreach (var header in response.Content.Headers) headers[header.Key] = string.Join(", ", header.Value);
            return headers;
        }
    }
}
