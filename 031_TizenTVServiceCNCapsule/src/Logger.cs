/*
 * Static logging front end that prefixes each message with the app version and forwards it to the
 * platform InternalLog under one tag. Each level method passes on the caller's file, member and
 * line, which the compiler attributes fill in. Log lines therefore point at the call site, not at
 * this class. Log and E both write at Error level.
 */
using System;
using System.Xml;
using System.Runtime.CompilerServices;
using Tizen.TV.System;


namespace Tizen.TV.Service.CNCapsule
{
    public class Logger
    {
        static string TAG = "CNCapsule";
        /// <summary>
        /// Computed once by the static initializer. Static field initializers run in textual order,
        /// so TAG is already set when GetAppVersion logs. While version is still being assigned it
        /// is null, and concatenation treats null as empty, so such a line starts with " | ".
        /// </summary>
        public static string version = GetAppVersion();

        public static void Log(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.TV.Logger.InternalLog.Error(TAG, version + " | " + text, file, member, line);
        }

        public static void D(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.TV.Logger.InternalLog.Debug(TAG, version + " | " + text, file, member, line);
        }

        public static void I(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.TV.Logger.InternalLog.Info(TAG, version + " | " + text, file, member, line);
        }

        public static void W(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.TV.Logger.InternalLog.Warn(TAG, version + " | " + text, file, member, line);
        }

        public static void E(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.TV.Logger.InternalLog.Error(TAG, version + " | " + text, file, member, line);
        }

        public static void F(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Tizen.TV.Logger.InternalLog.Fatal(TAG, version + " | " + text, file, member, line);
        }

        /// <summary>
        /// Reads the version attribute from the root element of the installed manifest. A missing
        /// file, bad XML or missing attribute leaves the result as an empty string, so version is
        /// never null once assigned.
        /// </summary>
        private static string GetAppVersion()
        {
            string result = "";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/tizen-manifest.xml");
                XmlElement rootElement = doc.DocumentElement;
                if (rootElement.HasAttribute("version"))
                {
                    result = rootElement.GetAttribute("version");
                }
            }
            catch (Exception e)
            {
                E(e.Message);
            }
            return string.Format("{0}", result);
        }
    }
}
