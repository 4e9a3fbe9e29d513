/*
 * Provides one shared helper for the apps tab widget that gathers device, locale and configuration
 * checks: age-lock decisions and the list of age-lock choices, touch, mouse, product-type and
 * login queries, and TTS text handling. The static instance is built eagerly, and its constructor
 * runs Init, which reads the language and country code from vconf, subscribes to language changes,
 * and pulls the update-notification and age-lock settings from ComSSAPI through reflection. The
 * age-lock methods share the Countrycode and IsAgeLock values captured there and read the current
 * lock level from vconf on each call. A StringBuilder held by the instance collects
 * comma-separated message text that callers add to with UpdateWholeMsg, read with GetWholeMsg,
 * trim to the TTS byte budget with CheckWholeMsgByte and reset with ClearWholeMsg. Many of the
 * device and configuration queries catch exceptions and return a fixed default instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Tizen.TV.System.Config;
using static Tizen.TV.System.Vconf;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.Sso;
using Tizen.TV.DownloadableApplications.ComSS;

using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// Apps pp utils class.
    /// </summary>
    public class AppsPPUtils
    {
        /// <summary>
        /// Static instance
        /// </summary>
        private static AppsPPUtils instance = new AppsPPUtils();

        /// <summary>
        /// Check inited.
        /// </summary>
        private bool bInited;

        /// <summary>
        /// Flag to init AgeLockText array
        /// </summary>
        private bool bAgeLockTextInit;

        /// <summary>
        /// The age lock text array
        /// </summary>
        public string[] AgeLockTextArray = { "OFF" };

        /// <summary>
        /// Initializes a new instance of the <see cref="AppsPPUtils"/> class.
        /// </summary>
        public AppsPPUtils()
        {
            // Field initializers such as wholeMsg and AgeLockTextArray run before this body, so
            // Init can already rely on the array holding "OFF" when it appends the age entries.
            Init();
        }

        /// <summary>
        /// Message list
        /// </summary>
        StringBuilder wholeMsg = new StringBuilder();

        /// <summary>
        /// Gets the instance
        /// </summary>
        public static AppsPPUtils Instance
        {
            // Returns the object created by the static initializer, so Init has already run by the
            // time any caller reaches it.
            get { return instance; }
        }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        /// <value>The language.</value>
        private string Language
        {
            // Set by Init and refreshed by OnLanguageChange; it is the value a vconf notification
            // is compared against to decide whether the culture must be updated.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the countrycode.
        /// </summary>
        /// <value>The countrycode.</value>
        private string Countrycode
        {
            // Read from vconf only once, in Init, and never refreshed afterwards; IsBrazilCountry
            // compares it with "BR".
            get;
            set;
        }

        /// <summary>
        /// Gets or sets update notification.
        /// </summary>
        /// <value>The is update notification.</value>
        private string IsUpdateNotification
        {
            // Holds the raw "updateNotification" configuration string; only the value "1" has an
            // effect, in GetCommonConfigurationInfoFromComSSAPI.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the age lock.
        /// </summary>
        /// <value>The is age lock.</value>
        public string IsAgeLock
        {
            // Holds the raw "ageLock" configuration string, a comma-separated list of ages; any
            // non-empty value turns age-lock support on and also supplies the choices for
            // AgeLockTextArray.
            get;
            set;
        }

        /// <summary>
        /// Init this instance.
        /// </summary>
        private void Init()
        {
            // The flag belongs to the instance, so the guard only stops a second run on the same
            // object, and it is set only after the configuration fetch has finished.
            if (!bInited)
            {
                ATWidgetLogger.Info($"Init.");
                Language = VconfWrapper.GetString(ATWidgetCommonDefine.DB_MENU_WIDGET_LANGUAGE, true);
                Countrycode = VconfWrapper.GetString(ATWidgetCommonDefine.DB_COMSS_COUNTRYCODE, true);
                // Registers OnLanguageChange so that later language changes update Language and
                // the resource culture; the country code gets no matching subscription.
                VconfWrapper.NotifyKeyChanged(ATWidgetCommonDefine.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange, null);

                // Must run after Countrycode is read, because it calls IsAgeLockSupport, which
                // depends on IsBrazilCountry.
                GetCommonConfigurationInfoFromComSSAPI();
                bInited = true;
            }
            else
            {
                ATWidgetLogger.Info($"It has been inited. ");
            }
        }

        /// <summary>
        /// Ons the language change
        /// </summary>
        /// <param name="node">Vconf node</param>
        /// <param name="userData">User data</param>
        private void OnLanguageChange(IntPtr node, IntPtr userData)
        {
            // Reads the new value directly from vconf instead of trusting the callback arguments,
            // which are not used.
            string language = VconfWrapper.GetString(ATWidgetCommonDefine.DB_MENU_WIDGET_LANGUAGE, true);
            ATWidgetLogger.Info($"Previous Language:{Language}, Current Language:{language}");
            // A null read or an unchanged value is ignored, so repeated notifications for the same
            // language do not reload the culture.
            if (language != null && language != Language)
            {
                //System language change;
                ATWidgetLogger.Info($"Lang Changed");
                Language = language;
                ATWidgetLogger.Info($"UpdateCulture");
                AppsLanguageResources.UpdateCulture();
            }
        }

        /// <summary>
        /// Determines whether this instance is age lock support.
        /// </summary>
        private bool IsAgeLockSupport()
        {
            // Support needs either the Brazil country code or a non-empty ageLock configuration,
            // and in both cases IsLFDModel must be false. For example, country "DE" with ageLock
            // "12,16" gives true on a model whose product type is not 4.
            if ((IsBrazilCountry() || !string.IsNullOrEmpty(IsAgeLock)) && !IsLFDModel())
            {
                ATWidgetLogger.Info($"IsAgeLockSupport = true");

                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the age lock popup needs to be shown.
        /// </summary>
        public bool IsNeedShowPopup()
        {
            ATWidgetLogger.Error("");
            if (IsAgeLockSupport() == true)
            {
                // The level is read from vconf on each call, so a user change takes effect at
                // once; an empty value or "OFF" means no lock is active.
                string vconfAgeLimit = VconfWrapper.GetString(ATWidgetCommonDefine.DB_AGE_LOCK, true);
                if (string.IsNullOrEmpty(vconfAgeLimit) || vconfAgeLimit == "OFF")
                {
                    ATWidgetLogger.Error("No need display lock image~");
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether is need age lock.
        /// </summary>
        /// <param name="appAge"><age/></param>
        public bool IsNeedAgeLock(string appAge)
        {
            ATWidgetLogger.Info("appAge : " + appAge);
            try
            {
                // The first check is covered by IsNullOrEmpty; both null and empty ages mean the
                // app is never locked.
                if (appAge == "" || string.IsNullOrEmpty(appAge))
                {
                    return false;
                }

                // A non-numeric age makes Parse throw, and the catch below turns that into false.
                int appAgeLimit = int.Parse(appAge, CultureInfo.InvariantCulture);
                // An age of 0 marks an app with no age rating, so it is never locked whatever the
                // setting is.
                if (appAgeLimit == 0)
                {
                    return false;
                }

                if (IsAgeLockSupport() == true)
                {
                    string vconfAgeLimit = VconfWrapper.GetString(ATWidgetCommonDefine.DB_AGE_LOCK, true);
                    if (string.IsNullOrEmpty(vconfAgeLimit) || vconfAgeLimit == "OFF")
                    {
                        ATWidgetLogger.Error("No need age lock ");
                        return false;
                    }

                    // Only the first two characters of the stored level are parsed, which turns an
                    // entry such as "18+" into 18. A value shorter than two characters makes
                    // Substring throw, and the catch then returns false.
                    int temp = int.Parse(vconfAgeLimit.Substring(0, 2), CultureInfo.InvariantCulture);
                    ATWidgetLogger.Error("vconfAgeLimit & appAge : " + temp.ToString() + " & " + appAgeLimit.ToString());
                    // The lock applies when the app's age is at or above the chosen level: app age
                    // "16" with level "14+" gives 16 >= 14 and locks, while app age "12" does not.
                    if (appAgeLimit >= temp)
                    {
                        ATWidgetLogger.Error("need age lock");
                        return true;
                    }

                    return false;
                }

                return false;
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("exception : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Determines whether this instance brazil country true or false.
        /// </summary>
        private bool IsBrazilCountry()
        {
            bool retIs = false;

            // Compares against Countrycode exactly as read in Init, so a change of country after
            // start-up is not seen here.
            if (Countrycode == "BR")
            {
                ATWidgetLogger.Info($"Countrycode = " + Countrycode);

                retIs = true;
            }
            else
            {
                retIs = false;
            }

            return retIs;
        }

        /// <summary>
        /// Gets the common configuration info.
        /// </summary>
        /// <param name="propertyKey"><property key/></param>
        private string GetCommonConfigurationInfo(string propertyKey)
        {
            ATWidgetLogger.Error("propertyKey = " + propertyKey);

            // The default is returned when the method is absent or any step throws; the result can
            // also be null when Invoke returns something that is not a string.
            string propertyValue = "";

            try
            {
                ATWidgetLogger.Error("GetCommonConfigurationInfo In");
                ComSSAPI comSS = new ComSSAPI();
                // The method is found by name through reflection rather than called directly, so
                // the code also runs against a ComSSAPI that lacks GetGPMUrlConfigProperties;
                // GetMethod throws if several overloads share that name, and the catch then leaves
                // the empty default.
                MethodInfo methodInfo = comSS.GetType().GetMethod("GetGPMUrlConfigProperties");

                ATWidgetLogger.Error("methodInfo = " + methodInfo);
                if (null != methodInfo)
                {
                    ATWidgetLogger.Error("comSS API : GetGPMUrlConfigProperties exist!");
                    // The key is passed as the only argument, so the method that is found must
                    // take exactly one string-compatible parameter, or Invoke throws and the empty
                    // default is kept.
                    object[] objParamsValue = { propertyKey };
                    propertyValue = methodInfo.Invoke(comSS, objParamsValue) as string;

                    ATWidgetLogger.Error("propertyValue = " + propertyValue);
                }
                else
                {
                    ATWidgetLogger.Error("There is no ComSS API : GetGPMUrlConfigProperties");
                }
            }
            catch (Exception ex)
            {
                ATWidgetLogger.Error("Exception = " + ex.Message);
            }

            return propertyValue;
        }

        /// <summary>
        /// Gets the common configuration info from com ssapi.
        /// </summary>
        private void GetCommonConfigurationInfoFromComSSAPI()
        {
            try
            {
                ATWidgetLogger.Info("");

                IsUpdateNotification = GetCommonConfigurationInfo("updateNotification");
                ATWidgetLogger.Info("IsUpdateNotification = " + IsUpdateNotification);

                if (string.IsNullOrEmpty(IsUpdateNotification) == false)
                {
                    // Only the value "1" acts here: it switches the auto-update vconf setting off.
                    // Any other value, or none, leaves that setting unchanged.
                    if (IsUpdateNotification == "1")
                    {
                        VconfWrapper.SetBool(ATWidgetCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
                    }
                }

                // age lock
                IsAgeLock = GetCommonConfigurationInfo("ageLock");
                ATWidgetLogger.Info("IsAgeLock = " + IsAgeLock);

                // Checked after IsAgeLock is assigned, because IsAgeLockSupport reads it; when
                // IsAgeLock is empty at this point, support can only come from the Brazil country
                // code.
                if (IsAgeLockSupport() == true)
                {
                    // Guards against running SetAgeLockText twice, which would append a second
                    // copy of the age entries to AgeLockTextArray.
                    if (bAgeLockTextInit == false)
                    {
                        if (string.IsNullOrEmpty(IsAgeLock) == false)
                        {
                            // The configured list, for example "12,16", becomes the UI choices
                            // "OFF", "16+", "12+".
                            SetAgeLockText(IsAgeLock);
                        }
                        else
                        {
                            // If there is no configured value,
                            // the lock age is checked from the minimum value (10).
                            SetAgeLockText("10,12,14,16,18");
                        }

                        // Set even if SetAgeLockText caught an error, so the list is never built a
                        // second time.
                        bAgeLockTextInit = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ATWidgetLogger.Error("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Sets age lock text.
        /// </summary>
        /// <param name="ageLockStr"><age lock str/></param>
        private void SetAgeLockText(string ageLockStr)
        {
            try
            {
                // Each comma-separated element is taken as it stands; spaces are not trimmed, so "
                // 12" becomes " 12+".
                string[] arrAgeLockStr = ageLockStr.Split(",");
                // Builds on the current array instead of starting empty, which keeps "OFF" at
                // index 0 ahead of the appended ages.
                ArrayList list = new ArrayList(AgeLockTextArray.ToList());
                // Walks the ages from last to first so that the highest age follows "OFF":
                // "10,12,14,16,18" gives "OFF", "18+", "16+", "14+", "12+", "10+".
                for (int ii = arrAgeLockStr.Length - 1; ii >= 0; --ii)
                {
                    ATWidgetLogger.Info("age : " + arrAgeLockStr[ii]);
                    // A "0" element is skipped, so no "0+" choice appears.
                    if (!arrAgeLockStr[ii].Equals("0"))
                    {
                        list.Add(arrAgeLockStr[ii] + "+");
                    }
                }

                AgeLockTextArray = (string[])list.ToArray(typeof(string));
                ATWidgetLogger.Info("AgeLockTextArray.Length : " + AgeLockTextArray.Length.ToString());
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Gets age lock text.
        /// </summary>
        public string GetAgeLockText()
        {
            ATWidgetLogger.Error("");
            // The localized "off" text is the fallback that stays in place if reading vconf
            // throws.
            string displayText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            try
            {
                displayText = VconfWrapper.GetString(ATWidgetCommonDefine.DB_AGE_LOCK, true);
                ATWidgetLogger.Error("ageLockText == " + displayText);
                // Maps an empty, null or "OFF" vconf value to the localized off text and passes
                // any other level, such as "16+", through unchanged.
                displayText = GetConvertedLockText(displayText);
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("exception :" + e.ToString());
            }

            return displayText;
        }

        /// <summary>
        /// Get Age Lock text for UI Display
        /// </summary>
        /// <param name="ageLockText">Vconf age lock text</param>
        public string GetConvertedLockText(string ageLockText)
        {
            string displayText = null;
            // The first test is covered by IsNullOrEmpty; together with "OFF", these three cases
            // all show the localized off text.
            if (ageLockText == "" || string.IsNullOrEmpty(ageLockText) || ageLockText == "OFF")
            {
                displayText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            }
            else
            {
                displayText = ageLockText;
            }

            return displayText;
        }

        /// <summary>
        /// Gets age lock text index in vconf.
        /// </summary>
        public int GetAgeLockTextIndexInVconf()
        {
            // Index 0 is the default, which in the array built by SetAgeLockText is the "OFF"
            // entry; a stored level missing from the array therefore selects "OFF".
            int ageLockTextIndex = 0;

            try
            {
                string ageLockText = VconfWrapper.GetString(ATWidgetCommonDefine.DB_AGE_LOCK, true);
                ATWidgetLogger.Error("ageLockText :" + ageLockText);

                for (int ii = 0; ii < AgeLockTextArray.Length; ++ii)
                {
                    // The match is exact and case-sensitive, so "18+" in vconf finds the "18+"
                    // entry. A null vconf value makes Equals throw, and the catch keeps index 0.
                    if (ageLockText.Equals(AgeLockTextArray[ii]))
                    {
                        ageLockTextIndex = ii;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("exception :" + e.ToString());
            }

            ATWidgetLogger.Error("Select list index: " + ageLockTextIndex.ToString());
            return ageLockTextIndex;
        }

        /// <summary>
        /// Determines whether is LFD model.
        /// </summary>
        /// <returns></returns>
        public bool IsLFDModel()
        {
            try
            {
                // Reads the product type from system info; any exception is caught and the model
                // is treated as not LFD.
                int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");

                ATWidgetLogger.Info("ProductType = " + productType.ToString());

                // Product type 4 alone decides the result: the pensee_support read below only
                // changes the log line, and both branches return true.
                if (productType == 4)
                {
                    bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");

                    ATWidgetLogger.Error("IsFlip = " + isFlip.ToString());

                    if (isFlip)
                    {
                        ATWidgetLogger.Error("is Flip product.");
                    }
                    else
                    {
                        ATWidgetLogger.Error("is Signage product.");
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Is accessibility in TV ON/OFF - Voice Guide
        /// </summary>
        /// <returns></returns>
        public bool IsTTSOn()
        {
            // Reports the voice guide accessibility setting straight from vconf, with no caching.
            return VconfWrapper.GetBool(ATWidgetCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
        }

        /// <summary>
        /// Get String Length limit for TTS
        /// </summary>
        /// <returns></returns>
        public int GetTtsMaxLength()
        {
            ATWidgetLogger.Error("TTSOn:" + IsTTSOn().ToString());
            if (IsTTSOn())
            {
                // The 1900 budget applies only while TTS is on; 0 is returned otherwise, and
                // CheckWholeMsgByte derives its byte limit from this value.
                return 1900;
            }

            return 0;
        }

        /// <summary>
        /// Play TTS
        /// </summary>
        /// <param name="voiceText"></param>
        public void TtsPlay(string voiceText = "")
        {
            ATWidgetLogger.Error("");
            // Nothing is spoken unless TtsPlayer reports that it is enabled, and an empty text is
            // dropped even then.
            if (TtsPlayer.FlagEnable())
            {
                ATWidgetLogger.Error(voiceText);
                if (string.IsNullOrEmpty(voiceText))
                {
                    //if voice text is empty,then do nothing
                    return;
                }

                TtsPlayer.Play(voiceText, TtsPlayer.ContentPosition.CENTER);
            }
        }

        /// <summary>
        /// Update Whole Message List
        /// </summary>
        /// <param name="str"></param>
        public void UpdateWholeMsg(string str)
        {
            // Null or empty input is ignored, so no empty element or leading comma is added.
            if ((str != null) && (str.Length > 0))
            {
                // Removes only CR LF pairs; a lone "\n" or "\r" stays. For example, "A\r\nB"
                // followed by "C" builds "AB,C".
                string newStr = Regex.Replace(str, "\\r\\n", "");
                // A comma is inserted only between entries, so the first entry has no leading
                // separator.
                if (wholeMsg.Length > 0)
                {
                    wholeMsg.Append(",");
                }

                wholeMsg.Append(newStr);
            }
        }

        /// <summary>
        /// Gets the whole message
        /// </summary>
        /// <returns></returns>
        public StringBuilder GetWholeMsg()
        {
            // Returns the shared builder itself, so changes a caller makes to it alter the message
            // that later calls see.
            return wholeMsg;
        }

        /// <summary>
        /// Clears whole message
        /// </summary>
        public void ClearWholeMsg()
        {
            // Callers need this between messages, since UpdateWholeMsg only ever appends.
            wholeMsg.Clear();
        }

        /// <summary>
        /// Check Whole Message
        /// </summary>
        public string CheckWholeMsgByte(StringBuilder strBuild, int offsetByte = 0)
        {
            // The limit is counted in UTF-8 bytes, not characters, and reads the TTS state on each
            // call through GetTtsMaxLength.
            int maxLength = GetTtsMaxLength();
            ATWidgetLogger.Error("maxLength = " + maxLength.ToString() + ",strBuild.Length = " + strBuild.Length.ToString());
            int tailoffset = ATWidgetCommonDefine.LONG_TEXT_TTS_OFFSET;
            // The usable byte count is the TTS maximum minus LONG_TEXT_TTS_OFFSET, which leaves a
            // margin at the tail of the text.
            int displayOffset = maxLength - tailoffset;
            byte[] bSize = Encoding.UTF8.GetBytes(strBuild.ToString());
            ATWidgetLogger.Error("bSize.length: " + bSize.Length.ToString());
            // Only text longer than that count is cut, and offsetByte shrinks the cut further;
            // text within the limit is returned whole with offsetByte ignored. With a 1900 maximum
            // and offsetByte 0, the result keeps 1900 minus the tail offset bytes.
            if (bSize.Length > displayOffset)
            {
                ATWidgetLogger.Error("return sub string");
                byte[] newTemp = new byte[displayOffset - offsetByte];
                // Copies the leading bytes, so the result is a prefix of the original text in byte
                // terms.
                Array.Copy(bSize, newTemp, newTemp.Length);
                return Encoding.UTF8.GetString(newTemp);
            }
            else
            {
                return Encoding.UTF8.GetString(bSize);
            }
        }

        /// <summary>
        /// Printf Str
        /// </summary>
        /// <param name="name"></param>
        /// <param name="str"></param>
        public void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            // Splits long text into 800-character log lines; a 1700-character string logs chunks
            // of 800, 800 and 100.
            int procOffset = 800;
            ATWidgetLogger.Info(name + ":");
            for (int index = 0; index < str.Length;)
            {
                // Shortens the last chunk to the remaining length so that Substring never reads
                // past the end of the string.
                if ((index + procOffset) >= str.Length)
                {
                    procOffset = str.Length - index;
                }

                ATWidgetLogger.Info(str.Substring(index, procOffset));
                index += procOffset;
            }
        }

        /// <summary>
        /// Check if KPI data service ready
        /// </summary>
        /// <returns></returns>
        public bool IsKpiServiceReady()
        {
            ATWidgetLogger.Error("");
            try
            {
                // The service counts as ready only when the vconf value is exactly 1; any other
                // value, or an exception, gives false.
                int kpiDataReady = VconfWrapper.GetInt(ATWidgetCommonDefine.MEMORY_DATA_SERVICE_READY);
                ATWidgetLogger.Error("KPI data service isReady = " + kpiDataReady.ToString());
                if (kpiDataReady == 1)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("exception : " + e.ToString());
                return false;
            }

            return false;
        }

        /// <summary>
        /// Check if the product is FlipProduct.
        /// </summary>
        /// <returns>bool</returns>
        public bool IsFlipProduct()
        {
            ATWidgetLogger.Error("Check whether it is FlipProduct");

            // Unlike IsLFDModel and IsTouchSupport, this read has no try block, so an exception
            // from system info reaches the caller.
            bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            ATWidgetLogger.Error("pensee_support = " + isFlip.ToString());
            if (isFlip)
            {
                ATWidgetLogger.Error("This is Flip product");
                return true;
            }

            ATWidgetLogger.Error("This is not Flip product");
            return false;
        }

        /// <summary>
        /// Check if Support Mouse Pointing
        /// </summary>
        /// <returns></returns>
        public bool IsMousePointingSupport()
        {
            try
            {
                bool isSupMouse = false;

                // The three feature flags are checked in order and the first true one decides; if
                // all are false, or a read throws, the result is false.
                isSupMouse = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                ATWidgetLogger.Error("smart_monitor_feature_support: " + isSupMouse.ToString());
                if (isSupMouse)
                {
                    ATWidgetLogger.Error("This is Smart Monitor product,  need support Mouse Pointing.");
                    return true;
                }

                isSupMouse = system_info.GetCustomBoolean("com.quavilor/featureconf/product.default_mouse_support");
                ATWidgetLogger.Error("default_mouse_support: " + isSupMouse.ToString());
                if (isSupMouse)
                {
                    ATWidgetLogger.Error("This is Mouse support product,  need support Mouse Pointing.");
                    return true;
                }

                isSupMouse = system_info.GetCustomBoolean("com.quavilor/featureconf/touch_detection.ir_touch_detection_support");
                ATWidgetLogger.Error("ir_touch_detection_support: " + isSupMouse.ToString());
                if (isSupMouse)
                {
                    ATWidgetLogger.Error("This is Projector Touch model,  need support touch.");
                    return true;
                }
            }
            catch (Exception ex)
            {
                ATWidgetLogger.Error("exception : " + ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Check if the product support touch.
        /// </summary>
        /// <returns>bool</returns>
        public bool IsTouchSupport()
        {
            try
            {
                ATWidgetLogger.Error("Check whether it is support touch.");

                // check if Flip product. if flip, true.
                bool isFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                ATWidgetLogger.Error("pensee_support = " + isFlip.ToString());
                if (isFlip == true)
                {
                    ATWidgetLogger.Error("This is Flip product, support touch.");
                    return true;
                }

                // check lfd model
                int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");

                ATWidgetLogger.Error("ProductType = " + productType.ToString());

                // Reached only when pensee_support is false; any product type other than 4 falls
                // through to false.
                if (productType == 4 && isFlip == false)
                {
                    // lfd flip model, return true.
                    bool isLFDFlip = system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");

                    ATWidgetLogger.Error("lfd_touch_support = " + isLFDFlip.ToString());

                    if (isLFDFlip == false)
                    {
                        ATWidgetLogger.Error("This is LFD model and not support touch functional!");
                        return false;
                    }

                    // Check user setting in System>settings>General>Touch Control 
                    bool touchEnable = VconfWrapper.GetBool("db/menu/system/touch_control/touch_enable");
                    ATWidgetLogger.Error("touchEnable = " + touchEnable.ToString());
                    if (touchEnable == true)
                    {
                        ATWidgetLogger.Error("This is LFD model and support touch.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// IsLogin
        /// </summary>
        public bool IsLogin()
        {
            try
            {
                // The using declaration disposes the CheckTime object when the method returns, on
                // every path out of the try block.
                using var checkTime = new CheckTime("IsLogin");
                int isLoginState;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LoginStatus, out isLoginState);
                ATWidgetLogger.Error("db/sso/login_status: " + isLoginState.ToString());
                // A stored login status of 1 means logged in, and the account checks below are
                // then skipped.
                if (isLoginState == 1)
                {//return login.
                    return true;
                }

                // Without status 1, the result is false when there is no account or the
                // temporary-logout check returns false, and true only when an account exists and
                // that check passes.
                if (Sso.Sso.GetAccountNumber() == 0 || Sso.Sso.CheckTemporaryLogoutCondition() == false)
                {//No account or started temporary_logout was false then switch not_login status
                 //Return not login.temporary logout status is temporary_logout to show sign in popup.
                    return false;
                }
                else
                {//return login.
                    return true;
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exceptions : " + e.Message);
                // A failure while checking is treated as logged in, so an error does not by itself
                // lead callers down their not-logged-in path.
                return true;
            }
        }
    }
}
