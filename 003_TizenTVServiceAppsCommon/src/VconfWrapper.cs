using System;
using Tizen.TV.System;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// VconfWrapper
    /// </summary>
    public class VconfWrapper
    {
        /// <summary>
        /// get bool value by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <returns>value of key</returns>
        public static bool GetBool(string key)
        {
            bool value = false;
            Vconf.GetBool(key, out value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
            return value;
        }

        /// <summary>
        /// get double value by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <returns>value of key</returns>
        public static double GetDouble(string key)
        {
            double value = 0;
            Vconf.GetDouble(key, out value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
            return value;
        }

        /// <summary>
        /// get int value by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <returns>value of key</returns>
        public static int GetInt(string key)
        {
            int value = 0;
            Vconf.GetInt(key, out value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
            return value;
        }

        /// <summary>
        /// get string value by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="isLogPrintEnabled">is not output log, true is onput log, false is not output log</param>
        /// <returns>value of key</returns>
        public static string GetString(string key, bool isLogPrintEnabled = true)
        {
            // Callers treat null and empty the same way, so either can come back for an unset key.
            string value = Vconf.GetString(key);
            // Only this getter can suppress logging. Every other get and set here always logs the
            // key and value.
            if (isLogPrintEnabled == true)
            {
                AppsCommonLogger.Error("key = " + key + " value = " + value);
            }

            return value;
        }

        /// <summary>
        /// set int value to db by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="value">value of key</param>
        public static void SetInt(string key, int value)
        {
            Vconf.SetInt(key, value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
        }

        /// <summary>
        /// set string value to db by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="value">value of key</param>
        public static void SetString(string key, string value)
        {
            Vconf.SetString(key, value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
        }

        /// <summary>
        /// set bool value to db by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="value">value of key</param>
        public static void SetBool(string key, bool value)
        {
            Vconf.SetBool(key, value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
        }

        /// <summary>
        /// set double value to db by key
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="value">value of key</param>
        public static void SetDouble(string key, double value)
        {
            Vconf.SetDouble(key, value);
            AppsCommonLogger.Error("key = " + key + " value = " + value);
        }

        /// <summary>
        /// add a callback to db.
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="callback">async callback</param>
        /// <param name="userData">userData</param>
        public static void NotifyKeyChanged(string key, Vconf.VconfCallBack callback, object userData = null)
        {
            // The cast unboxes, so userData must be a boxed IntPtr. Any other object throws
            // InvalidCastException.
            IntPtr data = userData == null ? IntPtr.Zero : (IntPtr)userData;
            Vconf.NotifyKeyChanged(key, callback, data);
        }

        /// <summary>
        /// remove a callback in db
        /// </summary>
        /// <param name="key">key of db</param>
        /// <param name="callback">async callback</param>
        public static void IgnoreKeyChanged(string key, Vconf.VconfCallBack callback)
        {
            // The callback passed here should be the same delegate given to NotifyKeyChanged for
            // that key.
            Vconf.IgnoreKeyChanged(key, callback);
        }
    }
}
