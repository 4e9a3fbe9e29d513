/*
 * Static pass-throughs to the Tizen TV Vconf API that log each access. Reads and writes log the
 * key and the value, and the notification calls log only the key. Each method makes exactly one
 * Vconf call.
 */
using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Reads and writes device values (vconf) and logs each access.
    /// </summary>
    public class VconfWrapper
    {
        public static bool GetBool(string key)
        {
            bool value = false;
            Vconf.GetBool(key, out value);
            AppsLogger.Log("key = " + key + " value = " + value);
            return value;
        }

        public static int GetInt(string key)
        {
            int value = 0;
            Vconf.GetInt(key, out value);
            AppsLogger.Log("key = " + key + " value = " + value);
            return value;
        }

        /// <param name="isLogPrintEnabled">whether the value is written to the log</param>
        public static string GetString(string key, bool isLogPrintEnabled = true)
        {
            // When isLogPrintEnabled is false nothing is logged, which keeps the value out of the
            // log.
            string value = Vconf.GetString(key);
            if (isLogPrintEnabled)
            {
                AppsLogger.Log("key = " + key + " value = " + value);
            }
            return value;
        }

        public static void SetInt(string key, int value)
        {
            // Each setter logs before it writes, so the log line appears even if the write fails.
            AppsLogger.Log("key = " + key + " value = " + value);
            Vconf.SetInt(key, value);
        }

        public static void SetString(string key, string value)
        {
            AppsLogger.Log("key = " + key + " value = " + value);
            Vconf.SetString(key, value);
        }

        public static void SetBool(string key, bool value)
        {
            AppsLogger.Log("key = " + key + " value = " + value);
            Vconf.SetBool(key, value);
        }

        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, object userData = null)
        {
            AppsLogger.Log("key = " + key);
            Vconf.NotifyKeyChanged(key, callback, IntPtr.Zero);
        }

        public static void IgnoreKeyChanged(string key, Vconf.VconfCallBack callback)
        {
            AppsLogger.Log("key = " + key);
            // Removes a registration made through NotifyKeyChanged for this key and callback.
            Vconf.IgnoreKeyChanged(key, callback);
        }
    }
}
