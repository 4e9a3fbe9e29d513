/*
 * Supplies localized strings by loading a text resource assembly from the store application's
 * shared resource folder and calling its static methods through reflection.
 * LoadAppsLanguageResource reads the Tizen locale setting, converts it to a .NET culture name and
 * loads the assemblies. That load stores the resource type in a static field that UpdateCulture
 * and GetText depend on. Until the load succeeds, UpdateCulture does nothing and GetText returns
 * the SID it was given. UpdateCulture reads the setting again and calls the resource type's
 * SetCulture with the new culture.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Globalization;

using Tizen.Applications;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.ViewPlugin
{
    public class AppsLanguageResources
    {
        /// <summary>
        /// Stays null until LoadResourceAssemblies finds the type; every lookup checks it and falls
        /// back when it is null.
        /// </summary>
        private static Type storeResourceType;
        /// <summary>
        /// Resolved on the first GetText after the type is loaded and reused afterward; it is never
        /// cleared.
        /// </summary>
        private static MethodInfo methodGetStringValueFromSID;
        /// <summary>
        /// langPath serves as both the satellite folder name and the culture name, e.g. "en-US"
        /// loads &lt;shared&gt;en-US/StoreTextResources.resources.dll and then calls SetCulture
        /// with en-US. No separator is inserted between the shared path and the file names.
        /// </summary>
        private static void LoadResourceAssemblies(String langPath)
        {
            VPATLogger.Error("langPath = " + langPath);
            ApplicationInfo info = new ApplicationInfo("com.quavilor.tv.store");
            if (info == null)
            {
                VPATLogger.Error("appinfo is null,return");
                return;
            }

            string storeShareResPath = info.SharedResourcePath;

            try
            {
                VPATLogger.Error("storeShareResPath = " + storeShareResPath);
                Assembly storeTextAssembly = global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + "StoreTextResources.dll");

                VPATLogger.Error("resource path = " + storeShareResPath + langPath + "/StoreTextResources.resources.dll");
                var storeTextResourcAssembly = global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(storeShareResPath + langPath + "/StoreTextResources.resources.dll");
                // GetType returns null when the type is absent, which leaves storeResourceType
                // null so that GetText and UpdateCulture fall back.
                storeResourceType = storeTextAssembly?.GetType("StoreTextResources.TVResources.Resources");

                if (storeResourceType != null)
                {
                    VPATLogger.Error("storeResourceType is not null.");
                    // If CultureInfo rejects the name, the exception is caught below after
                    // storeResourceType has already been assigned, so GetText still calls into the
                    // resource type.
                    object[] parameters = { new CultureInfo(langPath) };
                    storeResourceType.GetMethod("SetCulture")?.Invoke(null, parameters);
                }

            }
            catch (Exception e)
            {
                VPATLogger.Error("exception:" + e.ToString());
            }

            // Runs after the try/catch, so the ApplicationInfo is released whether or not the
            // loading inside the try threw.
            info.Dispose();
            VPATLogger.Error("End");
        }

        /// <summary>
        /// Does nothing until LoadResourceAssemblies has set the type. Errors from reading the
        /// setting, converting the name or calling SetCulture are logged and not rethrown.
        /// </summary>
        public static void UpdateCulture()
        {
            try
            {
                VPATLogger.Error("UpdateCulture");
                if (storeResourceType != null)
                {
                    VPATLogger.Error("storeResourceType is not null.");
                    String menuLanguage = "";

                    SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);

                    VPATLogger.Error("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
                               
                    object[] parameters = { new CultureInfo(TizenToDotnetLocale(menuLanguage)) };
                    storeResourceType.GetMethod("SetCulture")?.Invoke(null, parameters);
                    VPATLogger.Error("UpdateCulture end.");
                }

            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Falls back to the SID itself when the type is not loaded, when GetStringValueFromSID is
        /// not found, or when it returns null or a non-string. For example, GetText("TV_SID_X")
        /// before loading returns "TV_SID_X".
        /// </summary>
        public static string GetText(String sid)
        {
            string result = null;
            if (storeResourceType != null)
            {             
                object[] parameters = { sid, null };
                if (methodGetStringValueFromSID == null)
                    methodGetStringValueFromSID = storeResourceType.GetMethod("GetStringValueFromSID");
                result = methodGetStringValueFromSID?.Invoke(null, parameters) as String;
            }

            VPATLogger.Info("sid = " + sid + ", result = " + result);
            if (result == null)
            {
                return sid;
            }

            return result;
        }

        /// <summary>
        /// Example: "ko_KR.UTF-8" loses its ".UTF-8" suffix, matches no case and becomes "ko-KR";
        /// "ckb-I" maps to "ckb_IQ" and then to "ckb-IQ". A null input throws at Contains, and an
        /// empty string comes back empty.
        /// </summary>
        private static string TizenToDotnetLocale(String localeLanguage)
        {
            // Cuts at the first dot, so any encoding suffix is dropped before the switch compares
            // names.
            if (localeLanguage.Contains("."))
            {
                localeLanguage = localeLanguage.Substring(0, localeLanguage.IndexOf('.'));
            }

            switch (localeLanguage) {
                case "az_AZ":
                    localeLanguage = "az-Cyrl-AZ";
                    break;
                case "bs_BA":
                    localeLanguage = "bs";
                    break;
                case "ckb-I":
                case "ckb_I":
                    localeLanguage = "ckb_IQ";
                    break;
                case "kok_I":
                    localeLanguage = "kok_IN";
                    break;
                case "sr_RS":
                    localeLanguage = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    localeLanguage = "uz-Cyrl-UZ";
                    break;
                case "pa_PK":
                    localeLanguage = "pa-IN";
                    break;
                case "ha_NG":
                    localeLanguage = "ha-Latn-NG";
                    break;
                case "ku_TR":
                    localeLanguage = "ku";
                    break;
                case "mni_I":
                    localeLanguage = "mni_IN";
                    break;
                case "sat_I":
                    localeLanguage = "sat_IN";
                    break;
                case "mai_I":
                    localeLanguage = "mai_IN";
                    break;
            }

            // Runs after the switch, so mapped values that are written with underscores, such as
            // "kok_IN", also end up hyphenated.
            return localeLanguage.Replace('_', '-');
        }

        /// <summary>
        /// Must run before GetText or UpdateCulture can return anything but fallbacks. Unlike
        /// UpdateCulture, nothing here catches exceptions, so a failure while reading or converting
        /// the setting reaches the caller.
        /// </summary>
        public static void LoadAppsLanguageResource()
        {
            String menuLanguage = "";
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
            VPATLogger.Error("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
            LoadResourceAssemblies(TizenToDotnetLocale(menuLanguage));
        }
    }
}
