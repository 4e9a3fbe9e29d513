/*
 * Builds name/value pairs that describe this device and the calling app. Most methods ask
 * CurlManager for a key and a value and pair them. The others supply the app ID, local time,
 * language code and model name. The methods are independent and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.Applications;
using Tizen.TV.Network.Curl;
using Tizen.TV.System.Config;


namespace CSServiceProvider.Common
{
    class DeviceInfo
    {
        public static KeyValuePair<string, string> SmartTVClient()
        {
            CurlManager.GetSmartTVClient(out StringBuilder key, out StringBuilder value);
            return new KeyValuePair<string, string>(key.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> XVdCaller()
        {
            // The app ID is looked up from the current process ID, and the Process object is
            // disposed once the ID has been read.
            System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
            int pid = process.Id;
            string cmdline = ApplicationManager.GetAppId(pid);
            process.Dispose();
            return new KeyValuePair<string, string>("X-Vd-Caller", cmdline);
        }

        public static KeyValuePair<string, string> AToken()
        {
            CurlManager.GetATokenValue(out StringBuilder key, out StringBuilder value);
            return new KeyValuePair<string, string>(key.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> FirmwareVersion()
        {
            CurlManager.GetFirmwareVersion(out StringBuilder key, out StringBuilder value);
            return new KeyValuePair<string, string>(key.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> DUID()
        {
            CurlManager.GetDUIDValue(out StringBuilder key, out StringBuilder value);
            return new KeyValuePair<string, string>(key.ToString(), value.ToString());
        }

        public static KeyValuePair<string, string> LocalTime()
        {
            // zzz appends the UTC offset with a colon, such as +09:00, after the local date and
            // time.
            String format = "yyyy-MM-ddTHH:mm:sszzz";
            DateTime dt = DateTime.Now;
            dt = dt.ToLocalTime();
            String str = dt.ToString(format);

            return new KeyValuePair<string, string>("LocalTime", str);
        }

        public static string LangCode()
        {
            CurlManager.GetLangCodeQuery(out StringBuilder langCodeQuery);
            // The query must be exactly one name=value pair. A query like lang=en yields en. Text
            // with no = sign, or with more than one, returns an empty string.
            string[] originalStr = langCodeQuery.ToString().Split("=");
            if (originalStr.Length == 2)
                return originalStr[1];
            else
            {
                SPLog.Err("Failed to get LangCode");
                return "";
            }
        }


        public static string GetModelName()
        {
            return system_info.GetString(SystemInfoKeye.SYSTEM_INFO_KEY_MODEL_NAME);
        }

    }
}
