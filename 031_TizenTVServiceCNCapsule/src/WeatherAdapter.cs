/*
 * Fetches weather for a place name from a server whose host comes from vconf, returning a
 * ResponseType and leaving the parsed body in JWeatherData. RequestWeatherData reads the access
 * token and calls GetWeahterUrl to build the signed URL and set the time fields. It then sends a
 * GET request that carries those values as headers. The body is always read as gzip, both on
 * success and when the server answers with an error status. URL and time values live in the shared
 * instance's properties, so each request overwrites those of the previous one.
 */
using System;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// weather search
    /// </summary>
    class WeatherAdapter
    {
        //enum
        public enum ResponseType
        {
            SUCCESS,
            BAD_REQUEST,
            LOCALTION_NEEDED,
            ERROR
        }
        public static readonly WeatherAdapter Instance = new WeatherAdapter();
        /// <summary>
        /// Reset to an empty object at the start of each request, so after a failure it holds no
        /// data from an earlier call.
        /// </summary>
        public JsonData JWeatherData { get; set; }

        private string strUrl { get; set; }
        private string strDuid { get; set; }
        private string strAtoken { get; set; }
        private string strHost { get; set; }
        private string strLocalTime { get; set; }
        private string strTimeStamp { get; set; }
        private string strSig { get; set; }
        
        private readonly string ACCESSID = "YOUR_SERVICE_ID";
        private readonly string SECKEY = "YOUR_SECRET_KEY";

        /// <summary>
        /// The duid header value is read from the psid key once here, and so is the host; only the
        /// access token is read again for each request.
        /// </summary>
        private WeatherAdapter()
        {
            strDuid = Tizen.TV.System.Vconf.GetString("db/adagent/psid");
            strHost = Tizen.TV.System.Vconf.GetString("rtc/db/comss/gpmurl/ciel");
        }

        /// <summary>
        /// Request tv panel the latest weather data
        /// </summary>
        /// <param name="location">location</param>
        /// <returns></returns>
        public ResponseType RequestWeatherData(string location)
        {

            strAtoken = Tizen.TV.System.Vconf.GetString("db/comss/atoken");
            JWeatherData = new JsonData();

            // Must run before the request is created, because it sets strUrl, strTimeStamp and
            // strLocalTime, which are used below.
            GetWeahterUrl(location);
            HttpWebRequest request_tmp = (HttpWebRequest)WebRequest.Create(strUrl);
            request_tmp.Method = "GET";
            // Timeout is in milliseconds, so the request waits three seconds.
            request_tmp.Timeout = 3000;
            request_tmp.Accept = "application/json";
            request_tmp.Headers["Content-Type"] = "application/json";
            request_tmp.Headers["Cache-Control"] = "no-cache";
            request_tmp.Headers["Accept-Encoding"] = "gzip, deflate";
            request_tmp.Headers["smarttvclient"] = "smarttvclient";
            request_tmp.Headers["timestamp"] = strTimeStamp;
            request_tmp.Headers["localtime"] = strLocalTime;
            request_tmp.Headers["duid"] = strDuid;
            request_tmp.Headers["atoken"] = strAtoken;
            request_tmp.Headers["X-Vd-Caller"] = "com.quavilor.tv.cnvoice-assistant";
            Logger.Log("strUrl" + strUrl);
            Logger.Log("strTimeStamp" + strTimeStamp);
            Logger.Log("strLocalTime" + strLocalTime);
            Logger.Log("strDuid" + strDuid);
            // Logs only the token's length, which is 0 when the token is null.
            Logger.Log("strAtoken length" + (strAtoken?.Length ?? 0));

            try
            {
                WebResponse response = request_tmp.GetResponse();
                Stream resStream = response.GetResponseStream();
                // Decompression is unconditional; a body that is not gzip throws, falls to the
                // general catch and returns ERROR.
                GZipStream gz = new GZipStream(resStream, CompressionMode.Decompress);
                StreamReader sRead = new StreamReader(gz);
                string results = sRead.ReadToEnd();
                JWeatherData = JsonMapper.ToObject(results);
                // These disposals run only when every step above succeeded; an exception before
                // them skips them.
                CommonFunctions.Dispose(gz);
                CommonFunctions.Dispose(sRead);
                CommonFunctions.Dispose(resStream);
                CommonFunctions.Dispose(response);
            }
            catch (WebException e)
            {
                Logger.Log(e.ToString());
                // A null response means no HTTP reply arrived, for example on a timeout or a
                // failed connection.
                HttpWebResponse errRes = (HttpWebResponse)e.Response;
                if (errRes == null)
                {
                    Logger.Log("");
                    return ResponseType.ERROR;
                }
                GZipStream gz = null;
                StreamReader sRead = null;

                try
                {
                    gz = new GZipStream(errRes.GetResponseStream(), CompressionMode.Decompress);
                    sRead = new StreamReader(gz);
                    string results = sRead.ReadToEnd();
                    JsonData jd = JsonMapper.ToObject(results);
                    // The error code is checked before the status, so a 400 reply carrying that
                    // code still returns ERROR rather than BAD_REQUEST.
                    if (null != jd && jd.ContainsKey("rsp") &&
                       jd["rsp"].ContainsKey("err") && ((jd["rsp"]["err"]["code"]).ToString() == "1675207"))
                    {
                        // server cannot get default location
                        Logger.Log("server get default location error");
                        return ResponseType.ERROR;
                    }
                    else if (HttpStatusCode.BadRequest == errRes.StatusCode)
                    {
                        return ResponseType.BAD_REQUEST;
                    }
                    else
                    {
                        return ResponseType.ERROR;
                    }
                }
                catch (Exception e1)
                {
                    Logger.Log(e1.ToString());
                    return ResponseType.ERROR;
                }
                finally
                {
                    // Closes the reader, the gzip stream and the error response on every exit from
                    // the error handling.
                    sRead?.Dispose();
                    gz?.Dispose();
                    errRes.Dispose();
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return ResponseType.ERROR;
            }

            return ResponseType.SUCCESS;
        }

        private string GetMd5Hash(string input)
        {
            // Hex-encodes the 16-byte MD5 digest with two lowercase digits per byte, giving 32
            // characters; for example, byte 0x0a becomes 0a.
            MD5 md5Hash = MD5.Create();
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }

        private void GetWeahterUrl(string location)
        {

            strUrl = strHost + "/ciel/voice/v3/weather?serviceid=" + ACCESSID
                                + "&action=retrieve&vdlangcode=zh_CN&countrycode=CN";
            DateTime nowTime = DateTime.Now;
            strLocalTime = nowTime.ToString("yyyy-MM-dd");
            // Casting the local DateTime applies the local offset, so the result is epoch seconds
            // in UTC, while strLocalTime holds the local date in year-month-day form.
            strTimeStamp = ((DateTimeOffset)nowTime).ToUnixTimeSeconds().ToString();
            // The signature is the MD5 of the timestamp text followed directly by SECKEY, so it
            // changes with every second of the timestamp.
            strSig = GetMd5Hash(strTimeStamp + SECKEY);
            // Only the location is URL-encoded; the host, the fixed parameters and the hex
            // signature are appended unchanged.
            strUrl += "&sig=" + strSig + "&location_name=" + HttpUtility.UrlEncode(location);
        }
    }
}
