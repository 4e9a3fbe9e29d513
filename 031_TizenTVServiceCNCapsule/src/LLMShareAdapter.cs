/*
 * Gets a share link for an answer text from a web service and turns it into a QR code image file.
 * GetQRImage drives the flow by calling RequestLLMShareData. That method builds the URL through
 * GetLLMShareUrl and the JSON body through GetBodyByEmptySting, then posts the request. It decodes
 * the possibly compressed reply with GetDecodedStream and stores the parsed JSON in JLLMShareData.
 * On success GetQRImage reads rsp.data from that stored JSON and renders it into a PNG at a fixed
 * path, which each call overwrites. The duid and token come from Vconf once, when the single
 * instance is constructed.
 */
using LitJson;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using Tizen.Multimedia.Vision;
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    class LLMShareAdapter
    {
        public static readonly LLMShareAdapter Instance = new LLMShareAdapter();
        /// <summary>
        /// Fixed output path; every successful GetQRImage writes its image to this file.
        /// </summary>
        private static readonly string QRImagePath = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.cnvoice-assistant/data/test-barcode-generate-new.png";

        /// <summary>
        /// Holds the parsed reply of the last request. It is reset to an empty object at the start
        /// of each request, so an earlier reply never survives a failed one.
        /// </summary>
        public JsonData JLLMShareData { get; set; }
        private string strUrl { get;  set; }
        private string strDuid { get; set; }
        private string strAtoken { get; set; }
        private byte[] _requestBodyBytes { get; set; }

        /// <summary>
        /// The constructor is private, so Instance is the only object and every request reuses the
        /// duid and atoken read here.
        /// </summary>
        private LLMShareAdapter()
        {
            strDuid = Vconf.GetString("db/comss/duid");
            strAtoken = Vconf.GetString("db/comss/atoken");
        }

        /// <summary>
        /// Returns true only for SUCCESS; BAD_REQUEST and ERROR both return false and write no
        /// image. On success, the text of rsp.data becomes the QR content. It is encoded as UTF-8
        /// with medium error correction into a 280 by 280 PNG.
        /// </summary>
        public bool GetQRImage(string ans , string imageurl = "")
        {
            if (RequestLLMShareData(ans , imageurl) == ResponseType.SUCCESS)
            {
                Logger.Log("get LLMShare data SUCCESS");
                string url = JLLMShareData["rsp"]["data"].ToString();
                Logger.Log("url " + url);

                var imageConfiguration = new BarcodeImageConfiguration(280, 280, QRImagePath, BarcodeImageFormat.Png);
                var qrConfiguration = new QrConfiguration(QrMode.Utf8, ErrorCorrectionLevel.Medium, 20);

                BarcodeGenerator.GenerateImage(url, qrConfiguration, imageConfiguration);

                return true;
            }
            else
            {
                Logger.Log("get LLMShare data fail");
                return false;
            }
        }

        private ResponseType RequestLLMShareData(string ans , string imageurl="")
        {
            JLLMShareData = new JsonData();
            GetLLMShareUrl();
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strUrl);
            req.Method = "POST";// 请求方式
            req.Timeout = 3000;// 设置超时3秒
            req.Accept = "application/json";
            req.Headers["atoken"] = strAtoken;
            req.Headers["Cache-Control"] = "no-cache";
            req.Headers["Content-Type"] = "application/json; charset=UTF-8";
            req.Headers["smarttvclient"] = "OTN-FW/+T-INFOLINK/T-INFOLINK2024-1000";
            req.Headers["duid"] = strDuid;
            req.Headers["type"] = "Post";
            req.Headers["X-Vd-Caller"] = "com.quavilor.tv.cnvoice-assistant";
            // This header is set by hand and automatic decompression is not enabled on the
            // request, so a compressed reply arrives as raw bytes. GetDecodedStream unwraps it for
            // both the success body and the error body.
            req.Headers["Accept-Encoding"] = "gzip, deflate";
            _requestBodyBytes = Encoding.UTF8.GetBytes(GetBodyByEmptySting(ans , imageurl));

            try
            {
                // Only WebException is caught below. Any other exception here, such as a reply
                // that is not valid JSON, propagates out of this method and out of GetQRImage.
                req.GetRequestStream().Write(_requestBodyBytes, 0, _requestBodyBytes.Length);
                //发起请求，获取响应
                WebResponse response = req.GetResponse();
                Stream stream = GetDecodedStream((HttpWebResponse)response);
                StreamReader reader = new StreamReader(stream);

                //返回请求的响应
                string jsonString = "";
                jsonString = reader.ReadToEnd();
                Logger.Log("jsonString " + jsonString);
                JLLMShareData = JsonMapper.ToObject(jsonString);

                CommonFunctions.Dispose(reader);
                CommonFunctions.Dispose(stream);
                CommonFunctions.Dispose(response);

            }
            catch (WebException webExcp)
            {
                Logger.Log(webExcp.ToString());
                HttpWebResponse httpWebResponse = (HttpWebResponse)webExcp.Response;
                // No response object means no HTTP reply was received, for example on a timeout or
                // connection failure. There is no body to read, so the result is ERROR.
                if (httpWebResponse == null)
                {
                    Logger.Log("");
                    return ResponseType.ERROR;
                }
                //用StreamReader流读取内容
                try
                {
                    StreamReader readerResp = new StreamReader(GetDecodedStream(httpWebResponse));
                    // The error body is decoded according to the Content-Encoding of the reply.
                    string res = readerResp.ReadToEnd();
                    JsonData respJson = JsonMapper.ToObject(res);
                    // The server error code is checked before the HTTP status, so a reply carrying
                    // this code maps to ERROR even when the status is 400.
                    if (respJson != null && respJson.ContainsKey("rsp") && respJson["rsp"].ContainsKey("err") &&
                        respJson["rsp"]["err"]["code"].ToString() == "1675207")
                    {
                        Logger.Log("server get default location error");
                        return ResponseType.ERROR;
                    }
                    else if(httpWebResponse.StatusCode == HttpStatusCode.BadRequest)
                    {
                        return ResponseType.BAD_REQUEST;
                    }
                    else
                    {
                        return ResponseType.ERROR;
                    }
                }
                catch(Exception e)
                {
                    // If the error body cannot be read or parsed, the result falls back to ERROR.
                    Logger.Log(e.ToString());
                    return ResponseType.ERROR;
                }

            }
            return ResponseType.SUCCESS;
        }

        /// <summary>
        /// gzip is tested first, so a Content-Encoding of "gzip, deflate" selects GZipStream. A
        /// missing header is treated as an empty string, and the raw stream is returned.
        /// </summary>
        private static Stream GetDecodedStream(HttpWebResponse response)
        {
            Stream stream = response.GetResponseStream();
            string encoding = response.ContentEncoding ?? "";
            if (encoding.IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
                return new GZipStream(stream, CompressionMode.Decompress);
            if (encoding.IndexOf("deflate", StringComparison.OrdinalIgnoreCase) >= 0)
                return new DeflateStream(stream, CompressionMode.Decompress);
            return stream;
        }

        /// <summary>
        /// An empty imageurl leaves that key out, so ("hi", "") gives {"content":"hi"}. A non-empty
        /// imageurl adds an imageurl field alongside content.
        /// </summary>
        public string GetBodyByEmptySting(string ans , string imageurl = "")
        {
            JsonData js = new JsonData();
            if(imageurl != "")
                js["imageurl"] = imageurl;
            js["content"] = ans;
            string str = js.ToJson();
            Logger.Log("bodyStr: " + str);
            return str;
        }

        /// <summary>
        /// The base address is read from Vconf on every request, so a changed value takes effect on
        /// the next call. duid is appended as a query value exactly as stored, without escaping.
        /// </summary>
        private void GetLLMShareUrl()
        {
            strUrl = Vconf.GetString("rtc/db/comss/gpmurl/homeui");
            strUrl = strUrl + "/homescreen/service/v1/content?duid=" + strDuid + "&type=text";
            Logger.Log("strUrl: " + strUrl);
        }
        public enum ResponseType
        {
            SUCCESS,
            BAD_REQUEST,
            ERROR
        };
    }
}
