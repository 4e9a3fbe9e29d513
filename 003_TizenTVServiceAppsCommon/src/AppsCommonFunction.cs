/*
 * Shared helpers for the apps tab. They answer device and feature questions from system_info
 * feature keys, vconf and system settings, choose icon and thumbnail paths and sizes, decide
 * whether app options and add-to-home are allowed, measure text, build TTS messages and format
 * localized text. Many methods read platform values fresh on each call, log them, and turn a
 * failed read into a fixed default such as false, true or an empty string instead of throwing.
 * State that lives across calls is limited to a few static fields (the message builder, the
 * temporary measuring layout and the saved menu language) and a few instance fields on the
 * Instance object. The thumbnail helpers build on GetGraphicsUIType, IsLicenseTVResolution and
 * IsRoseSFProduct, and AddToHome builds on IsAvailableAddToHome, which in turn uses
 * GetWasCategory, IsCategoryExist and FindAppInHome.
 */
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using System;
using System.Text;
using Tizen.NUI;
using System.IO;
using System.Text.RegularExpressions;
using Tizen.Applications;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.System;
using LitJson;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using Tizen.TV.Logger;
using System.Diagnostics;
using System.Security;
using System.Globalization;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Boost;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Static and instance members are mixed here: instance members are normally reached through
    /// Instance, but the constructor is public, so any other object made with new has its own
    /// Language, boost and download-option state.
    /// </summary>
    public class AppsCommonFunction
    {
        /// <summary>Option indexes of CheckOptionAvailable.</summary>
        public static class OptionType
        {
            /// <summary>
            /// DELETE matches case 0 of the switch in CheckOptionAvailable. That switch has no case
            /// for LOCK's value 3, so asking about 3 falls to the default branch and returns true
            /// for any app that has info.
            /// </summary>
            public const int DELETE = 0;
            public const int LOCK = 3;
        }

        /// <summary>
        /// Returns the single object built by the static field initializer below. It is created
        /// when the type is initialized, not on first use, and is never replaced.
        /// </summary>
        public static AppsCommonFunction Instance { get => instance; }

        private static AppsCommonFunction instance = new AppsCommonFunction();

        public AppsCommonFunction()
        {
            AppsCommonLogger.Error();
        }

        /// <summary>
        /// Overwritten with the raw vconf language string each time GetLanguage or GetLanguageCode
        /// runs. It holds whatever VconfWrapper returned, and both callers test that value for null
        /// before parsing it.
        /// </summary>
        public string Language { get; set; }
        /// <summary>
        /// Turns the menu-widget language setting into a short language tag. A null setting gives
        /// "en". Otherwise the encoding suffix is cut off, seven locales are mapped to fixed
        /// hyphenated tags, and any other locale keeps only its language part.
        /// </summary>
        public string GetLanguage()
        {
            string strLang = "en";
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Error("this.Lang: " + Language);
            if (Language != null)
            {
                string strCountry = Language;

                // Drops everything from the first '.', so "es_MX.UTF-8" becomes "es_MX". The table
                // below then maps that to "es-US".
                int pos = strCountry.IndexOf('.');
                if (pos != -1)
                {
                    strCountry = strCountry.Substring(0, pos);
                }

                // The seven special locales are matched exactly and before the generic underscore
                // cut, which is how they keep a region part. The hyphen in their result also means
                // the cut below never applies to them.
                if (strCountry == "fr_CA")
                {
                    strCountry = "fr-US";
                }
                else if (strCountry == "es_MX")
                {
                    strCountry = "es-US";
                }
                else if (strCountry == "pt_BR")
                {
                    strCountry = "pt-US";
                }
                else if (strCountry == "en_GB")
                {
                    strCountry = "en-GB";
                }
                else if (strCountry == "zh_CN")
                {
                    strCountry = "zh-CN";
                }
                else if (strCountry == "zh_HK")
                {
                    strCountry = "zh-HK";
                }
                else if (strCountry == "zh_TW")
                {
                    strCountry = "zh-TW";
                }
                else
                {
                    // Any other locale keeps only the text before the first '_': "de_DE" becomes
                    // "de". A value without '_' passes through unchanged.
                    pos = strCountry.IndexOf('_');
                    if (pos != -1)
                    {
                        strCountry = strCountry.Substring(0, pos);
                    }

                }

                strLang = strCountry;
            }

            AppsCommonLogger.Error("strLang: " + strLang);
            return strLang;
        }

        /// <summary>
        /// Returns the setting up to its first '.', keeping the underscore form, so "en_GB.UTF-8"
        /// gives "en_GB". The result starts as "en" and stays "en" when the vconf value is null.
        /// </summary>
        public string GetLanguageCode()
        {
            string strLang = "en";
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE);
            AppsCommonLogger.Error("this.Language: " + Language);
            if (Language != null)
            {
                string strCountry = Language;

                int pos = strCountry.IndexOf('.');
                if (pos != -1)
                {
                    strLang = strCountry.Substring(0, pos);
                }
            }

            AppsCommonLogger.Error("strLangCode: " + strLang);
            return strLang;
        }

        /// <summary>
        /// Process-wide buffer shared by every caller of UpdateWholeMsg, GetWholeMsg and
        /// ClearWholeMsg. Nothing here empties it between uses, so a caller starting a new message
        /// should call ClearWholeMsg first.
        /// </summary>
        private static StringBuilder wholeMsg = new StringBuilder();
        /// <summary>
        /// Null or empty input adds nothing. A comma is written before every piece except the first
        /// one in the buffer, so appending "a", then "" and then "b" leaves "a,b".
        /// </summary>
        public static void UpdateWholeMsg(string str)
        {
            if (str != null && str.Length > 0)
            {
                string currMsg = Regex.Replace(str, "\\r\\n/g", "");
                if (wholeMsg.Length > 0)
                {
                    wholeMsg.Append(",");
                }

                wholeMsg.Append(currMsg);
            }
        }

        /// <summary>
        /// Returns the shared builder itself, not a copy. Edits the caller makes show up in later
        /// calls, and ClearWholeMsg also empties what the caller is holding.
        /// </summary>
        public static StringBuilder GetWholeMsg()
        {
            return wholeMsg;
        }

        public static void ClearWholeMsg()
        {
            wholeMsg.Clear();
        }

        /// <summary>
        /// Logs a long string in pieces of at most 800 characters after a header line with the
        /// name. A 2000-character string logs pieces of 800, 800 and 400; null or empty input logs
        /// nothing, not even the header.
        /// </summary>
        public void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            int defineStep = 800;
            AppsCommonLogger.Info(name + ":");
            int pos = 0;
            while (pos < str.Length)
            {
                // On the last piece the step shrinks to the remaining length, so Substring never
                // reads past the end. The loop then stops because pos reaches str.Length exactly.
                if (pos + defineStep >= str.Length)
                {
                    defineStep = str.Length - pos;
                }

                AppsCommonLogger.Info(str.Substring(pos, defineStep));
                pos += defineStep;
            }
        }

        /// <summary>
        /// Only products with the B2B option consult the hotel apps visibility flag through
        /// IsNetflixVisible. Every other product gets true without reading it.
        /// </summary>
        public bool CheckNetflixVisible()
        {
            AppsCommonLogger.Error("Check Netflix Visible");
            if (IsB2BSupport())
            {
                AppsCommonLogger.Error("IsB2BSupport");
                bool bRet = IsNetflixVisible();
                AppsCommonLogger.Error("SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY = " + bRet.ToString());
                return bRet;
            }

            return true;
        }

        /// <summary>
        /// Reads the product.b2b_option_support feature flag. Any exception from the read is logged
        /// and gives false.
        /// </summary>
        public bool IsB2BSupport()
        {
            try
            {
                AppsCommonLogger.Error();
                bool b2bSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                AppsCommonLogger.Error("IsB2BSupport: " + b2bSupport.ToString());
                return b2bSupport;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// True exactly when product.product_type equals 4. The pensee_support flag read inside
        /// that branch only changes which line is logged, not the result. A failed read gives
        /// false.
        /// </summary>
        public static bool IsLFDModel()
        {
            try
            {
                int nProductType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsCommonLogger.Info("ProductType = " + nProductType.ToString());
                if (nProductType == 4)
                {
                    bool isFlip = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    AppsCommonLogger.Error("IsFlip = " + isFlip.ToString());
                    if (isFlip)
                    {
                        AppsCommonLogger.Error("is Flip product.");
                    }
                    else
                    {
                        AppsCommonLogger.Error("is Signage product.");
                    }

                    return true;
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Defaults to visible. True is returned when the enum does not define
        /// SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY and also when any step throws, so only a
        /// successful read of false gives false.
        /// </summary>
        public bool IsNetflixVisible()
        {
            try
            {
                AppsCommonLogger.Error();
                // Enum.IsDefined runs first so the system value is only requested for a key the
                // enum actually declares.
                bool bExist = Enum.IsDefined(typeof(SystemInfoKeye), (uint)SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY);
                AppsCommonLogger.Error("bExist = " + bExist.ToString());
                if (bExist)
                {
                    AppsCommonLogger.Error();
                    bool isNetflixVisible = Tizen.TV.System.Config.system_info.GetBoolean(SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY);
                    AppsCommonLogger.Error("IsNetflixVisible : " + isNetflixVisible.ToString());
                    return isNetflixVisible;
                }

                return true;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("IsNetflixVisible Exception = " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Reads the projector_feature_support flag. A failed read is logged and gives false.
        /// </summary>
        public static bool IsProjectorFeatureSupport()
        {
            try
            {
                AppsCommonLogger.Error();
                bool b = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                AppsCommonLogger.Error("IsProjectorFeatureSupport: " + b.ToString());
                return b;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Picks a local icon file for an app described by its JSON data, trying sizes in a fixed
        /// order and returning the first file that exists. If none exists, it returns the default
        /// package icon path built from app_id. Null data, or any exception while reading it, gives
        /// an empty string.
        /// </summary>
        public string GetDownloadAppThumbnail(JsonData jData)
        {
            try
            {
                if (jData == null)
                {
                    return "";
                }

                string appid = "";
                // app_id is only needed for the last fallback path. When the field is empty it
                // stays "", which leaves the app directory part of that path empty.
                if ((jData["app_id"] != null) && (jData["app_id"].ToString().Length > 0))
                {
                    appid = jData["app_id"].ToString();
                }

                AppsCommonLogger.Error("GetDownloadAppThumbnail appid = " + appid);

                string iconpath = "";
                string appIconPath = "";
                // app_icon_path takes priority over panel_icon. The chosen value is used as a
                // prefix and the size name is appended directly with no separator, so a prefix
                // "icons/app_" gives "icons/app_448x448.png". With neither field set, the prefix
                // is empty and the bare size names are checked.
                if ((jData["app_icon_path"] != null) && (jData["app_icon_path"].ToString().Length > 0))
                {
                    appIconPath = jData["app_icon_path"].ToString();
                    AppsCommonLogger.Error("GetDownloadAppThumbnail app_icon_path = " + appIconPath);
                }
                else if ((jData["panel_icon"] != null) && (jData["panel_icon"].ToString().Length > 0))
                {
                    appIconPath = jData["panel_icon"].ToString();
                    AppsCommonLogger.Error("GetDownloadAppThumbnail panel_icon = " + appIconPath);
                }

                // A 4K UI tries 448 first and then 304. If neither file exists, control falls
                // through to the same checks a 2K UI uses.
                if (GetGraphicsUIType() == "4k")
                {
                    iconpath = appIconPath + "448x448.png";
                    bool bFileExist = File.Exists(iconpath);
                    AppsCommonLogger.Error("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
                        return iconpath;
                    }

                    iconpath = appIconPath + "304x304.png";
                    bFileExist = File.Exists(iconpath);
                    AppsCommonLogger.Error("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
                        return iconpath;
                    }
                }

                //Changed scene thumbnail size in License TV 
                if (IsLicenseTVResolution())
                {
                    // On the license-TV thumbnail geometry the 104 file is tried next. If it is
                    // missing, the general size check below still runs.
                    iconpath = appIconPath + "104x104.png";
                    bool bFileExist = File.Exists(iconpath);
                    AppsCommonLogger.Error("GetDownloadAppThumbnail on LicenseTV, bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
                        return iconpath;
                    }
                }

                // The general size is 104 for the ROSESF chipset and 224 for any other.
                if (IsRoseSFProduct())
                { 
                    iconpath = appIconPath + "104x104.png"; 
                }
                else
                {
                    iconpath = appIconPath + "224x224.png";
                } 

                bool bExist = File.Exists(iconpath);
                AppsCommonLogger.Error("GetDownloadAppThumbnail 224x224 bFileExist = " + bExist.ToString());
                if (bExist)
                {
                    AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
                    return iconpath;
                }

                AppsCommonLogger.Error("Get default app icon from app package.");
                // The fallback is returned without an existence check, so callers can receive a
                // path whose file is absent.
                iconpath = "/opt/share/webappservice/apps_icon/all/" + appid + "/icon.png";
                AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("GetDownloadAppThumbnail Exception = " + e.Message);
            }

            // Reached only after an exception was caught above; null data returns the same empty
            // string earlier.
            return "";
        }

        /// <summary>
        /// Same size order as GetDownloadAppThumbnail, but every candidate lives in the per-app
        /// directory under the shared apps_icon folder, and there is no license-TV step. The last
        /// fallback is icon.png in that same directory, returned without an existence check. No
        /// exception is caught here.
        /// </summary>
        public string GetDownloadAppIconWhileInstallFromServer(string appId)
        {
            string iconpath = "";

            string commonFullPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/";
            if (GetGraphicsUIType() == "4k")
            {
                iconpath = commonFullPath + "448x448.png";
                bool bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Error("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Error("GetDownloadAppThumbnail 4k iconpath = " + iconpath);
                    return iconpath;
                }

                iconpath = commonFullPath + "304x304.png";
                bFileExist = File.Exists(iconpath);
                AppsCommonLogger.Error("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsCommonLogger.Error("GetDownloadAppThumbnail 2k iconpath = " + iconpath);
                    return iconpath;
                }
            }

            if (IsRoseSFProduct())
            {
                iconpath = commonFullPath + "104x104.png";
            }
            else
            {
                iconpath = commonFullPath + "224x224.png";
            }

            bool bExist = File.Exists(iconpath);
            AppsCommonLogger.Error("GetDownloadAppThumbnail 224x224 bFileExist = " + bExist.ToString());
            if (bExist)
            {
                AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
                return iconpath;
            }

            AppsCommonLogger.Error("Get default app icon from app package.");
            iconpath = "/opt/share/webappservice/apps_icon/all/" + appId + "/icon.png";
            AppsCommonLogger.Error("GetDownloadAppThumbnail iconpath = " + iconpath);
            return iconpath;
        }

        /// <summary>
        /// Returns "8k" or "4k" when the panel_resolution_width and height feature values match the
        /// AppsCommonDefine sizes exactly. Any other panel, 2K included, gives an empty string. The
        /// feature reads are not wrapped in try, so a failure reaches the caller.
        /// </summary>
        public string GetPanelResolution()
        {
            AppsCommonLogger.Error();

            string resolution = "";

            int width = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
            int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height");

            AppsCommonLogger.Error("width : " + width.ToString() + "height : " + height.ToString());

            if (width == AppsCommonDefine.Panel8KWidth && height == AppsCommonDefine.Panel8KHeight)
            {
                resolution = "8k";
            }

            if (width == AppsCommonDefine.Panel4KWidth && height == AppsCommonDefine.Panel4KHeight)
            {
                resolution = "4k";
            }

            AppsCommonLogger.Error("resolution : " + resolution);
            return resolution;
        }

        /// <summary>
        /// Compares the graphics.max_resolution width and height feature values with the 4K pair.
        /// The result is always either "4k" or "2k": the 2K match and every unmatched size both
        /// give "2k". Thumbnail size choices across this class depend on it.
        /// </summary>
        public string GetGraphicsUIType()
        {
            string resolution = "";

            int width = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
            int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");

            AppsCommonLogger.Error("GetGraphicsUIType width : " + width.ToString() + ", height : " + height.ToString());

            if (width == AppsCommonDefine.Panel4KWidth && height == AppsCommonDefine.Panel4KHeight)
            {
                resolution = "4k";
            }
            else if (width == AppsCommonDefine.Panel2KWidth && height == AppsCommonDefine.Panel2KHeight)
            {
                resolution = "2k";
            }
            else
            {
                // default to 2K
                resolution = "2k";
            }

            AppsCommonLogger.Error("This model's UI type is : " + resolution);
            return resolution;
        }

        /// <summary>
        /// Fills the {w} and {h} placeholders of a server image URL with the pixel size for the
        /// given thumbnail type. The size comes from a 2K or 4K table chosen by GetGraphicsUIType,
        /// and the license-TV geometry may then override it. For example, a 4K UI with
        /// eDetailBigIcon turns "img/{w}x{h}.png" into "img/304x304.png".
        /// </summary>
        public string GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType thumbnailtype, string originalServerUrl)
        {
            AppsCommonLogger.Error("originalServerUrl = " + originalServerUrl);
            string validThumbnailUrl = "";
            string uiType = GetGraphicsUIType();
            string THUMBNAIL_WIDTH = "";
            string THUMBNAIL_HEIGHT = "";
            if (uiType == "2k")
            {
                // In the 2K table the five list-icon types share one size: 104 on the ROSESF
                // chipset and 224 otherwise. The other types have fixed sizes, several of them not
                // square.
                AppsCommonLogger.Error("2K model,  normal image.");
                switch (thumbnailtype)
                {
                    // Seltop product needs the image of 104x104.
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                    case AppsCommonDefine.ThumbnailType.ePromotedIcon:

                    if(IsRoseSFProduct())
                    {
                        THUMBNAIL_WIDTH = "104";
                        THUMBNAIL_HEIGHT = "104";
                    }
                    else
                    {
                        THUMBNAIL_WIDTH = "224";
                        THUMBNAIL_HEIGHT = "224";
                    }    

                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentIcon:
                        THUMBNAIL_WIDTH = "80";
                        THUMBNAIL_HEIGHT = "80";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailBigIcon:
                        THUMBNAIL_WIDTH = "152";
                        THUMBNAIL_HEIGHT = "152";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailRelatedAppIcon:
                        THUMBNAIL_WIDTH = "224";
                        THUMBNAIL_HEIGHT = "224";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        THUMBNAIL_WIDTH = "352";
                        THUMBNAIL_HEIGHT = "198";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailScreenShotThumbnail:
                        THUMBNAIL_WIDTH = "392";
                        THUMBNAIL_HEIGHT = "221";
                        break;
                    default:
                        break;
                }
            }
            else if (uiType == "4k")
            {
                // The 4K table gives larger sizes per type, up to 1920x1080 for detail
                // screenshots. Here the list icons are 448 on every chipset.
                AppsCommonLogger.Error("This is 4K model,  use 4K image.");
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                    case AppsCommonDefine.ThumbnailType.ePromotedIcon:
                        THUMBNAIL_WIDTH = "448";
                        THUMBNAIL_HEIGHT = "448";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentIcon:
                        THUMBNAIL_WIDTH = "152";
                        THUMBNAIL_HEIGHT = "152";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailBigIcon:
                        THUMBNAIL_WIDTH = "304";
                        THUMBNAIL_HEIGHT = "304";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailRelatedAppIcon:
                        THUMBNAIL_WIDTH = "304";
                        THUMBNAIL_HEIGHT = "304";
                        break;
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        THUMBNAIL_WIDTH = "420";
                        THUMBNAIL_HEIGHT = "236";
                        break;
                    case AppsCommonDefine.ThumbnailType.eDetailScreenShotThumbnail:
                        THUMBNAIL_WIDTH = "1920";
                        THUMBNAIL_HEIGHT = "1080";
                        break;
                    default:
                        break;
                }
            }

            //15.7 Inch Touch & Sound Seller Bar Screen control not working UI missing
            if (IsLicenseTVResolution())
            {
                // On license-TV geometry this overrides the table result after it has been chosen.
                // Content thumbnails become 261x147 and the five list-icon types become 104; every
                // other type keeps its table size.
                AppsCommonLogger.Error("Need Update Apps Thumbnail size for License TV resolution.ThumbnailType ：" + thumbnailtype);
                switch (thumbnailtype)
                {
                    case AppsCommonDefine.ThumbnailType.eAppContentThumbnail:
                        THUMBNAIL_WIDTH = "261";
                        THUMBNAIL_HEIGHT = "147";
                        break;
                    case AppsCommonDefine.ThumbnailType.eRecommendedIcon:
                    case AppsCommonDefine.ThumbnailType.ePopularThisWeekIcon:
                    case AppsCommonDefine.ThumbnailType.eDownloadedIcon:
                    case AppsCommonDefine.ThumbnailType.eSettingIcon:
                    case AppsCommonDefine.ThumbnailType.ePromotedIcon:
                        THUMBNAIL_WIDTH = "104";
                        THUMBNAIL_HEIGHT = "104";
                        break;
                    default:
                        break;
                }
            }

            AppsCommonLogger.Error("Image Resolution : widthSize = " + THUMBNAIL_WIDTH + ", heightSize = " + THUMBNAIL_HEIGHT);
            // Every occurrence of each placeholder is replaced. A type missing from both tables
            // leaves the sizes empty, which removes "{w}" and "{h}" from the URL.
            // originalServerUrl must not be null, since nothing here catches the
            // NullReferenceException that would follow.
            validThumbnailUrl = originalServerUrl.Replace("{w}", THUMBNAIL_WIDTH).Replace("{h}", THUMBNAIL_HEIGHT);
            AppsCommonLogger.Error("thumbnailtype = " + thumbnailtype + ", validThumbnailUrl = " + validThumbnailUrl);
            return validThumbnailUrl;
        }


        /// <summary>
        /// True only when the eden.basic_thumbnail width and height feature values are exactly 219
        /// and 123. A failed read is logged and gives false.
        /// </summary>
        private bool IsLicenseTVResolution()
        {
            AppsCommonLogger.Error("IsLicenseTVResolution");
            try
            {
                int basicThumbnailWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_width");
                int basicThumbnailHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_height");
                AppsCommonLogger.Error("eden.basic_thumbnail_width = " + basicThumbnailWidth.ToString() + ", basic_thumbnail_height = " + basicThumbnailHeight.ToString());
                if ((basicThumbnailWidth == 219) && (basicThumbnailHeight == 123))
                {
                    AppsCommonLogger.Error("This is License TV resolution,  need Update Apps Thumbnail size.");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Compares the product.chipset string with "ROSESF" by exact, case-sensitive equality. A
        /// failed read is logged and gives false.
        /// </summary>
        private bool IsRoseSFProduct()
        {
            try
            {
                string chipset = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
                if (chipset == "ROSESF")
                {
                    AppsCommonLogger.Error("This is RoseSF Product, use 104x104 image size to match View size.");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Decides whether the apps tab should only show downloaded apps. This requires the
        /// SalesShowRoomMode setting to be 1 and, in addition, either terms not agreed (0), or
        /// terms agreed (1) with no network. Any other showroom or terms value gives false.
        /// </summary>
        public bool IsRetailMode()
        {
            AppsCommonLogger.Error();
            int bRetailMode = 0;
            SystemSettings.GetValueInt(SystemSettingsKey.SalesShowRoomMode, out bRetailMode);
            AppsCommonLogger.Error("bRetailMode = " + bRetailMode.ToString());
            if (bRetailMode == 0)   //not retail mode
            {
                AppsCommonLogger.Error("This is not Retail mode,  enter Apps normally.");
                return false;
            }

            // The network status and terms value are read only after the early return, so a
            // non-retail device never queries them.
            bool bNetworkStatus = NetworkUtilPluginWrapper.Instance.GetNetworkStatus();
            AppsCommonLogger.Error("NetworkStatus = " + bNetworkStatus.ToString());

            int termsAgree = VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE);
            AppsCommonLogger.Error("termsAgree = " + termsAgree.ToString());

            // Example: showroom 1, terms 1 and network up gives false; the same device with the
            // network down gives true. A terms value of 2 gives false whatever the network state.
            if (bRetailMode == 1)  //Retail Mode
            {
                //Retail + Network Disconnected
                if (termsAgree == 0 || ((termsAgree == 1) && (bNetworkStatus == false)))
                {
                    AppsCommonLogger.Error("It's retail mode, only show downloaded list.");
                    return true;
                }
            }

            AppsCommonLogger.Error("Enter Apps normally.");
            return false;
        }

        /// <summary>
        /// True only when SalesShowRoomMode is exactly 1. This does not consider terms or network,
        /// unlike IsRetailMode.
        /// </summary>
        public bool IsSystemRetailMode()
        {
            AppsCommonLogger.Error();
            int bRetailMode = 0;
            SystemSettings.GetValueInt(SystemSettingsKey.SalesShowRoomMode, out bRetailMode);
            AppsCommonLogger.Error("IsSystemRetailMode = " + bRetailMode.ToString());
            if (bRetailMode == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up the app's package name through WasWrapper and reads the installed package's
        /// metadata entry for the enforce-run-on-retail-mode tag. Missing info, a missing package
        /// or key, or any exception gives false.
        /// </summary>
        public bool IsSupportEnforceRuninRetailMode(string appid)
        {
            try
            {
                AppsCommonLogger.Error("appid = " + appid);
                string metatag_enforce_run = "http://quavilor.com/tv/metadata/sso/enforce.run.on.retailmode";
                JsonData appInfo = WasWrapper.GetAppInfo(appid);
                if (appInfo != null && appInfo["app_package_name"] != null)
                {
                    string app_package_name = appInfo["app_package_name"].ToString();
                    AppsCommonLogger.Error("app_package_name = " + app_package_name);
                    ApplicationInfo applicationInfo = ApplicationManager.GetInstalledApplication(app_package_name);
                    if (applicationInfo != null && applicationInfo.Metadata != null && applicationInfo.Metadata.ContainsKey(metatag_enforce_run) == true)
                    {
                        string isSupportEnforceRun = applicationInfo.Metadata[metatag_enforce_run];
                        AppsCommonLogger.Error("metadata value = " + isSupportEnforceRun);
                        // Only the exact strings "true" and "True" count; any other value, such as
                        // "TRUE", gives false.
                        if (isSupportEnforceRun == "true" || isSupportEnforceRun == "True")
                        {
                            AppsCommonLogger.Error("Appid = " + appid + ", isSupportEnforceRun = " + isSupportEnforceRun);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// True only when the SDKEmulator setting is exactly 1.
        /// </summary>
        public bool IsSDKEmulator()
        {
            int bSDKEmulator = 0;
            SystemSettings.GetValueInt(SystemSettingsKey.SDKEmulator, out bSDKEmulator);
            AppsCommonLogger.Error("Is SDKEmulator = " + bSDKEmulator.ToString());
            if (bSDKEmulator == 1)  //bSDKEmulator Mode
            {
                AppsCommonLogger.Error("Is SDKEmulator.");
                return true;
            }

            return false;
        }


        /// <summary>
        /// True only when four vconf values all hold: first-screen state 1, eden show status
        /// "full", current page "d/media.category" and current tab "d/apps.tab". Any exception
        /// gives false.
        /// </summary>
        public bool IsAppsTabResumeState()
        {
            try
            {
                bool resumeState = true;

                int firstscreen_state = VconfWrapper.GetInt(AppsCommonDefine.VCONF_FIRSTSCREEN_STATE);
                // The checks do not return early, so each failing condition logs its own line
                // before the combined result is returned.
                if (firstscreen_state != 1)
                {
                    AppsCommonLogger.Error("firstscreen state is not show state");
                    resumeState = false;
                }

                string eden_show_status = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_SHOW_STATUS);
                if (eden_show_status != "full")
                {
                    AppsCommonLogger.Error("eden show status is not full");
                    resumeState = false;
                }

                string eden_current_page = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_PAGE);
                if (eden_current_page != "d/media.category")
                {
                    AppsCommonLogger.Error("eden current page is not media");
                    resumeState = false;
                }

                string eden_current_tab = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB);
                if (eden_current_tab != "d/apps.tab")
                {
                    AppsCommonLogger.Error("eden current page is not media");
                    resumeState = false;
                }

                AppsCommonLogger.Error("Is Apps Tab in resume state?  " + resumeState.ToString() + ", AppsVersion = " + AppsCommonDefine.AppsVersion);
                return resumeState;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception occurred : " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// The product.apps_auto_upgrade value -1 disables auto upgrade, and any other value allows
        /// it unless the update-notification check is on. The read is not wrapped in try, so a
        /// failure reaches the caller.
        /// </summary>
        public static bool IsAutoUpgradeSupport()
        {
            int ret = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.apps_auto_upgrade");
            AppsCommonLogger.Error("ret =" + ret.ToString());
            if (ret == -1)
            {
                return false;
            }

            // Auto upgrade and update notification are treated as exclusive: wherever notification
            // is on, this returns false.
            if (IsSupportUpdateNotification() == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// On when the device country code is "FR", or when the IsUpdateNotification device value
        /// is exactly "1".
        /// </summary>
        public static bool IsSupportUpdateNotification()
        {
            AppsCommonLogger.Error();
            if ((AppsDeviceInfo.Instance.Countrycode == "FR") || (!string.IsNullOrEmpty(AppsDeviceInfo.Instance.IsUpdateNotification) && (AppsDeviceInfo.Instance.IsUpdateNotification == "1")))
            {
                AppsCommonLogger.Error("This country supports UpdateNotification.");
                return true;
            }

            return false;
        }


        /// <summary>
        /// Week number under FirstFullWeek with Monday as the first day. The first week of a year
        /// starts on its first Monday, and days before it count as the last week of the previous
        /// year, so early January can give 52 or 53.
        /// </summary>
        public static string GetCurrentWeek()
        {
            AppsCommonLogger.Error();
            GregorianCalendar gc = new GregorianCalendar();
            int week = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
            AppsCommonLogger.Error("currentWeek = " + week.ToString());
            return week.ToString();
        }

        /// <summary>
        /// Temporary layout shared by the two text-measuring methods below. It exists only during a
        /// measurement and is set back to null at the end of each one.
        /// </summary>
        static private RootLayout popupRootLayout = null;
        /// <summary>
        /// Builds the measuring layout only when none exists: transparent, on the default layer of
        /// Window.Instance, and raised to the top.
        /// </summary>
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {
            if (popupRootLayout == null)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LayoutFrame);
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "tempRoot";
                popupRootLayout.RaiseToTop();
            }
        }

        /// <summary>
        /// Measures how wide single-line text renders at the given height and point size by laying
        /// out a throwaway TextBox. It returns -1 only if the read never happens. It uses the
        /// shared static layout, so calls are not meant to overlap.
        /// </summary>
        public static int GetTextWidth(string text, int height, int pointSize)
        {
            AppsCommonLogger.Error();
            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }

            int textWidth = -1;
            var dummyTextView = new TextBox("C_TextBoxSingleLine_01");
            dummyTextView.UnitSizeHeight = height;
            dummyTextView.PointSize = pointSize;
            dummyTextView.Text = text;
            dummyTextView.OverflowOption = 3;
            // The box has to be in the layout before UnitSize is read. Afterwards the box and the
            // whole root layout are disposed and the field is reset, so the next measurement
            // builds a new layout.
            popupRootLayout.Add(dummyTextView);
            textWidth = dummyTextView.UnitSize.Width;
            popupRootLayout.Remove(dummyTextView);
            dummyTextView.Dispose();
            popupRootLayout.Dispose();
            popupRootLayout = null;
            AppsCommonLogger.Error("textWidth :" + textWidth.ToString());
            return textWidth;
        }

        /// <summary>
        /// Same measuring steps as GetTextWidth, but with a multi-line box of fixed width,
        /// returning the height the text needs. The font size defaults to 32.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            AppsCommonLogger.Error();
            if (popupRootLayout == null)
            {
                CreatePopupRootLaylout();
            }

            int textHeight = -1;
            var dummyTextView = new TextBox("C_TextBoxMultiLine_01");
            dummyTextView.UnitSizeWidth = width;
            dummyTextView.Text = text;
            dummyTextView.PointSize = fontSize;
            dummyTextView.OverflowOption = 3;
            popupRootLayout.Add(dummyTextView);
            textHeight = dummyTextView.UnitSize.Height;
            popupRootLayout.Remove(dummyTextView);
            dummyTextView.Dispose();
            popupRootLayout.Dispose();
            popupRootLayout = null;
            AppsCommonLogger.Error("textHeight :" + textHeight.ToString());
            return textHeight;
        }

        /// <summary>
        /// True only when the MEMORY_DATA_SERVICE_READY vconf value is 1. A failed read is logged
        /// and gives false.
        /// </summary>
        public static bool IsKpiServiceReady()
        {
            AppsCommonLogger.Error();
            try
            {
                int kpiReady = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_DATA_SERVICE_READY);
                AppsCommonLogger.Error("KPI data service isReady = " + kpiReady.ToString());
                if (kpiReady == 1)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Passes the question on to the shared Disclaimer singleton and logs its answer.
        /// </summary>
        public bool IsDisclaimerAgreeDefault()
        {
            bool bAgreed = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            AppsCommonLogger.Error("bAgreed = " + bAgreed.ToString());
            return bAgreed;
        }

        /// <summary>
        /// Logs every frame of the current call stack as method, file and line. StackTrace(true)
        /// asks for file data, which comes out empty or 0 when no debug symbols are present.
        /// </summary>
        public static void GetStackInfo()
        {
            AppsCommonLogger.Error();
            StackTrace stackTrace = new StackTrace(true);

            AppsCommonLogger.Error("st.FrameCount = " + stackTrace.FrameCount.ToString());
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                StackFrame sf = stackTrace.GetFrame(i);
                AppsCommonLogger.Error($"{sf.GetMethod()}:{sf.GetFileName()}:{sf.GetFileLineNumber()}");
            }
        }

        /// <summary>
        /// Last menu language seen by SetCurrentLanguage or IsLanguageChanged. It starts empty, so
        /// the first IsLanguageChanged call without a prior SetCurrentLanguage reports a change for
        /// any non-empty language.
        /// </summary>
        static private string savedMenuLanguage = "";
        /// <summary>
        /// Records the current I18nLanguage setting as the baseline for IsLanguageChanged.
        /// </summary>
        public static void SetCurrentLanguage()
        {
            AppsCommonLogger.Error();
            string menuLanguage = "";
            SystemSettings.GetValueString(SystemSettingsKey.I18nLanguage, out menuLanguage);
            AppsCommonLogger.Error("menuLanguage: " + menuLanguage);
            savedMenuLanguage = menuLanguage;
        }

        /// <summary>
        /// Compares the current I18nLanguage with the saved one and stores the new value when they
        /// differ. Two calls after one change therefore return true and then false.
        /// </summary>
        public static bool IsLanguageChanged()
        {
            string menuLanguage = "";
            SystemSettings.GetValueString(SystemSettingsKey.I18nLanguage, out menuLanguage);
            if (savedMenuLanguage != menuLanguage)
            {
                AppsCommonLogger.Error("Language has Changed");
                savedMenuLanguage = menuLanguage;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the pensee_support flag with no try, so a failed read reaches the caller.
        /// IsLFDModel and IsTouchSupport read the same flag.
        /// </summary>
        public static bool IsFlipProduct()
        {
            AppsCommonLogger.Error("Check whether it is FlipProduct");
            bool ret = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            AppsCommonLogger.Error("pensee_support = " + ret.ToString());
            if (ret)
            {
                AppsCommonLogger.Error("This is Flip product");
                return true;
            }
            else
            {
                AppsCommonLogger.Error("This is not Flip product");
            }

            return false;
        }

        /// <summary>
        /// Returns the app's app_widget_category from WasWrapper. The result is "" for a null or
        /// uninstalled app, and it can be null when the info exists but the field yields null.
        /// </summary>
        public static string GetWasCategory(string appId)
        {
            string wasWgtCate = "";
            if (appId != null && WasWrapper.IsInstalledApp(appId))
            {
                AppsCommonLogger.Error("app is installed");
                JsonData appInfo = WasWrapper.GetAppInfo(appId);
                if (appInfo != null)
                {
                    wasWgtCate = appInfo["app_widget_category"]?.ToString();
                    AppsCommonLogger.Error("wasWgtCate :" + wasWgtCate);
                }
            }

            return wasWgtCate;
        }

        /// <summary>
        /// Sets bAvailable to false when the app is already on the home launcher list for its
        /// category, and leaves it true otherwise. The return value is true on every path, and
        /// bReachMax is never set to true. An exception is logged and also leaves bAvailable true.
        /// </summary>
        public static bool IsAvailableAddToHome(string appId, out bool bAvailable, out bool bReachMax)
        {
            bAvailable = true;
            bReachMax = false;
            AppsCommonLogger.Error("appId = " + appId);
            try
            {
                string wasWgtCate = GetWasCategory(appId);
                string cateListData = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_CATEGORY_LIST);
                // The per-category launcher list is used only when the category list vconf exists
                // and names the app's category. Otherwise the media launcher list is searched.
                if (cateListData != null && !string.IsNullOrEmpty(wasWgtCate) && IsCategoryExist(wasWgtCate, cateListData))
                {
                    switch (wasWgtCate)
                    {
                        // Each known category reads its own launcher list vconf. The two game ids
                        // share one list, and so do the two lifeplus ids.
                        case "d/media.category":
                            string mediaLauncherList = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                            Instance.PrintfWholeStr("Media Launcher value :", mediaLauncherList);
                            if (FindAppInHome(appId, mediaLauncherList))
                            {
                                AppsCommonLogger.Error("Find this app in Media Launcher list");
                                bAvailable = false;
                                return true;
                            }

                            break;
                        case "d/work.category":
                            string workSpaceLauncherList = VconfWrapper.GetString(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST);
                            Instance.PrintfWholeStr("WorkSpaceList Launcher value :", workSpaceLauncherList);
                            if (FindAppInHome(appId, workSpaceLauncherList))
                            {
                                AppsCommonLogger.Error("Find this app in Work Space List");
                                bAvailable = false;
                                return true;
                            }

                            break;
                        case "d/game.category":
                        case "d/game.cnaot.category":
                            string gameLauncherList = VconfWrapper.GetString(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST);
                            Instance.PrintfWholeStr("Game Launcher value :", gameLauncherList);
                            if (FindAppInHome(appId, gameLauncherList))
                            {
                                AppsCommonLogger.Error("Find this app in Media Launcher list");
                                bAvailable = false;
                                return true;
                            }

                            break;
                        case "d/lifeplus.category":
                        case "d/lifeplus.aot.category":
                            string lifePlusLauncherList = VconfWrapper.GetString(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST);
                            Instance.PrintfWholeStr("LifePlusList Launcher value :", lifePlusLauncherList);
                            if (FindAppInHome(appId, lifePlusLauncherList))
                            {
                                AppsCommonLogger.Error("Find this app in LifePlusList");
                                bAvailable = false;
                                return true;
                            }

                            break;
                        case "d/art.category":
                            string ambientLauncherList = VconfWrapper.GetString(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST);
                            Instance.PrintfWholeStr("AmbientList Launcher value :", ambientLauncherList);
                            if (FindAppInHome(appId, ambientLauncherList))
                            {
                                AppsCommonLogger.Error("Find this app in AmbientList");
                                bAvailable = false;
                                return true;
                            }

                            break;
                        // A listed category without a case here is not searched at all, so the app
                        // counts as available.
                        default:
                            break;
                    }
                }
                else
                {
                    // Falls back to the media launcher list, the same one "d/media.category" uses.
                    string homeData = VconfWrapper.GetString(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST);
                    Instance.PrintfWholeStr("Media Launcher value :", homeData);
                    if (FindAppInHome(appId, homeData))
                    {
                        AppsCommonLogger.Error("Find this app in Media Launcher list");
                        bAvailable = false;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception Happen! ex = " + ex);
            }

            bAvailable = true;
            AppsCommonLogger.Error("Didn't Find this app in home,  Available AddToHome");
            return true;
        }

        /// <summary>
        /// Parses the category list as JSON of the form {"categories":[{"id":...},...]} and returns
        /// true when any entry's id equals cateId exactly. A parse failure or a missing field gives
        /// false.
        /// </summary>
        private static bool IsCategoryExist(string cateId, string cateListData)
        {
            try
            {
                JsonData cateData = JsonMapper.ToObject(cateListData);
                if (cateData != null && cateData["categories"] != null)
                {
                    JsonData cateList = cateData["categories"] as JsonData;
                    int n = 0;
                    n = cateList.Count;
                    AppsCommonLogger.Info("list count = " + n.ToString());
                    for (int i = 0; i < n; i++)
                    {
                        JsonData cate = cateList[i];
                        if (cate != null && cate["id"] != null)
                        {
                            AppsCommonLogger.Error("category id:" + cate["id"]?.ToString());
                            if (cate["id"].ToString().Equals(cateId))
                            {
                                AppsCommonLogger.Error("Find this category: " + cateId);
                                return true;
                            }
                        }
                    }
                }

                AppsCommonLogger.Error("Didn't find this category.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("FindAppInHome Exception Happen! e = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Parses launcher data of the form {"app_layer":{"list":[{"id":...,"exclusive":...},...]}}
        /// and returns true when an entry with this id either has no exclusive field or has
        /// exclusive "T". Null or invalid data is caught and gives false.
        /// </summary>
        public static bool FindAppInHome(string appId, string homeData)
        {
            try
            {
                JsonData jsonHomeData = JsonMapper.ToObject(homeData);
                if (jsonHomeData != null && jsonHomeData["app_layer"] != null)
                {
                    JsonData app_layer = jsonHomeData["app_layer"];
                    if (app_layer != null && app_layer["list"] != null)
                    {
                        int n = 0;
                        n = app_layer["list"].Count;

                        AppsCommonLogger.Info("list count = " + n.ToString());
                        for (int i = 0; i < n; i++)
                        {
                            JsonData app = app_layer["list"][i];
                            if (app != null && app["id"] != null)
                            {
                                AppsCommonLogger.Info("id:" + app["id"]?.ToString());

                                if (app["id"].ToString().Equals(appId))
                                {
                                    AppsCommonLogger.Info("Find " + appId + " in home, exclusive: " + ((app["exclusive"] != null) ? app["exclusive"]?.ToString() : ""));
                                    // A matching entry whose exclusive field has any value other
                                    // than "T" is not counted. The loop keeps scanning, so a later
                                    // entry with the same id can still match.
                                    if (app["exclusive"] != null)
                                    {
                                        if (app["exclusive"]?.ToString() == "T")
                                        {
                                            AppsCommonLogger.Error("app is exclusive");
                                            return true;
                                        }
                                    }
                                    else if (app["exclusive"] == null)
                                    {
                                        AppsCommonLogger.Error("no exclusive parameter");

                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                AppsCommonLogger.Error("Didn't find this app.");
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception Happen! e = " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns whether an app may be removed. A null id gives false, and an app without
        /// WasWrapper info gives true. The checks run in order: the e-manual app and built-in beta
        /// apps are never removable, the country setting can make every other app removable, and
        /// otherwise the featured and is_removable rules decide.
        /// </summary>
        public static bool CheckAppRemovable(string appId)
        {
            if (appId == null)
            {
                AppsCommonLogger.Error("appId is null!");
                return false;
            }

            AppsCommonLogger.Info("appId = " + appId + ", WasWrapper.EManualId :" + WasWrapper.EManualId);
            bool bRemovable = true;
            JsonData appInfo = WasWrapper.GetAppInfo(appId);
            if (appInfo != null)
            {
                try
                {
                    string appFeatured = appInfo["app_featured"]?.ToString();
                    // If is_removable cannot be parsed, or later a needed field is null, the
                    // exception is logged and the result keeps the value reached so far, which is
                    // still true at these points.
                    bool isRemovable = Boolean.Parse(appInfo["is_removable"].ToString());
                    bool bRemovableByCountry = AppsDeviceInfo.Instance.GetRemovableByCountry();
                    if (appId.Equals(WasWrapper.EManualId) || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                    {
                        bRemovable = false;
                    }
                    else if (bRemovableByCountry)
                    {
                        AppsCommonLogger.Error("bRemovableByCountry");
                        bRemovable = true;
                    }
                    else
                    {
                        // The two browser ids are also blocked by is_removable being false alone,
                        // even when app_featured is neither "1" nor "2".
                        if (appId.Equals("org.tizen.browser") || appId.Equals("3202010022079"))
                        {
                            if (appFeatured.Equals("2") || !isRemovable)
                            {
                                AppsCommonLogger.Error("internet removable");
                                bRemovable = false;
                            }
                        }

                        // For every app in this branch, featured "2" blocks removal, featured "1"
                        // blocks it only together with is_removable false, and two fixed ids are
                        // always blocked.
                        if (appFeatured.Equals("2")
                                || (appFeatured.Equals("1") && !isRemovable)
                                || appId.Equals("3202106024199") || appId.Equals("Ja2mti1oVw.PSBWebApp")
                                )
                        {
                            bRemovable = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    AppsCommonLogger.Error("CheckAppRemovable e = " + e.Message);
                }
            }

            AppsCommonLogger.Info("bRemovable = " + bRemovable.ToString());
            return bRemovable;
        }

        /// <summary>
        /// Tells whether a context option is enabled for an app. The index selects a case of the
        /// switch below, with the meanings given in its comments. A null id gives false, an app
        /// without info gives true, and an index with no case gives true.
        /// </summary>
        public static bool CheckOptionAvailable(int optionIndex, string appId)
        {
            if (appId == null)
            {
                return false;
            }

            bool bAvailable = true;
            AppsCommonLogger.Error("appId = " + appId + ",WasWrapper.EManualId = " + WasWrapper.EManualId);
            JsonData appInfo = WasWrapper.GetAppInfo(appId);
            if (appInfo != null)
            {
                string installedType = appInfo["installed_source_type"]?.ToString();
                // Unlike CheckAppRemovable, the reads and parsing here are not wrapped in try, so
                // a missing or non-boolean is_usb_app throws to the caller.
                bool isUsbApp = Boolean.Parse(appInfo["is_usb_app"].ToString());
                string ageLimit = "";

                // The age limit is read only when the age lock is supported. Only case 2 uses it,
                // through IsNeedShowLockImage, and an empty limit is passed otherwise.
                if (BrazilLockManager.Instance.IsAgeLockSupport())
                {
                    try
                    {
                        JsonData lockInfo = WasWrapper.GetAppInfo(appId);
                        if (lockInfo != null)
                        {
                            ageLimit = lockInfo["app_age_limit"]?.ToString();
                        }
                    }
                    catch (Exception e)
                    {
                        AppsCommonLogger.Error("exception :" + e.ToString());
                    }
                }

                switch (optionIndex)
                {
                    // Uninstall
                    case 0:
                        // Uninstall is blocked in hotel mode, while the app is installing, for
                        // built-in beta apps, and when login is enforced but nobody is logged in.
                        if (AppsDeviceInfo.Instance.IsHotelMode
                                || (InstallingAppManager.Instance.IsAppInstalling(appId))
                                || (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                                || ((SSOWrapper.CheckEnforceLogin() == true) && (SSOWrapper.IsLogin() == false)))

                        {
                            bAvailable = false;
                        }

                        break;
                    // Remove
                    case 1:
                        // Remove follows CheckAppRemovable exactly, which fetches the app info
                        // again.
                        if (CheckAppRemovable(appId))
                        {
                            bAvailable = true;
                        }
                        else
                        {
                            bAvailable = false;
                        }

                        break;
                    // Basic Information
                    case 2:
                        AppsCommonLogger.Error("IsHotelMode = " + AppsDeviceInfo.Instance.IsHotelMode.ToString()
                                      + " ,IsParentalLock = " + AppsDeviceInfo.Instance.bParentalLock.ToString());
                        // Basic information is blocked in hotel mode, on LFD models, under
                        // parental lock, while installing, for three fixed ids, when the age lock
                        // image applies, and for built-in beta apps.
                        if (AppsDeviceInfo.Instance.IsHotelMode
                                || IsLFDModel()
                                || (AppsDeviceInfo.Instance.bParentalLock == false) //false ==  parental lock ON
                                || (InstallingAppManager.Instance.IsAppInstalling(appId))
                                || appId.Equals("3202106024199") || appId.Equals("Ja2mti1oVw.PSBWebApp") || appId.Equals("3202108024633")
                                || (BrazilLockManager.Instance.IsNeedShowLockImage(ageLimit))
                                || (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
                           )
                        {
                            bAvailable = false;
                        }

                        break;
                    // Move
                    case 4:
                        // Move is blocked while installing, for installed source type "3", for the
                        // browser ids and the e-manual id, for USB apps, and for built-in beta
                        // apps.
                        bool lockExcute = (InstallingAppManager.Instance.IsAppInstalling(appId)) ||
                                                       (installedType.Equals("3")) || (appId.Equals("org.tizen.browser"))
                                                       || (appId.Equals("3202010022079")) || (appId.Equals(WasWrapper.EManualId));
                        if (lockExcute || (isUsbApp == true)
                                || (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId)))
                        {
                            bAvailable = false;
                        }

                        break;
                    // Certification
                    case 5:
                        // Certification uses the same source type and fixed-id blocks as Move plus
                        // two more fixed ids and built-in beta apps. It does not check installing
                        // or USB state.
                        if (installedType.Equals("3") || (appId.Equals("org.tizen.browser"))
                                || (appId.Equals("3202010022079")) || (appId.Equals(WasWrapper.EManualId)
                                || appId.Equals("3202106024199") || appId.Equals("Ja2mti1oVw.PSBWebApp"))
                                || (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId)))
                        {
                            bAvailable = false;
                        }

                        break;
                    default:
                        break;
                }
            }

            AppsCommonLogger.Error("optionIndex = " + optionIndex.ToString() + ", bAvailable = " + bAvailable.ToString());
            return bAvailable;
        }

        /// <summary>
        /// Adds an app to the home screen or shows a message popup explaining why not. Hotel mode
        /// and built-in beta apps get an info popup, and missing app info returns silently. The add
        /// uses the home-category manager when its vconf exists and contains the app's category,
        /// and otherwise launches the add-to-home package.
        /// </summary>
        public static void AddToHome(string appId, string appTitle, string iconURL)
        {
            if (AppsDeviceInfo.Instance.IsHotelMode || BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
            {
                AppsCommonLogger.Error("Hotel Mode / builtin app doesn't support!");

                string serviceNameInfo = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> paramsDict = new Dictionary<string, string>();
                // The popup type is passed as a string of its number; the two later popups take
                // theirs from AppsMsgBoxType.
                paramsDict["type"] = 43.ToString();
                paramsDict["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceNameInfo, paramsDict);
                return;
            }

            JsonData appInfo = WasWrapper.GetAppInfo(appId);
            if (appInfo == null)
            {
                AppsCommonLogger.Error("appInfo is null, return");
                return;
            }

            AppsCommonLogger.Error("AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" + iconURL);
            bool bAvailable = false;
            bool bReachMax = false;
            string addCateId = appInfo["app_widget_category"]?.ToString();

            // The same two manager checks are repeated before adding, so the availability test and
            // the add use the same path as long as the vconf does not change in between.
            if (ATHomeCategoryManager.Instance.IsHomeCategoryVconfExist() &&
                ATHomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(addCateId))
            {
                //new logic
                bAvailable = ATHomeCategoryManager.Instance.IsAvailableAddToCategory(addCateId, appId);
            }
            else
            {
                //original logic
                IsAvailableAddToHome(appId, out bAvailable, out bReachMax);
            }

            // Already on home wins over the max-count case. The manager path never sets bReachMax,
            // and IsAvailableAddToHome never sets it to true either.
            if (!bAvailable)
            {
                AppsCommonLogger.Error("It has already added to home,failed to add to home. ");

                string serviceNameInfo = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> paramsDict = new Dictionary<string, string>();
                paramsDict["type"] = ((int)AppsCommonDefine.AppsMsgBoxType.MSG_SERVICE_APP_EXIST_HOME).ToString();
                paramsDict["command"] = "AppsTabMessageBoxPopupInfo";
                JsonObject extraParams = new JsonObject();
                extraParams["appId"] = appId;
                paramsDict["extraParams"] = extraParams.ToFullString();
                Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceNameInfo, paramsDict);
            }
            else if (bReachMax)
            {
                // Shows the max-count popup, with no app id attached, unlike the already-on-home
                // popup.
                AppsCommonLogger.Error("It has reached to max count,failed to add to home. ");

                string serviceNameInfo = "AppsTabMessageBoxPopupInfo";
                Dictionary<string, string> paramsDict = new Dictionary<string, string>();
                paramsDict["type"] = ((int)AppsCommonDefine.AppsMsgBoxType.MSG_SERVICE_HOME_MAX).ToString();
                paramsDict["command"] = "AppsTabMessageBoxPopupInfo";
                Singleton<AppsServiceManager>.GetInstance().InvokeService(serviceNameInfo, paramsDict);
            }
            else  //bAvailable == true && bReachMax == false
            {
                AppsCommonLogger.Error("Add to home --> " + addCateId);

                if (ATHomeCategoryManager.Instance.IsHomeCategoryVconfExist() && 
                    ATHomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(addCateId))
                {
                    //new logic
                    AppsCommonLogger.Error("new logic");
                    ATHomeCategoryManager.Instance.AddAppToHomeCategory(addCateId, appId);
                }
                else
                {
                    //original logic
                    string pkgName = AppsDeviceInfo.Instance.AddToHomePkgName;
                    try
                    {
                        // The add-to-home package is launched with its root path, app id, title
                        // and the same icon URL for the focused and unfocused states. A launch
                        // failure is only logged.
                        AppControl appControl = new AppControl();
                        appControl.ApplicationId = pkgName;
                        AppsCommonLogger.Error("ApplicationId : " + pkgName);
                        if (appControl.ExtraData != null)
                        {
                            appControl.ExtraData.Add("--root", "/usr/apps/" + AppsDeviceInfo.Instance.AddToHomePkgName + "/");
                            appControl.ExtraData.Add("type", "web_app");
                            appControl.ExtraData.Add("appId", appId);
                            appControl.ExtraData.Add("title", appTitle);
                            appControl.ExtraData.Add("iconPathFocus", iconURL);
                            appControl.ExtraData.Add("iconPathUnfocus", iconURL);
                        }

                        AppControl.SendLaunchRequest(appControl);
                    }
                    catch (Exception e)
                    {
                        AppsCommonLogger.Error("SendLaunchRequest exception e: " + e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the localized text for TV_SID_ADD_TO_HOME. The result depends only on that
        /// resource, not on the arguments passed.
        /// </summary>
        public string GetTargetCategory(string appWidgetCategory, string appId, bool bAvailable)
        {
           
            StringBuilder addToHomeConfirmMsg = new StringBuilder("");

            addToHomeConfirmMsg.Append(AppsLanguageResources.GetText("TV_SID_ADD_TO_HOME"));

            AppsCommonLogger.Error("finalStr: " + addToHomeConfirmMsg.ToString());
            return addToHomeConfirmMsg.ToString();
        }

        /// <summary>
        /// Starts from the localized off text, then replaces it with the converted DB_AGE_LOCK
        /// value. If reading the vconf throws, the off text is kept.
        /// </summary>
        public string GetAgeLockText()
        {
            AppsCommonLogger.Error();
            string ageLockText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            try
            {
                ageLockText = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                AppsCommonLogger.Error("ageLockText == " + ageLockText);
                ageLockText = GetConvertedLockText(ageLockText);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }

            return ageLockText;
        }

        /// <summary>
        /// Null, empty or "OFF" becomes the localized off text; any other value is returned
        /// unchanged.
        /// </summary>
        public string GetConvertedLockText(string ageLockText)
        {
            string lockText = null;
            if (ageLockText == "" || string.IsNullOrEmpty(ageLockText)
                    || ageLockText == "OFF")
            {
                lockText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            }
            else
            {
                lockText = ageLockText;
            }

            return lockText;
        }

        /// <summary>
        /// Maps the app auto-update vconf boolean to the localized on or off text.
        /// </summary>
        public string GetAutoUpdateStateText()
        {
            bool autoUpdateState = VconfWrapper.GetBool(AppsCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE);
            if (!autoUpdateState)
            {
                return AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
            }
            else
            {
                return AppsLanguageResources.GetText("COM_TV_SID_ON_UPPER_FEMALEID");
            }
        }

        /// <summary>
        /// The TTS byte limit is 1900 while TTS is on and 0 while it is off.
        /// </summary>
        public static int GetTtsMaxLength()
        {
            AppsCommonLogger.Error("TTSOn:" + AppsDeviceInfo.Instance.TTSOn.ToString());
            if (AppsDeviceInfo.Instance.TTSOn)
            {
                return 1900;
            }

            return 0;
        }

        /// <summary>
        /// Trims a message to fit the TTS byte limit. The limit is GetTtsMaxLength minus
        /// LONG_TEXT_TTS_OFFSET, in UTF-8 bytes. A message over the limit keeps only its first
        /// limit minus offsetByte bytes, so an offsetByte of 10 keeps 10 bytes fewer than the
        /// limit. A message within the limit is returned whole.
        /// </summary>
        public static string CheckWholeMsgByte(StringBuilder strBuild, int offsetByte = 0)
        {
            int maxLength = GetTtsMaxLength();
            AppsCommonLogger.Error("maxLength = " + maxLength.ToString() + ",strBuild.Length = " + strBuild.Length.ToString());
            int standardStringLength = maxLength - AppsCommonDefine.LONG_TEXT_TTS_OFFSET;
            byte[] bSize = Encoding.UTF8.GetBytes(strBuild.ToString());
            AppsCommonLogger.Error("bSize.length: " + bSize.Length.ToString());
            if (bSize.Length > standardStringLength)
            {
                AppsCommonLogger.Error("return sub string");
                byte[] bSizeSub = new Byte[standardStringLength - offsetByte];
                Array.Copy(bSize, bSizeSub, bSizeSub.Length);
                return Encoding.UTF8.GetString(bSizeSub);
            }

            return Encoding.UTF8.GetString(bSize);
        }

        /// <summary>
        /// Reformats a yyyy-MM-dd date with the TV_SID_MIX_A_B_C pattern, where A is the month, B
        /// the day and C the four-digit year. A blank resource, a resource that returns its own
        /// key, or a reversed language falls back to month-day-year with hyphens. A date that does
        /// not parse gives "".
        /// </summary>
        public string GetDateWithSIDType(string dateStr)
        {
            string dateWithSIDType = "";
            AppsCommonLogger.Error("dateStr: " + dateStr);
            try
            {
                string formatStr = AppsLanguageResources.GetText("TV_SID_MIX_A_B_C");
                if (string.IsNullOrWhiteSpace(formatStr) || formatStr == "TV_SID_MIX_A_B_C" || AppsDeviceInfo.Instance.IsReversed)
                {
                    AppsCommonLogger.Error("have no formatStr or it is reversed language");
                    formatStr = "<<A>>-<<B>>-<<C>>";
                }

                AppsCommonLogger.Error("formatStr: " + formatStr);
                DateTime tmpTime = DateTime.ParseExact(dateStr, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                dateWithSIDType = formatStr.Replace("<<A>>", tmpTime.ToString("MM"))
                                  .Replace("<<B>>", tmpTime.ToString("dd"))
                                  .Replace("<<C>>", tmpTime.ToString("yyyy"));
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

            AppsCommonLogger.Error("DateWithSIDType = " + dateWithSIDType);
            return dateWithSIDType;
        }

        /// <summary>
        /// Returns the position of the DB_AGE_LOCK value in AgeLockTextArray, using exact string
        /// equality. A value not in the array gives 0, and so does a null value, through the caught
        /// exception.
        /// </summary>
        public int GetAgeLockTextIndexInVconf()
        {
            int selectIndex = 0;
            try
            {
                string ageLockText = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK);
                AppsCommonLogger.Error("ageLockText :" + ageLockText);
                for (int i = 0; i < AppsDeviceInfo.Instance.AgeLockTextArray.Length; ++i)
                {
                    if (ageLockText.Equals(AppsDeviceInfo.Instance.AgeLockTextArray[i]))
                    {
                        selectIndex = i;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }

            AppsCommonLogger.Error("Select list index: " + selectIndex.ToString());
            return selectIndex;
        }

        /// <summary>
        /// Three feature flags are checked in order: smart monitor, default mouse and IR touch
        /// detection. The first true one returns true, and a failed read is logged and gives false.
        /// </summary>
        public static bool IsMousePointingSupport()
        {
            try
            {
                bool isSupport = false;
                isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                AppsCommonLogger.Error("smart_monitor_feature_support: " + isSupport.ToString());
                if (isSupport)
                {
                    AppsCommonLogger.Error("This is Smart Monitor product,  need support Mouse Pointing.");
                    return true;
                }

                isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.default_mouse_support");
                AppsCommonLogger.Error("default_mouse_support: " + isSupport.ToString());
                if (isSupport)
                {
                    AppsCommonLogger.Error("This is Mouse support product,  need support Mouse Pointing.");
                    return true;
                }

                isSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/touch_detection.ir_touch_detection_support");
                AppsCommonLogger.Error("ir_touch_detection_support: " + isSupport.ToString());
                if (isSupport)
                {
                    AppsCommonLogger.Error("This is Projector Touch model,  need support touch.");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception : " + e.ToString());
            }

            return false;
        }

        /// <summary>
        /// pensee_support alone is enough for touch. Otherwise only product type 4 can give true,
        /// and only when lfd_touch_support is set and the touch_enable vconf is on. Every other
        /// case, and any exception, gives false.
        /// </summary>
        public static bool IsTouchSupport()
        {
            try
            {
                AppsCommonLogger.Error("Check whether it is support touch.");
                bool ret = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                AppsCommonLogger.Error("pensee_support = " + ret.ToString());
                if (ret)
                {
                    AppsCommonLogger.Error("This is Flip product, support touch.");
                    return true;
                }

                int nProdType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsCommonLogger.Error("ProductType = " + nProdType.ToString());
                if (nProdType == 4 && ret == false) //LFD Product
                {
                    bool lfdTouch = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    AppsCommonLogger.Error("lfd_touch_support = " + lfdTouch.ToString());

                    if (lfdTouch == false)  //70FT Product
                    {
                        AppsCommonLogger.Error("This is LFD model and not support touch functional!");
                        return false;
                    }

                    bool touchEnable = VconfWrapper.GetBool("db/menu/system/touch_control/touch_enable");
                    AppsCommonLogger.Error("touchEnable = " + touchEnable.ToString());

                    if (touchEnable)
                    {
                        AppsCommonLogger.Error("This is LFD model and support touch.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Speaks the text at the bottom position only when TTS playback is enabled and the text is
        /// not empty; otherwise it does nothing.
        /// </summary>
        public static void TtsPlay(string voiceText = "")
        {
            AppsCommonLogger.Error();
            if (TtsPlayer.FlagEnable() == true)
            {
                AppsCommonLogger.Error(voiceText);
                if (string.IsNullOrEmpty(voiceText))
                    return;

                TtsPlayer.Play(voiceText, TtsPlayer.ContentPosition.Bottom);
            }
        }

        /// <summary>
        /// Created on first use by SpeedUpPerformance and reused on later calls on the same object.
        /// </summary>
        Boost boost;
        /// <summary>
        /// Sends a boost request for appId with the current process id, using the CSFS framework
        /// type and the rendering event. Any exception is logged and dropped.
        /// </summary>
        public void SpeedUpPerformance(string appId)
        {
            try
            {
                AppsCommonLogger.Error("SpeedUpPerformance:" + appId);
                if (boost == null)
                {
                    boost = new Boost();
                }
                using (Process process = Process.GetCurrentProcess())
                {

                    int pid = process.Id;

                    BoostCsfsInfo csfsInfo;
                    csfsInfo.parent.frameworkType = BoostTypeFramework.CSFS;
                    csfsInfo.csfsEvent = BoostCsfsEvent.Rendering;
                    csfsInfo.boostingTimeMs = 0;

                    boost.BoostRequestByAppId(appId, pid, out csfsInfo);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Plain flag with no side effects, set and read only through the two methods below; it
        /// starts false.
        /// </summary>
        private bool bDownloadOptionPressed;
        public void SetDownloadOptionPressedState(bool value)
        {
            bDownloadOptionPressed = value;
        }

        public bool GetDownloadOptionPressedState()
        {
            return bDownloadOptionPressed;
        }

        //[RU] Specific application is blocked on Parental control:
        public static string GetCommonConfigurationInfo(string propertyKey)
        {
            // Fetches a configuration property through ComSSAPI's GetGPMUrlConfigProperties, found
            // by reflection at run time. If the method is absent or any step throws, the result is
            // "".
            AppsCommonLogger.Error("propertyKey = " + propertyKey);
            string propertyValue = "";
            try
            {
                AppsCommonLogger.Error("GetCommonConfigurationInfo In");
#pragma warning disable 618
                DownloadableApplications.ComSS.ComSSAPI comSSApi = null;
                comSSApi = new DownloadableApplications.ComSS.ComSSAPI();
#pragma warning restore 618
                // GetMethod looks for a public method with this name. If more than one overload
                // has the name, it throws AmbiguousMatchException, which the catch turns into "".
                MethodInfo methodInfo = comSSApi.GetType().GetMethod("GetGPMUrlConfigProperties");
                AppsCommonLogger.Error("methodInfo = " + methodInfo?.ToString());
                if (null != methodInfo)
                {
                    AppsCommonLogger.Error("comSS API : GetGPMUrlConfigProperties exist!");
                    object[] funParams = new object[] { propertyKey };
                    // The `as string` cast gives null when the call returns something other than a
                    // string, so callers can receive null as well as "".
                    propertyValue = methodInfo.Invoke(comSSApi, funParams) as string;
                    AppsCommonLogger.Error("propertyValue = " + propertyValue);
                }
                else
                {
                    AppsCommonLogger.Error("There is no ComSS API : GetGPMUrlConfigProperties");
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

            return propertyValue;
        }
    }
}
