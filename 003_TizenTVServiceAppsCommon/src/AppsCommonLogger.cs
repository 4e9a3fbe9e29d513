using System.Collections.Generic;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Static wrapper that tags all Apps output with "APPS#". Extra values (other than
    /// AppsCommonDefine.LogParam) are appended to the text.
    /// </summary>
    public static class AppsCommonLogger
    {
        private static string TAG = "APPS#";

        private static string Compose(string text, object[] param)
        {
            if (param == null || param.Length == 0)
            {
                return text;
            }
            var parts = new List<string> { text };
            foreach (object p in param)
            {
                if (p != null && !ReferenceEquals(p, AppsCommonDefine.LogParam))
                {
                    parts.Add(p.ToString());
                }
            }
            return string.Join(" ", parts);
        }

        public static void Info(string text = "", params object[] param)
        {
            InternalLog.Info(TAG, Compose(text, param));
        }

        public static void Debug(string text = "", params object[] param)
        {
            InternalLog.Debug(TAG, Compose(text, param));
        }

        public static void Error(string text = "", params object[] param)
        {
            InternalLog.Error(TAG, Compose(text, param));
        }

        /// <summary>
        /// Writes a data-analysis event: its name, its code and its key/value pairs.
        /// </summary>
        public static void DALogger(string eventName, string eventCode, params KeyValuePair<string, string>[] data)
        {
            var parts = new List<string> { "DA", eventName, eventCode };
            foreach (var item in data)
            {
                parts.Add(item.Key + "=" + item.Value);
            }
            InternalLog.Info(TAG, string.Join(" ", parts));
        }
    }
}
