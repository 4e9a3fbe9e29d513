/*
 * Keeps one shared set of device and locale facts for the apps view plugins and offers helpers
 * built on them. On construction it caches the menu language and country code from vconf. It also
 * subscribes to language changes so the cached language and the resource culture stay current. It
 * then fetches the update-notification and age-lock settings from the downloadable-apps ComSS API
 * through reflection. Those settings drive the update-notification check, an optional change to
 * the auto-update key, and the AgeLockTextArray labels. Other members read system feature flags,
 * measure text on a temporary on-screen layout, split long log output and format dates from the
 * language resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.UIKit.ComponentEx;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

using ggca =  Tizen.Applications.CoreApplication;



namespace Tizen.TV.Service.ViewPlugin
{
    public class AppsPPUtils
    {
        /// <summary>
        /// Created when the class is first used; the constructor runs Init, so the vconf reads, the
        /// language listener and the ComSS lookups all happen at that moment.
        /// </summary>
        private static AppsPPUtils instance = new AppsPPUtils();
        public static AppsPPUtils Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Cached copy of the menu language; after Init only OnLanguageChange updates it.
        /// </summary>
        private String Language
        {
            get;
            set;
        } = null;
        /// <summary>
        /// Read once in Init and never refreshed here, so every country check uses the value from
        /// startup.
        /// </summary>
        private String Countrycode
        {
            get;
            set;
        } = null;
        /// <summary>
        /// Raw ComSS "updateNotification" value; only the exact string "1" counts as enabled.
        /// </summary>
        private String IsUpdateNotification
        {
            get;
            set;
        } = null;

        /// <summary>
        /// Raw ComSS "ageLock" value: a comma-separated list of ages, or empty when the service
        /// gives none or the lookup fails.
        /// </summary>
        public String IsAgeLock
        {
            get;
            set;
        } = null;

        private bool bInited = false;
        /// <summary>
        /// Keeps the age labels from being appended a second time within one instance.
        /// </summary>
        private bool bAgeLockTextInit = false;
        /// <summary>
        /// Starts with the "OFF" entry, and SetAgeLockText appends the age labels after it, so
        /// "OFF" stays first.
        /// </summary>
        public string[] AgeLockTextArray = new string[] { "OFF" };

        public AppsPPUtils()
        {
            Init();
        }

        private void Init()
        {
            // bInited guards this instance only; constructing another instance would repeat the
            // reads and register another listener.
            if (bInited == false)
            {
                VPATLogger.Info("Init.");
                this.Language = VconfWrapper.GetString(VPATCommonDefine.DB_MENU_WIDGET_LANGUAGE);
                this.Countrycode = VconfWrapper.GetString(VPATCommonDefine.DB_COMSS_COUNTRYCODE);
                // From here on, OnLanguageChange runs for every later change of the language key.
                VconfWrapper.NotifyKeyChanged(VPATCommonDefine.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange);
                GetCommonConfigurationInfoFromComSSAPI();
                bInited = true;
            }
			else
			{
                VPATLogger.Info("It has been inited. ");
			}
        }
        /// <summary>
        /// Vconf callback for the language key. It rereads the key, and when the new value is
        /// non-null and differs from the cache, it stores the value and refreshes the resource
        /// culture. The pointer arguments are not used.
        /// </summary>
        private void OnLanguageChange(IntPtr node, IntPtr userData)
        {
            string tempLanguage = VconfWrapper.GetString(VPATCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            VPATLogger.Info("Previous Language:" + Language + ", Current Language:" + tempLanguage);
            if ((tempLanguage != null) && (tempLanguage != Language))
            {
                VPATLogger.Info("Lang Changed");
                Language = tempLanguage;

                VPATLogger.Info("UpdateCulture");
                AppsLanguageResources.UpdateCulture();
            }
        }

        /// <summary>
        /// True when the country is "BR" or ComSS supplied an age list, but false on any model
        /// IsLFDModel reports. A failed LFD lookup counts as not LFD.
        /// </summary>
        private bool IsAgeLockSupport()
        {
            if (IsBrazilCountry() || (string.IsNullOrEmpty(IsAgeLock) == false))
            {
                if (IsLFDModel() == false)
                {
                    VPATLogger.Info("IsAgeLockSupport = true");
                    return true;
                }
            }
            return false;
        }

        private bool IsBrazilCountry()
        {
            bool isBrazil=false;
            // Exact, case-sensitive match on the code cached at Init.
            if ("BR" == Countrycode)
            {
                VPATLogger.Info("Countrycode = " + Countrycode);
                isBrazil= true;
            }
            else
            {
                isBrazil= false;
            }
            return isBrazil;
        }

        /// <summary>
        /// Calls ComSS GetGPMUrlConfigProperties(propertyKey) through reflection, so the call works
        /// whether or not that method is present. Returns "" when the method is missing or any step
        /// throws. Returns null when the call yields something other than a string.
        /// </summary>
        private string GetCommonConfigurationInfo(string propertyKey)
        {
            VPATLogger.Error("propertyKey = " + propertyKey);
            string propertyValue = "";
            try
            {
                VPATLogger.Error("GetCommonConfigurationInfo In");

                Tizen.TV.DownloadableApplications.ComSS.ComSSAPI comssAPI = null;
                comssAPI = new Tizen.TV.DownloadableApplications.ComSS.ComSSAPI();
                MethodInfo methodInfo = comssAPI.GetType().GetMethod("GetGPMUrlConfigProperties");
                VPATLogger.Error("methodInfo = " + methodInfo);
                if (null != methodInfo)
                {
                    VPATLogger.Error("comSS API : GetGPMUrlConfigProperties exist!");
                    object[] getGPMUrlConfigPropertiesParams = new object[] { propertyKey };
                    propertyValue = methodInfo.Invoke(comssAPI, getGPMUrlConfigPropertiesParams) as string;
                    VPATLogger.Error("propertyValue = " + propertyValue);
                }
                else
                {
                    VPATLogger.Error("There is no ComSS API : GetGPMUrlConfigProperties");
                }
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
            return propertyValue;
        }

        private void GetCommonConfigurationInfoFromComSSAPI()
        {
            try
            {
                VPATLogger.Info("");

                IsUpdateNotification = GetCommonConfigurationInfo("updateNotification");

                VPATLogger.Info("IsUpdateNotification = " + IsUpdateNotification);
                // A value of exactly "1" also switches the app auto-update setting off.
                if (!string.IsNullOrEmpty(IsUpdateNotification) && IsUpdateNotification == "1")
                {
                    VconfWrapper.SetBool(VPATCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
                }

                IsAgeLock = GetCommonConfigurationInfo("ageLock");
                VPATLogger.Info("IsAgeLock = " + IsAgeLock);
                // Fills the labels only once per instance: from the ComSS list when it has one,
                // otherwise from the default list. The default is reached only for country "BR",
                // because an empty list fails IsAgeLockSupport in any other country.
                if (IsAgeLockSupport() == true && bAgeLockTextInit == false)
                {

                    if (!string.IsNullOrEmpty(IsAgeLock))
                    {
                        SetAgeLockText(IsAgeLock);
                    }
                    else
                    {
                        SetAgeLockText("10,12,14,16,18");
                    }
                    bAgeLockTextInit = true;
                }
            }
			catch (Exception e)
			{
                VPATLogger.Error("Exception = " + e.Message);
			}
        }

        /// <summary>
        /// Appends the ages in reverse order with a "+" suffix and skips "0" entries. Example:
        /// "10,12,14,16,18" on the initial array gives OFF, 18+, 16+, 14+, 12+, 10+. Entries are
        /// not trimmed, and on an exception the array is left as it was.
        /// </summary>
        private void SetAgeLockText(string ageLockStr)
        {
            try
            {
                string[] ageLock = ageLockStr.Split(",");

                ArrayList arraylist = new ArrayList(AgeLockTextArray.ToList());
                for (int i = ageLock.Length - 1; i > -1; i--)
                {
                    VPATLogger.Info("age : " + ageLock[i]);
                    if (!ageLock[i].Equals("0"))
                    {
                        arraylist.Add(ageLock[i] + "+");
                    }
                }
                AgeLockTextArray = (string[])arraylist.ToArray(typeof(string));

                VPATLogger.Info("AgeLockTextArray.Length : " + AgeLockTextArray.Length);
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// True for country code "FR" or when ComSS set updateNotification to "1"; both values are
        /// the ones cached at Init.
        /// </summary>
        public bool IsSupportUpdateNotification()
        {
            VPATLogger.Info("");
            if ((Countrycode == "FR") || (!string.IsNullOrEmpty(IsUpdateNotification) && IsUpdateNotification == "1"))
            {
                VPATLogger.Info("This country supports UpdateNotification.");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the language fresh instead of using the cache. Returns true for codes starting
        /// ur_, fa_, ar_, he_ or ckb_, which are right-to-left languages; a null value gives false.
        /// </summary>
        public bool IsOSDReversed()
        {
            string currLanguage = VconfWrapper.GetString(VPATCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            VPATLogger.Info("cur language = " + currLanguage);
            if (currLanguage is not null)
            {
                if (currLanguage.StartsWith("ur_")
                    || currLanguage.StartsWith("fa_")
                    || currLanguage.StartsWith("ar_")
                    || currLanguage.StartsWith("he_")
                    || currLanguage.StartsWith("ckb_")
                    )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the round-corner feature flag; any exception during the lookup yields false.
        /// </summary>
        public bool IsRoundCornerSupport()
        {
            bool isRoundCornerSupport = false;
            try
            {
                isRoundCornerSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                VPATLogger.Info("isRoundCornerSupport = " + isRoundCornerSupport);
            }
            catch (Exception e)
            {
                VPATLogger.Error("exception = " + e.Message);
            }
            return isRoundCornerSupport;
        }

        /// <summary>
        /// Reads the b2b option feature flag again on every call, with no caching.
        /// </summary>
        public bool IsHotelModel()
        {
            bool isHotel = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
            VPATLogger.Info("IsHotelModel:" + isHotel);

            return isHotel;
        }

        /// <summary>
        /// A product type of 4 is treated as LFD whatever the second flag says; that flag only
        /// chooses the log message. Any other type, or a failed lookup, gives false.
        /// </summary>
        public bool IsLFDModel()
        {
            try
            {
                int productType = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                VPATLogger.Info("ProductType = " + productType);
                if (productType == 4)
                {
                    bool isFlip = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    VPATLogger.Error("IsFlip = " + isFlip);
                    if (isFlip)
                    {
                        VPATLogger.Error("is Flip product.");
                    }
                    else
                    {
                        VPATLogger.Error("is Signage product.");
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception e = "+e.Message);
            }

            return false;
        }
        /// <summary>
        /// Shared host layout for text measurement; it is created on demand and disposed after each
        /// measurement.
        /// </summary>
        private static RootLayout popupRootLayout = null;
        /// <summary>
        /// Builds a transparent relative layout on the window's default layer and raises it to the
        /// top, but only when no host exists yet.
        /// </summary>
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Relative);
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name             = "tempRoot";
                popupRootLayout.RaiseToTop();
            }
        }
        /// <summary>
        /// Measures how tall text wraps at the given width. A multi-line TextBox is attached to the
        /// host layout so that its size gets computed, and its height is read. The box and the host
        /// are then both disposed.
        /// </summary>
        public int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            VPATLogger.Error("");

            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }

            int textHeight = -1;

            TextBox tempTextBox   = new TextBox("C_TextBoxMultiLine_01");

            tempTextBox.UnitSizeWidth = width;
            tempTextBox.Text = text;
            tempTextBox.PointSize = fontSize;
            tempTextBox.OverflowOption = 3;

            popupRootLayout.Add(tempTextBox);
            textHeight = tempTextBox.UnitSize.Height;
            popupRootLayout.Remove(tempTextBox);
            tempTextBox.Dispose();

            // Clearing the field makes the next call, or CreatePopupRootLaylout, build a new host
            // instead of reusing a disposed one.
            popupRootLayout.Dispose();
            popupRootLayout = null;
            VPATLogger.Error("textHeight :" + textHeight);

            return textHeight;
        }

        public void PrintfWholeStr(String name, String str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            /*
            Long log lines get clipped, so the string is split into parts
            that are printed one after another.
            */
            int tempCut = 800;
            VPATLogger.Info(name + ":");
            // Prints 800-character slices, and the last slice shrinks to what remains. Example:
            // 2000 characters print as 800, 800 and 400. Null or empty input prints nothing, not
            // even the name.
            for (int currStart = 0; currStart < str.Length;)
            {
                if (currStart + tempCut >= str.Length)
                {
                    tempCut = str.Length - currStart;
                }
                VPATLogger.Info(str.Substring(currStart, tempCut));
                currStart += tempCut;
            }
        }

        /// <summary>
        /// Turns a "yyyy-MM-dd" string into the localized layout from resource TV_SID_MIX_A_B_C,
        /// where &lt;&lt;A&gt;&gt; is the month, &lt;&lt;B&gt;&gt; the day and &lt;&lt;C&gt;&gt;
        /// the year, each zero-padded. Returns "" when the input does not parse exactly.
        /// </summary>
        public string GetDateWithSIDType(string dateStr)
        {
            string dateWithSIDType = "";
            VPATLogger.Error("dateStr: " + dateStr);
            try
            {
                string formatStr = AppsLanguageResources.GetText("TV_SID_MIX_A_B_C");
                // Falls back to month-day-year with dashes when the resource is blank, when the
                // lookup returned the key itself, or when the language is right-to-left.
                if (string.IsNullOrWhiteSpace(formatStr) || formatStr == "TV_SID_MIX_A_B_C" || IsOSDReversed())
                {
                    VPATLogger.Error("have no formatStr or it is reversed language");
                    formatStr = "<<A>>-<<B>>-<<C>>";
                }
                VPATLogger.Error("formatStr: " + formatStr);

                DateTime expectDate = DateTime.ParseExact(dateStr, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                dateWithSIDType=formatStr.Replace("<<A>>", expectDate.ToString("MM"))
                                      .Replace("<<B>>", expectDate.ToString("dd"))
                                      .Replace("<<C>>", expectDate.ToString("yyyy"));
            }
            catch(Exception e)
			{
                VPATLogger.Error("Exception = "+e.Message);
			}

            VPATLogger.Error("DateWithSIDType = " + dateWithSIDType);
            return dateWithSIDType;
        }

        /// <summary>
        /// Uses reflection to check whether Card (when bCard is set) or ImageBox has a public
        /// property with this name. An exception such as an ambiguous match is logged and gives
        /// false.
        /// </summary>
        public bool IsPropertyExist(string propertyName, bool bCard)
        {
            VPATLogger.Info("bCard: "+ bCard);
            bool isExisted = false;
            try
            {
                Type type = typeof(ImageBox);
                if (bCard)
                {
                    type = typeof(Card);
                }
                PropertyInfo info = type.GetProperty(propertyName);
                VPATLogger.Info("info :" + info);
                if (info != null)
                {
                    isExisted = true;
                }
            }
            catch(Exception e)
            {
                VPATLogger.Error("exception : "+e.ToString());
            }
            
            VPATLogger.Info(propertyName + " is support = " + isExisted);
            return isExisted;
        }
    }

}
