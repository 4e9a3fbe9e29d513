/*
 * Static helpers used across the service: resource paths, timestamps, right-to-left text markup, a
 * system toast launch, TTS phrase joining, app-version parsing, a default-gateway check and
 * setting the text-resource culture from the device language. The version helpers form a chain:
 * GetAppVersion reads the package version, GetAppYear cuts two digits from it, GetAppYearInt
 * parses them with 25 as the fallback, and is25TVOrHigher compares the result with 25.
 * InitMenuLanguage runs TizenToDotnetLocale on the device setting and stores the result as the
 * culture ResourceText.R uses by default.
 */
using System;
using System.Globalization;
using Tizen.Applications;
using System.Threading;
using TextResources;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using NudgeService.Common.Widget;
using Tizen.TV.Service.Sso;
using Tizen.TV.System.Information;

namespace NudgeService.Common
{

    public class Util
    {
        /// <summary>
        /// Resolves filename inside the resources of the org.tizen.sso package, not this app's own.
        /// </summary>
        public static string GetImageUrlInSSOResource(string filename)
        {
            string imagePath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(
                    "org.tizen.sso", filename);

            return imagePath;
        }

        /// <summary>
        /// Whole seconds since the Unix epoch, taken from UTC and truncated toward zero by the int
        /// cast.
        /// </summary>
        public static int GetTimestamp()
        {
            int timestamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            Logger.Info("Time stamp: " + timestamp);

            return timestamp;
        }

        public static string GetKPITimeStamp()
        {
            // Sortable 's' format of the current UTC time, yyyy-MM-ddTHH:mm:ss, with no zone
            // suffix.
            string timestamp = DateTime.UtcNow.GetDateTimeFormats('s')[0].ToString();
            return timestamp;
        }

        public static Boolean IsOSDReversed()
        {
            return SystemProperty.Instance.UIDirection == UIDirection.RTL;
        }

        public static string ConvertBracketIfReverseOSD(string text)
        {
            string message = text;
            // Escapes & first, so the entities added next are not escaped again. In right-to-left
            // UI, each bracket gets a left-to-right mark on its outer side; for example, "A (1)"
            // becomes "A &#x200e;(1)&#x200e;".
            message = message.Replace("&", "&#38;");
            if (IsOSDReversed())
            {
                message = message.Replace("(", "&#x200e;(");
                message = message.Replace(")", ")&#x200e;");
                message = message.Replace("[", "&#x200e;[");
                message = message.Replace("]", "]&#x200e;");
            }

            return message;
        }

        /// <summary>
        /// Asks the system popup app for a toast showing message with a timeout value of 4, then
        /// blocks the calling thread for one second before returning.
        /// </summary>
        public static void LaunchSystemToast(string message)
        {
            Logger.Start();
            AppControl req = new AppControl();
            req.ApplicationId = "org.tizen.alert-syspopup";
            req.Operation = "http://tizen.org/appcontrol/operation/default";
            req.ExtraData.Add("type", "toast");
            req.ExtraData.Add("text", message);
            req.ExtraData.Add("timeout", "4");
            AppControl.SendLaunchRequest(req);

            Thread.Sleep(1000);
            Logger.End();
        }

        private static bool IsNotPauseSymbol(string s)
        {
            return (s == ResourceText.R("COM_IDS_CATEGORY_CALENDAR_BUTTON") || s == ResourceText.R("TV_SID_DISABLED"));
        }

        /// <summary>
        /// Joins two TTS phrases with ", ", or with a bare comma when s2 is one of the two
        /// localized labels in IsNotPauseSymbol; for example, ("Title", "Next") gives "Title,
        /// Next". An empty s1 returns s2 unchanged.
        /// </summary>
        public static string ConcatTtsText(string s1, string s2)
        {
            Logger.Info(" ");
            if (s1 == "")
                return s2;

            if (IsNotPauseSymbol(s2))
                return s1 + "," + s2;
            else
                return s1 + ", " + s2;
        }

        // GetAppVersion
        // This method  return application version
        public static String GetAppVersion()
        {
            string appId = "com.quavilor.tv.AccountNudgeService";
            // Looks up a fixed package id; ver is null when no package is returned.
            Tizen.Applications.PackageInformation pkgInfo = Tizen.Applications.PackageManager.GetPackage(appId);
            String ver = pkgInfo?.Version;
            return ver;
        }

        // GetAppYear
        // This method  return year
        public static String GetAppYear()
        {
            string ver = GetAppVersion();

            if (!String.IsNullOrEmpty(ver))
            {
                // Takes the two characters after the first, so "125.0.3" gives "25".
                return ver.Substring(1, 2);
            }

            return String.Empty;
        }

        public static int GetAppYearInt()
        {
            string ver = GetAppYear();

            if (!String.IsNullOrEmpty(ver))
            {
                return Int32.Parse(ver, System.Globalization.CultureInfo.InvariantCulture);
            }

            // Used when no version string is available, which makes is25TVOrHigher true.
            return 25; // default
        }

        public static bool is25TVOrHigher()
        {
            return GetAppYearInt() >= 25;
        }

        // Return true when src text broken with toStartsWith character same.
        public static Boolean IsTextStartsWithEN(string src, string str)
        {
            CultureInfo ci = new CultureInfo("en-US");
            // Case-sensitive prefix test under en-US rules, whatever the device language is.
            return (src.StartsWith(str, false, ci));
        }
        public static Boolean GetInternetConnState()
        {
            Logger.Start();
            bool isPingSucceed = false;
            // The result comes back through the ref argument; isPingSucceed stays false unless the
            // call sets it.
            Tizen.TV.Network.TVConnection.NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref isPingSucceed);
            Logger.End();

            return isPingSucceed;
        }

        /**
        * @brief Initialize language
        * reads device language
        * deliver language code to TextResources/Culture
        * @return None
        */
        public static void InitMenuLanguage()
        {
            Logger.Start();
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out string menuLanguage);
            // Must run before any ResourceText.R lookup that relies on the default culture;
            // Program.OnCreate calls it during startup.
            string language = TizenToDotnetLocale(menuLanguage);
            Logger.Err("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + language);
            TextResources.TextResources.Resources.Culture = new System.Globalization.CultureInfo(language);
            Logger.End();
        }

        /**
         * @brief Change Tizen locale to dotnet locale
         * Consult https://docs.tizen.org/application/csharp/api/6.0.0/namespace_tizen_1_1_locale_1_1_internal.html and https://learn.microsoft.com/en-us/dotnet/api/system.globalization.cultureinfo?view=net-6.0#constructors
         * for more info
         * @param locale locale in string format
         * @return dotnet locale in string format
         */
        public static string TizenToDotnetLocale(string locale)
        {
            Logger.Err("menu language : " + locale);

            // Remove Charactor encoding 
            if (locale.Contains("."))
            {
                // Cuts an encoding suffix at the first dot, so "en_US.UTF-8" becomes "en_US".
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            Logger.Err("locale before change : " + locale);
            // Rewrites the listed device locale names; for example, "pa_IN" becomes "pa" and
            // "ckb_I" becomes "ckb_IQ". Other names pass through unchanged.
            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ha_NG":
                    locale = "ha";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
                default:
                    break;

            }
            // Underscores become hyphens last, so "en_US" ends as "en-US" and "ckb_IQ" as
            // "ckb-IQ".
            locale = locale.Replace('_', '-');

            Logger.Err("locale after change : " + locale);
            return locale;
        }
    }
}
