/*
 * Wraps device settings, package data and app launches behind one shared
 * FunctionProvider.Instance, so the rest of the search reads vconf keys, the device store and
 * system settings through named methods instead of raw keys. Most methods make one read and one
 * comparison and keep no state between calls. The launch methods build an AppControl request and
 * send it at once. The logging helpers prefix their marks so they can be found in the search log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service
{
    /// <summary>
    /// The search's gateway to device state and launches: settings and vconf reads, app launches,
    /// voice guide, layout and the performance marks that the programs log.
    /// </summary>
    public class FunctionProvider
    {
        public const string LAUNCHTYPE_DEEPLINK = "deeplink";

        private const string APP_ID = "com.quavilor.tv.searchall";
        private const string THUMBNAIL_IMAGE_HEIGHT = "242";
        private const int CP_ICON_PIXEL_SIZE = 60;

        /// <summary>
        /// The constructor is private, so this is the only instance.
        /// </summary>
        public static FunctionProvider Instance { get; } = new FunctionProvider();

        private FunctionProvider()
        {
        }

        public void PerformanceCheck(string mark)
        {
            SearchLogger.Log("[PERF] " + mark);
        }

        public bool IsLiteMode()
        {
            return Vconf.GetBool("db/searchall/lite_mode");
        }

        public bool IsSupportUMD()
        {
            return Vconf.GetBool("db/searchall/umd_support");
        }

        public bool IsOSDReversed()
        {
            return Vconf.GetBool("db/menu/system/osd_reverse");
        }

        public bool IsDebugOrPerfFirmwareBuildType()
        {
            string type = Vconf.GetString("db/system/firmware_build_type");
            // A missing or empty build type matches neither string, so the check gives false.
            return type == "debug" || type == "perf";
        }

        public string GetCommonSearchVer()
        {
            return typeof(FunctionProvider).Assembly.GetName().Version.ToString();
        }

        /// <summary>The search package's root folder; its shared/res holds the text resource DLLs.</summary>
        public string GetCommonSearchPath()
        {
            return AppContext.BaseDirectory;
        }

        public bool GetNetworkState()
        {
            // Any nonzero status counts as connected, e.g. 1 and 2 both give true.
            return Vconf.GetInt("memory/dnet/status") != 0;
        }

        public int GetTermsAndCondition()
        {
            return Vconf.GetInt("db/smarthub/terms_and_conditions");
        }

        public string GetPinCode()
        {
            return Vconf.GetString("db/menu/system/change_pin");
        }

        public int GetCPIconPixelSize()
        {
            return CP_ICON_PIXEL_SIZE;
        }

        public static string GetThumbnailImageHeight()
        {
            return THUMBNAIL_IMAGE_HEIGHT;
        }

        /// <summary>A server image that stands for "no image" carries "default" in its file name.</summary>
        public static bool CheckDefaultImage(string imagePath)
        {
            // Case does not matter: "thumb_DEFAULT.png" gives true, "thumb_01.png" gives false,
            // and null or empty gives false.
            return !string.IsNullOrEmpty(imagePath) && imagePath.IndexOf("default", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public bool AppIsInstalled(string appID)
        {
            // A package counts as installed when the device store has its version key; a null or
            // empty id is never installed.
            return !string.IsNullOrEmpty(appID) && DeviceStore.Contains("package/" + appID + "/version");
        }

        /// <summary>0: not installed, 1: installed, 2: installed and locked.</summary>
        public int GetAppStateInfo(string appID)
        {
            if (!AppIsInstalled(appID))
            {
                return 0;
            }
            // Example: an installed app whose locked flag is true gives 2, while a null id stops
            // at the first check and gives 0.
            return DeviceStore.GetBool("package/" + appID + "/locked") ? 2 : 1;
        }

        public void GetAllDomainAppLockedInfo(bool isMapVisibilityCheck)
        {
            SearchLogger.Log("isMapVisibilityCheck = " + isMapVisibilityCheck);
        }

        public string GetMetadataKey(string key, string appID)
        {
            return DeviceStore.GetString("package/" + appID + "/metadata/" + key);
        }

        public bool GetTvSyncState(out WASDBSyncState syncState)
        {
            // The int is cast without a range check, so a value with no matching WASDBSyncState
            // member passes through as it is; the method always returns true.
            syncState = (WASDBSyncState)Vconf.GetInt("memory/wasdb/sync_state");
            return true;
        }

        public string ReplaceString(string source, string oldValue, string newValue)
        {
            // A null source gives null instead of throwing.
            return source?.Replace(oldValue, newValue);
        }

        public void PrintFullLog(string text)
        {
            SearchLogger.Log(text);
        }

        public void UpdateLayout(ComponentBase component, string name = null)
        {
            component?.UpdateLayout();
        }

        public void VoiceGuide(string text, bool interrupt = true)
        {
            // When the accessibility TTS setting is off the text is dropped; when it is on, the
            // text goes to both the search log and the platform log under the TTS tag.
            if (Vconf.GetBool("db/setting/accessibility/tts"))
            {
                SearchLogger.Log("[TTS] " + text);
                Tizen.Log.Info("TTS", text);
            }
        }

        public void LaunchAppWithAul(string appID, Dictionary<string, string> args)
        {
            AppControl request = new AppControl { ApplicationId = appID, Operation = "http://tizen.org/appcontrol/operation/default" };
            if (args != null)
            {
                foreach (var arg in args)
                {
                    // Each pair becomes one extra-data entry on the launch request; when args is
                    // null the request is sent with no extra data.
                    request.ExtraData.Add(arg.Key, arg.Value);
                }
            }
            AppControl.SendLaunchRequest(request);
        }

        public void LaunchWebAppWithWAS(string appID, string callerID, string payload, string launchType)
        {
            AppControl request = new AppControl { ApplicationId = appID, Operation = "http://tizen.org/appcontrol/operation/default" };
            request.ExtraData.Add("caller", callerID);
            // A null payload is sent as an empty string.
            request.ExtraData.Add("PAYLOAD", payload ?? "");
            request.ExtraData.Add("launch_type", launchType);
            AppControl.SendLaunchRequest(request);
        }

        public static bool IsUSBKeyboard(View.KeyEventArgs e)
        {
            // The match is a case-insensitive substring test on the device name, e.g. "USB
            // Keyboard" gives true; a null event, key or name gives false.
            return e?.Key?.DeviceName != null && e.Key.DeviceName.IndexOf("keyboard", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool IsDetentKeyDevice(View.KeyEventArgs e)
        {
            return e?.Key?.DeviceName != null && e.Key.DeviceName.IndexOf("detent", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool IsIMEKey(View.KeyEventArgs e)
        {
            return e?.Key?.DeviceName != null && e.Key.DeviceName.IndexOf("ime", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool isHintShow()
        {
            return !Vconf.GetBool("db/searchall/voice_hint_hidden");
        }

        /// <summary>The voice hint shows when the menu language has hints; lang gets that language.</summary>
        public static bool CheckVoiceHintShowingCondition(out string lang)
        {
            // lang is filled from the menu language even when the hint is hidden, so callers can
            // use it whatever the result.
            SystemSettings.GetValueString(SystemSettingsKey.MenuLanguage, out lang);
            return isHintShow() && !string.IsNullOrEmpty(lang);
        }
    }
}
