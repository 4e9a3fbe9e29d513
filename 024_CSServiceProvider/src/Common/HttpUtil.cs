/*
 * Sends HTTP GET requests carrying fixed common headers, device headers and any caller headers,
 * and retries while the network or the access token is not ready. GetSync form-encodes the
 * optional query, builds the URL through the curl manager and then builds the request message. It
 * passes the message to ExecuteRequestSync, which hands it to ExecuteRetry, which calls
 * SendHttpRequest. When retries run out or a send fails, the caller receives a null response
 * instead of an exception, so callers must check for null.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Tizen.TV.Network.Curl;

namespace CSServiceProvider.Common
{
    class HttpUtil
    {
        /// <summary>
        /// With these values a request that never finds the network ready waits 6 × 5000 ms, about
        /// 30 seconds in total, before null is returned. TIMEOUT is in seconds and applies to each
        /// HttpClient.
        /// </summary>
        static private readonly int RETRY = 6;
        static private readonly int TIMESLEEP = 5000;
        static private readonly int TIMEOUT = 30;

        /// <summary>
        /// A new client and handler are created for every send, and SendHttpRequest disposes them
        /// afterwards. Expect: 100-continue is turned off so a request body is sent without first
        /// waiting for a reply from the server.
        /// </summary>
        private static HttpClient CreateHttpClient()
        {
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };

            var httpClient = new HttpClient(handler);
            httpClient.Timeout = TimeSpan.FromSeconds(TIMEOUT);
            httpClient.DefaultRequestHeaders.ExpectContinue = false;
             
            return httpClient;
        }

        /// <summary>
        /// Starts with three fixed headers and then adds the entries returned by DeviceInfo.
        /// Dictionary.Add throws if one of those entries repeats a key that is already present.
        /// </summary>
        private static Dictionary<string, string> GetRequestCommonHeader()
        {
            IDictionary<string, string> header = new Dictionary<string, string> { { "Accept", "application/json" }, { "Cache-Control", "no-cache" }, { "X-Vd-Caller", "org.tizen.wizard" } };
            header.Add(DeviceInfo.SmartTVClient());
            header.Add(DeviceInfo.AToken());
            header.Add(DeviceInfo.DUID());
            header.Add(DeviceInfo.LocalTime());

            return header as Dictionary<string, string>;
        }

        /// <summary>
        /// Common headers are added before the caller's headers. A null header dictionary adds only
        /// the common headers.
        /// </summary>
        private static HttpRequestMessage CreateHttpRequest(HttpMethod method, Dictionary<string, string> header, string url)
        {
            var requestMessage = new HttpRequestMessage(method, url);
            foreach(var item in GetRequestCommonHeader())
            {
                requestMessage.Headers.Add(item.Key, item.Value);
            }

            if (header != null)
            {
                foreach (var item in header)
                {
                    requestMessage.Headers.Add(item.Key, item.Value);
                }
            }

            return requestMessage;
        }

        /// <summary>
        /// The curl manager builds the base URI from url, with an empty second argument. A
        /// non-empty query is then appended after an ampersand. Example: query "a=1&amp;b=2" gives
        /// the base URI followed by "&amp;a=1&amp;b=2".
        /// </summary>
        public static string CreateURL(string url, string strQuery)
        {
            SPLog.Info("CreateURL");
            StringBuilder outUrl;
            CurlManager.GetUri(url, "", out outUrl);

            if(!String.IsNullOrEmpty(strQuery))
            {
                outUrl.Append("&" + strQuery);
            }

            return outUrl.ToString();
        }

        /// <summary>
        /// Reads the body as text and logs it together with the numeric status code. The code stays
        /// -1 when no response object is present.
        /// </summary>
        private static async Task<string> HandleResponse(HttpResponseMessage response)
        {
            var responseStr = await response?.Content?.ReadAsStringAsync();
            int returnCode = -1;

            if (response != null)
            {
                returnCode = Convert.ToInt32(response.StatusCode); 
            }

            SPLog.Info($"return : {returnCode}");
            SPLog.Info("responseStr : " + responseStr);

            return responseStr;
        }

        /// <summary>
        /// Returns null without sending anything when url is null or empty. The query dictionary is
        /// form-URL-encoded into name=value pairs joined by &amp;. The using block disposes the
        /// request message only after the retry loop has finished with it.
        /// </summary>
        public static async Task<HttpResponseMessage> GetSync(String url, bool isCheckAtoken = true, Dictionary<string, string> header = null, Dictionary<string, string> query = null)
        {
            if (String.IsNullOrEmpty(url))
            {
                SPLog.Err("url is empty.");
                return null;
            }

            string strQuery = string.Empty;
            if (query != null)
            {
                using (var content = new FormUrlEncodedContent(query))
                {
                    strQuery = await content.ReadAsStringAsync();
                }
            } 

            string requestUrl = CreateURL(url, strQuery);
            SPLog.Info("requestUrl : " + requestUrl);

            using (var requestMessage = CreateHttpRequest(HttpMethod.Get, header, requestUrl))
            {
                return await ExecuteRequestSync(HttpMethod.Get, requestMessage, isCheckAtoken);
            }
        }

        private static async Task<HttpResponseMessage> ExecuteRequestSync(HttpMethod method, HttpRequestMessage requestMessage, bool isCheckAtoken = true)
        {
            SPLog.Start();
            return await ExecuteRetry(method, requestMessage, isCheckAtoken);
        }

        private static async Task<HttpResponseMessage> ExecuteRetry(HttpMethod method, HttpRequestMessage requestMessage, bool isCheckAtoken = true)
        {
            SPLog.Start();

            // On each pass the method either waits, when the network is down or isCheckAtoken is
            // set and no access token is available, or sends once. The first pass that reaches
            // SendHttpRequest returns that call's result, which is null if the send failed. Only
            // an exception thrown on a pass leads to a delay and another pass.
            for (int i = 0; i < RETRY; i++)
            {
                try
                {
                    //Retry
                    if (!CCommonUtil.IsNetworkEabled() || (isCheckAtoken && !VconfUtil.CheckATokenAvailable()))
                    {
                        SPLog.Err($"Waiting to retry, Retry time : {i+1}");
                        await Task.Delay(TIMESLEEP);
                        continue;
                    }

                    return await SendHttpRequest(method, requestMessage);

                }
                catch (Exception e)
                {
                    SPLog.All(e.ToString());
                    await Task.Delay(TIMESLEEP);
                }
            }

            // Reached only after every one of the RETRY passes either waited or threw.
            return null;
        }

        /// <summary>
        /// Logs header names but not their values, along with the URI, the method and any content.
        /// The finally block disposes both the request message and the client whether or not the
        /// send succeeded, so the same request message cannot be sent a second time after this
        /// call.
        /// </summary>
        private static async Task<HttpResponseMessage> SendHttpRequest(HttpMethod method, HttpRequestMessage requestMessage)
        {
            HttpClient httpClient = null;
            try
            {
                //Print RequestMessage.
                foreach (var header in requestMessage.Headers)
                {
                    SPLog.Info($"[{header.Key}]");
                }
                SPLog.Err($"RequestUri: {requestMessage.RequestUri}");
                if (requestMessage.Content != null) SPLog.All("Content :[" + await requestMessage.Content.ReadAsStringAsync() + "]");
                SPLog.Info("Method :[" + requestMessage.Method.ToString() + "]");

                httpClient = CreateHttpClient();

                return await httpClient.SendAsync(requestMessage);
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
            finally
            {
                SPLog.Err("HTTP End");
                requestMessage?.Dispose();
                requestMessage = null;
                httpClient?.Dispose();
            }

            return null;
        }
    }
}
