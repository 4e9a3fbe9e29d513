/*
 * Static helpers for the launch plugin that read device state from system settings and system
 * info, convert locale, launch-type and birthday strings into usable values, and manage a shared
 * popup root layout for on-screen UI. Most readers catch exceptions, log them and fall back to
 * false, zero or an empty string, so callers never see a settings failure. IsNeedSkipSSO and
 * IsSupportUpdateNotification combine the other device checks into single decisions. Three static
 * fields hold state across calls: the lazily created popup root, the last focused view and the
 * cloud game dictionary that GetCloudGame rebuilds. The popup root is created on first use by
 * GetPopupParent or GetTextHeightForWidth.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Nodes;
using Tizen.Applications;
using Tizen.TV.Service.Sso;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// LaunchPluginCommonUtils class
    /// </summary>
    class LaunchPluginCommonUtils
    {
        /// <summary>
        /// Returns true only when the token setting can be read and is not the empty string; a read
        /// exception or an empty value both give false.
        /// </summary>
        public static bool GetAtoken()
        {
            var atoken = string.Empty;
            try
            {
                SystemSettings.GetValueString(SystemSettingsKey.DbPathAtoken, out atoken);
                if (string.Empty == atoken)
                {
                    return false;
                }
            }
            catch
            {
                LaunchPluginLogger.E("get atoken value error ");
                return false;
            }
            return true;
        }
        public static void SetTerms()
        {
            // Starts at 0, so the check below is reached only when the read succeeded; a failed
            // read returns before any write.
            int terms = 0;
            SystemSettingsKey systemSettingsKey = SystemSettingsKey.DbPathDataControlDisclaimer;
            try
            {
                SystemSettings.GetValueInt(systemSettingsKey, out terms);
            }
            catch
            {
                LaunchPluginLogger.E("get db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree value error ");
                return;
            }
            LaunchPluginLogger.Log($"terms {terms}");
            // Only a stored 0 is changed to 1; any other value is left as it is, so repeated calls
            // write at most once.
            if (terms == 0)
            {
                try
                {
                    SystemSettings.SetValueInt(systemSettingsKey, 1);
                }
                catch
                {
                    LaunchPluginLogger.E("set db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree  error ");
                    return;
                }
            }
        }

        public static string TizenToDotnetLocale(string locale)
        {
            // A suffix after the first '.' is dropped before the table lookup, e.g. "ko_KR.UTF-8"
            // becomes "ko_KR". A null locale throws here.
            if (locale.Contains("."))// Remove the part after "." from Tizen ISO 639-3 codes
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }

            // Only the listed Tizen codes are remapped; every other code passes through unchanged
            // to the separator replacement below.
            switch (locale)
            {
                case "az_AZ": locale = "az-Cyrl-AZ"; break;
                case "bs_BA": locale = "bs"; break; // Tizen : "bs_BA", Dotnet : "bs-Cyrl-BA"/"bs-Latn-BA", For NET6 issue
                case "ckb-I":
                case "ckb_I": locale = "ckb_IQ"; break; //Crash on this language (.NET7)
                case "kok_I": locale = "kok_IN"; break;
                case "sr_RS": locale = "sr"; break; // Tizen : "sr-RS", Dotnet : "sr-Cyrl-RS"/"sr-Latn-RS"
                case "uz_UZ":
                case "uz_UZ@cyrillic": locale = "uz-Cyrl-UZ"; break;
                case "pa_PK": locale = "pa-IN"; break; //Solved in .NET7
                case "ha_NG": locale = "ha-Latn-NG"; break; //Solved in .NET7
                case "ku_TR": locale = "ku"; break;
                case "mni_I": locale = "mni_IN"; break; //Solved in .NET 8
                case "ks_IN": locale = "ks"; break; //Solved in .NET 8
                case "sat_I": locale = "sat_IN"; break; //Solved in .NET 8
                case "mai_I": locale = "mai_IN"; break; //Solved in .NET 8
            }
            // Underscores become hyphens last, so table targets such as "ckb_IQ" or "mai_IN" end
            // as "ckb-IQ" and "mai-IN", and an unlisted "ko_KR" becomes "ko-KR".
            return locale.Replace('_', '-');
        }
        public static string GetEdenAppName()
        {
            LaunchPluginLogger.Log("");
            // If the settings read throws, the exception is logged and the local is returned as it
            // stands, starting from string.Empty.
            string edenAppName = string.Empty;
            try
            {
                SystemSettings.GetValueString(SystemSettingsKey.RuntimeEdenFirstLaunchPanel, out edenAppName);
                LaunchPluginLogger.I("edenAppName :" + edenAppName);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.E("get SYSTEM_SETTINGS_KEY_FIRST_SCREEN_TYPE exception, e :" + e.ToString());
            }
            return edenAppName;
        }

        /// <summary>
        /// when cn or FRL or hotel mode or B2B, no need sso
        /// </summary>
        public static bool IsNeedSkipSSO()
        {
            bool bSkip = false;
            // The || chain stops at the first true check, so once hotel mode is on, the country,
            // B2B, emulator and product checks are not run and log nothing.
            if (IsHotelMode() || GetCountryCode() == "CN" || IsB2BSupport() || IsSDKEmulator() || IsLFDModel())
            {
                bSkip = true;
            }
            LaunchPluginLogger.Log("bSkip: " + bSkip.ToString());
            return bSkip;
        }

        /// <summary>
        /// get country code
        /// </summary>
        public static string GetCountryCode()
        {
            // On a read exception the error is only logged and the method returns the value the
            // local holds, initially string.Empty; callers compare the result with codes such as
            // "CN" and "FR".
            var countryCode = string.Empty;
            try
            {
                SystemSettings.GetValueString(SystemSettingsKey.DbPathCountryIso, out countryCode);
                LaunchPluginLogger.Log("countryCode: " + countryCode);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("GetCountryCode error: " + e.ToString());
            }
            return countryCode;
        }

        /// <summary>
        /// check hotel Mode
        /// </summary>
        public static bool IsHotelMode()
        {
            try
            {
                int mode = system_info.GetInt(SystemInfoKeye.HotelModeOn);
                LaunchPluginLogger.Log("IsHotelMode: " + mode.ToString());
                // Any non-zero value counts as hotel mode on; an exception from system_info is
                // treated as off.
                if (0 == mode)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// check B2B Supporting
        /// </summary>
        public static bool IsB2BSupport()
        {
            try
            {
                // A failed lookup is treated the same as a disabled option and returns false.
                bool b2bEnable = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                LaunchPluginLogger.Log("IsB2BSupport: " + b2bEnable.ToString());
                return b2bEnable;
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// check Tizen SDK Emulator environment
        /// </summary>
        public static bool IsSDKEmulator()
        {
            try
            {
                int sdkEmulatorEnable = 0;
                SystemSettings.GetValueInt(SystemSettingsKey.RuntimeEmulator, out sdkEmulatorEnable);
                LaunchPluginLogger.Log("Is SDKEmulator = " + sdkEmulatorEnable.ToString());
                // Only the exact value 1 means emulator; 0, any other number or a read exception
                // give false.
                if (sdkEmulatorEnable == 1)
                {
                    LaunchPluginLogger.Log("Is SDKEmulator.");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// check LFD Product Model.
        /// </summary>
        public static bool IsLFDModel()
        {
            LaunchPluginLogger.I("");
            try
            {
                int nProductType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                LaunchPluginLogger.I("ProductType = " + nProductType.ToString());
                // Product type 4 returns true whether or not the flag is set; the flag only
                // selects which line is logged. Any other type, or an exception, gives false.
                if (nProductType == 4)
                {
                    bool bFlipmode = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    if (bFlipmode)
                    {
                        LaunchPluginLogger.Log("This is Flip product.");
                    }
                    else
                    {
                        LaunchPluginLogger.Log("This is Signage product.");
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
            return false;
        }

        /// <summary>
        /// check LFD Product is flip Model.
        /// </summary>
        public static bool IsFlipProduct()
        {
            try
            {
                LaunchPluginLogger.Log("Check whether this is LFD Model Flip product.");
                int nProductType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                LaunchPluginLogger.Log("ProductType = " + nProductType.ToString());
                // Unlike IsLFDModel, this needs both product type 4 and the flag to be true; type
                // 4 without the flag falls through to false.
                if (nProductType == 4)
                {
                    bool bFlipmode = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    LaunchPluginLogger.Log("IsFlip = " + bFlipmode.ToString());
                    if (bFlipmode)
                    {
                        LaunchPluginLogger.Log("This is Flip product.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("Exception e = " + e.Message);
                return false;
            }
            return false;
        }

        public static bool IsSupportUpdateNotification()
        {
            LaunchPluginLogger.Log("");
            // The country code "FR" alone is enough; otherwise the device-info value must be
            // exactly "1".
            if (GetCountryCode() == "FR" || (!string.IsNullOrEmpty(LaunchPluginDeviceInfo.Instance.IsUpdateNotification)
                    && LaunchPluginDeviceInfo.Instance.IsUpdateNotification == "1"))
            {
                LaunchPluginLogger.Log("This country supports UpdateNotification.");
                return true;
            }

            return false;
        }
        /// <summary>
        /// check LaunchType
        /// </summary>
        public static LaunchPluginDefines.LaunchType GetLaunchType(string launchType)
        {
            // Lower-casing first makes matching case-insensitive, so "DeepLink" and "DEEPLINK"
            // both map to eDeeplink. A null argument throws here.
            string userType = launchType.ToLowerInvariant();
            LaunchPluginLogger.Log("launchType =" + launchType + ",userType = " + userType);
            LaunchPluginDefines.LaunchType eType;

            switch (userType)
            {
                case "deeplink":
                    eType = LaunchPluginDefines.LaunchType.eDeeplink;
                    break;
                case "force":
                // "force" and "forcelaunch" are aliases for the same type.
                case "forcelaunch":
                    eType = LaunchPluginDefines.LaunchType.eForce;
                    break;
                case "native":
                    eType = LaunchPluginDefines.LaunchType.eNative;
                    break;
                case "preload":
                    eType = LaunchPluginDefines.LaunchType.ePreload;
                    break;
                case "background":
                    eType = LaunchPluginDefines.LaunchType.eBackground;
                    break;
                case "backgroundanddeeplink":
                    eType = LaunchPluginDefines.LaunchType.eBackgroundAndDeeplink;
                    break;
                default:
                    // Any unrecognised string, including an empty one, maps to eEmpty instead of
                    // throwing.
                    eType = LaunchPluginDefines.LaunchType.eEmpty;
                    break;
            }
            return eType;
        }

        /// <summary>
        /// format birthday, 20110101 -> Year: 2011, Month: 1, Day: 1
        /// </summary>
        public static void FormatBirthday(string birth, out int year, out int month, out int day)
        {
            // All three outputs are zeroed first, so any field that cannot be parsed stays 0.
            year = month = day = 0;
            try
            {
                // Each TryParse overwrites its output, with 0 on non-numeric text. If birth is
                // shorter than 8 characters, a Substring throws and the catch keeps the fields
                // already parsed: "2011" gives year 2011 with month and day left 0.
                int.TryParse(birth.Substring(0, 4), NumberStyles.Integer, CultureInfo.InvariantCulture, out year);
                int.TryParse(birth.Substring(4, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out month);
                int.TryParse(birth.Substring(6, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out day);
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("FormatBirthday: " + e.ToString());
            }
        }

        /// <summary>
        /// get UTC age by birthday
        /// </summary>
        public static int GetAge(int birthYear, int birthMonth, int birthDay)
        {
            int age = 0;
            DateTime utcNow = DateTime.UtcNow;

            LaunchPluginLogger.Log("utcNow: " + utcNow.ToString());

            // When this year's birthday has been reached (a later month, or the same month on or
            // after the day), the full year difference is the age; otherwise one year is taken off
            // by adding 1 to birthYear. For birth month 6, day 15 checked in month 3 of year Y,
            // the result is Y - (birthYear + 1).
            if ((utcNow.Month > birthMonth) || (utcNow.Month == birthMonth && utcNow.Day >= birthDay))
            {
                age = birthYear;
            }
            else
            {
                age = birthYear + 1;
            }

            age = utcNow.Year - age;

            LaunchPluginLogger.Log("age: " + age.ToString());
            return age;
        }

        public static void CreatePopupRootLaylout()
        {
            // Creates the root layout only once; later calls reuse it, and the screen size below
            // is recorded only on that first creation.
            if (popupRootLayout == null)
            {
                // The layout is attached to the default layer of the main window, made transparent
                // and raised to the top so popups added to it draw above other content on that
                // layer.
                popupRootLayout = new RootLayout(global::Tizen.NUI.Window.Instance.GetDefaultLayer());
                popupRootLayout.BackgroundColor = global::Tizen.NUI.Color.Transparent;
                popupRootLayout.Name = "pluginPopupRoot";
                popupRootLayout.RaiseToTop();
                popupRootLayout.Focusable = true;
                LaunchPluginLogger.Log("popupRootLayout UnitSize W:" + popupRootLayout.UnitSize.Width + ",H:" + popupRootLayout.UnitSize.Height);
                // The root's UnitSize is copied into LaunchPluginOSDDefines so other OSD code can
                // use it as the screen width and height.
                LaunchPluginOSDDefines.Multi_SCREEN_W = popupRootLayout.UnitSize.Width;
                LaunchPluginOSDDefines.Multi_SCREEN_H = popupRootLayout.UnitSize.Height;
            }
        }

        public static Layout GetPopupParent()
        {
            // Creating the root here means callers always get a non-null parent, whatever the call
            // order.
            CreatePopupRootLaylout();
            return popupRootLayout;
        }

        /// <summary>
        /// Shared by every popup and by text measurement; it is created lazily and not released by
        /// any method here.
        /// </summary>
        private static RootLayout popupRootLayout = null;

        /// <summary>
        /// Measures wrapped text by laying out a temporary multi-line TextBox with the given width
        /// and point size, reading its height and then discarding it.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            LaunchPluginLogger.Log("");
            CreatePopupRootLaylout();
            int textHeight = -1;
            TextBox textBox = new TextBox("C_TextBoxMultiLine_01");
            textBox.UnitSizeWidth = width;
            textBox.Text = text;
            textBox.PointSize = fontSize;
            textBox.OverflowOption = OverflowOption.Wrap;
            // The TextBox is attached to the popup root before its height is read and is removed
            // and disposed right after, so it is not left on the layout.
            popupRootLayout.Add(textBox);
            textHeight = textBox.UnitSize.Height;
            popupRootLayout.Remove(textBox);
            textBox.Dispose();
            LaunchPluginLogger.Log("textHeight :" + textHeight.ToString());
            return textHeight;
        }

        /// <summary>
        /// Accepts any object: a View is first detached from its parent, then a public method named
        /// Dispose is found by reflection and invoked with no arguments, so types that are not
        /// IDisposable are handled too.
        /// </summary>
        public static void ComponentDispose(object mObj)
        {
            try
            {
                LaunchPluginLogger.I("");
                if (mObj != null)
                {
                    View objView = mObj as View;
                    if (null != objView && null != objView.GetParent())
                    {
                        objView.GetParent()?.Remove(objView);
                    }
                    // If the type has more than one public Dispose overload, this lookup throws;
                    // that exception, like any thrown by Dispose itself, is logged and swallowed
                    // by the catch.
                    MethodInfo info = mObj.GetType().GetMethod("Dispose");
                    if (null != info)
                    {
                        info.Invoke(mObj, null);
                    }
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.I("ComponentDispose ex = " + e.Message);
            }
        }

        /// <summary>
        /// Holds the most recent non-null view passed to SetLastFocusWgt; it is only read back by
        /// GetLastFocusWgt.
        /// </summary>
        static View lastFocusWgt = null;

        public static void SetLastFocusWgt(View focusedWgt)
        {
            // A null argument is ignored, so the stored view cannot be cleared through this
            // setter.
            if (focusedWgt != null)
            {
                lastFocusWgt = focusedWgt;
            }
        }

        public static View GetLastFocusWgt()
        {
            return lastFocusWgt;
        }

        /// <summary>
        /// Maps cloud game app ids to app names; GetCloudGame rebuilds it, and it is public so
        /// other code reads it directly.
        /// </summary>
        public static Dictionary<string, string> cloudGameList = new Dictionary<string, string>();
        public static void GetCloudGame()
        {
            LaunchPluginLogger.Log("");
            // The list is cleared before reading, so a missing setting, bad JSON or an exception
            // leaves it empty or partly filled instead of holding old entries.
            cloudGameList.Clear();
            try
            {
                string jsonValue = VconfWrapper.GetString(LaunchPluginDefines.DB_GAMINGHUB_SUPPORTED_CLOUDGAMES, true);
                if (string.IsNullOrEmpty(jsonValue))
                {
                    LaunchPluginLogger.Log("vconf string is null, just return.");
                    return;
                }
                // The setting must hold a JSON object with a "cloudgamelist" array; a root of
                // another JSON kind fails the cast and ends in the catch.
                JsonObject cloudGameInfo = (JsonObject)JsonNode.Parse(jsonValue);
                if (cloudGameInfo != null && cloudGameInfo["cloudgamelist"] != null)
                {
                    JsonArray list = (JsonArray)cloudGameInfo["cloudgamelist"];
                    LaunchPluginLogger.Log("list = " + list.GetType()?.ToString() + ",list.Count = " + list.Count.ToString());
                    foreach (JsonNode element in list)
                    {
                        string appId = null;
                        string appName = null;
                        // ToFullString returns the raw text of a JSON string value, without
                        // quotes, and indented JSON for an object or array; a missing field stays
                        // null.
                        if (element["app_id"] != null)
                        {
                            appId = element["app_id"].ToFullString();
                        }
                        if (element["app_name"] != null)
                        {
                            appName = element["app_name"].ToFullString();
                        }
                        // Add throws on a null or duplicate app_id, which jumps to the catch and
                        // keeps only the entries added before that element.
                        cloudGameList.Add(appId, appName);
                    }
                    LaunchPluginLogger.Log($"cloudGameList.Count = " + cloudGameList.Count);
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log($"exception = " + e.ToString());
            }
        }
    }
}
