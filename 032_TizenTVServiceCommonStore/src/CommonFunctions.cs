/*
 * Static helpers shared across the store UI. They pick local icon and placeholder paths by reading
 * device resolution config and probing the file system. They also size server thumbnail URLs, keep
 * the single main root and overlay popup root, and measure text by briefly attaching a throwaway
 * TextBox to that popup root. Other helpers pick "add to" captions by product type. State lives in
 * static fields seen by every caller: the two roots, the router caller id, a comma-joined message
 * buffer, a cached account icon path and a remembered repeat-key list. CreatePopupRootLaylout must
 * run before any text-measuring method, and CreateRootLaylout before FindListByName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using System.Diagnostics;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Every field is static, so all screens share the same roots, caller id, message buffer and
    /// repeat-key list; only GetStackInfo is an instance method.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// Set once by CreateRootLaylout and never reset here; GetRootParent returns null until
        /// then, and FindListByName searches below it.
        /// </summary>
        private static MainRoot rootLayout = null;//create root view
        /// <summary>
        /// Overlay-layer root built by CreatePopupRootLaylout; the text-measuring methods attach
        /// their probe boxes to it, so it must exist before they run.
        /// </summary>
        private static RootLayout popupRootLayout = null;//create popup root view
        /// <summary>
        /// Holds this default until SetCallerID replaces it; any string, including null, is
        /// accepted and handed back by GetCallerID.
        /// </summary>
        private static string callerID = "com.quavilor.tv.store";//caller id for router
        /// <summary>
        /// Filled by UpdateWholeMsg and grows until ClearWholeMsg; GetWholeMsg hands out this live
        /// builder itself, so callers see later appends.
        /// </summary>
        private static StringBuilder wholeMsg = new StringBuilder();
        /// <summary>
        /// Cache for GetDefaultSSOIcon; null or empty means not resolved yet.
        /// </summary>
        private static string defaultUserSSOIcon = null;
        /// <summary>
        /// Set by SetResponseRepeatKeyObject and may be null.
        /// </summary>
        private static ListBase repeatKeyObject = null;

        /// <summary>
        /// Maps a list layout type to a bundled placeholder under the image path; types of the same
        /// size share one file. The main banner type returns an empty string, and any unlisted type
        /// falls to the 16:9 placeholder, the same file as the main app row.
        /// </summary>
        public static string GetDefaultImg(CommonDefines.LinearType type)
        {
            string defaultImg = "";
            switch (type)
            {
                case CommonDefines.LinearType.eLinearMainApp:
                case CommonDefines.LinearType.eLinearMainCategory:
                case CommonDefines.LinearType.eLinearMainDeeplink:
                case CommonDefines.LinearType.eLinearDetailScreenShot:
                    defaultImg = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_16_9.png";
                    break;
                case CommonDefines.LinearType.eLinearMainDownload:
                case CommonDefines.LinearType.eLinearMainGenre:
                    defaultImg = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_250.png";
                    break;
                case CommonDefines.LinearType.eLinearDetailThumbnail:
                case CommonDefines.LinearType.eLinearSetting:
                    defaultImg = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_298.png";
                    break;
                case CommonDefines.LinearType.eLinearDetail:
                    defaultImg = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_198.png";
                    break;
                // Banner keeps the empty string, so callers get no placeholder path for it.
                case CommonDefines.LinearType.eLinearMainBanner:
                    break;
                default:
                    defaultImg = ResourceManager.GetImagePath() + "common/apps_default_thumbnail_16_9.png";
                    break;
            }

            return defaultImg;
        }//GetDefaultImg()

        /// <summary>
        /// Resolves a local icon for a downloaded app described by JSON. A null object gives an
        /// empty string, and a missing or empty app_id gives the download placeholder from
        /// GetDefaultImg. Otherwise app_icon_path, or else app_panel_icon_path, is used as a
        /// filename prefix and sizes are probed largest first; the first existing file wins.
        /// Example: a 2k UI with prefix "/x/icon_" checks "/x/icon_304x304.png", then
        /// "/x/icon_224x224.png", then returns that app id's icon.png in the shared icon folder.
        /// </summary>
        public static string GetDownloadAppThumbnail(JsonData jData)
        {
            if (jData is null)
            {
                return "";
            }

            string appId = "";
            if (jData["app_id"] != null && jData["app_id"].ToString().Length > 0)
            {
                appId = jData["app_id"].ToString();
            }
            AppsLogger.Log("GetDownloadAppThumbnail appid = " + appId);

            string iconPath = "";
            string partIconPath = "";
            if (appId != "")
            {
                // The panel path is read only when app_icon_path is absent or empty. If neither
                // has text the prefix stays empty and the probes test bare size file names
                // relative to the working directory.
                if (jData["app_icon_path"] != null && jData["app_icon_path"].ToString().Length > 0)
                {
                    partIconPath = jData["app_icon_path"].ToString();
                    AppsLogger.Log("GetDownloadAppThumbnail app_icon_path = " + partIconPath);

                }
                else if (jData.ContainsKey("app_panel_icon_path") && jData["app_panel_icon_path"] != null && jData["app_panel_icon_path"].ToString().Length > 0)
                {
                    partIconPath = jData["app_panel_icon_path"].ToString();
                    AppsLogger.Log("GetDownloadAppThumbnail panel_icon = " + partIconPath);
                }

                bool bFileExist;
                // The 448 size is only tried on a 4k UI; GetGraphicsUIType reads config again on
                // every call.
                if (CommonFunctions.GetGraphicsUIType() == "4k")
                {
                    iconPath = partIconPath + "448x448.png";
                    bFileExist = global::System.IO.File.Exists(iconPath);
                    AppsLogger.Log("GetDownloadAppThumbnail 4k bFileExist = " + bFileExist.ToString());
                    if (bFileExist)
                    {
                        AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                        return iconPath;
                    }
                }

                iconPath = partIconPath + "304x304.png";
                bFileExist = global::System.IO.File.Exists(iconPath);
                AppsLogger.Log("GetDownloadAppThumbnail 2k bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                    return iconPath;
                }

                iconPath = partIconPath + "224x224.png";
                bFileExist = global::System.IO.File.Exists(iconPath);
                AppsLogger.Log("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                    return iconPath;
                }

                AppsLogger.Log("Get default app icon from app package.");
                // Returned without checking that the file exists, so callers can receive a path to
                // a missing file.
                iconPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/" + "icon.png";
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                return iconPath;
            }

            return GetDefaultImg(CommonDefines.LinearType.eLinearMainDownload);
        }

        /// <summary>
        /// Same largest-first probing as GetDownloadAppThumbnail, but the prefix is the shared
        /// per-app icon folder built from appId, so no JSON is needed. Example: on a 4k UI with
        /// none of the 448, 304 or 224 files present, the folder's icon.png path is returned
        /// whether or not it exists.
        /// </summary>
        public static string GetDownloadAppIconWhileInstallFromServer(string appId)
        {
            string iconPath = "";
            string partIconPath = "";

            // appId is concatenated as given; a null appId leaves an empty segment between the
            // slashes.
            partIconPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/";

            bool bFileExist;
            if (CommonFunctions.GetGraphicsUIType() == "4k")
            {
                iconPath = partIconPath + "448x448.png";
                bFileExist = global::System.IO.File.Exists(iconPath);
                AppsLogger.Log("GetDownloadAppThumbnail 4k isFileExist = " + bFileExist.ToString());
                if (bFileExist)
                {
                    AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                    return iconPath;
                }
            }

            iconPath = partIconPath + "304x304.png";
            bFileExist = global::System.IO.File.Exists(iconPath);
            AppsLogger.Log("GetDownloadAppThumbnail 2k isFileExist = " + bFileExist.ToString());
            if (bFileExist)
            {
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                return iconPath;
            }

            iconPath = partIconPath + "224x224.png";
            bFileExist = global::System.IO.File.Exists(iconPath);
            AppsLogger.Log("GetDownloadAppThumbnail 224x224 bFileExist = " + bFileExist.ToString());
            if (bFileExist)
            {
                AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
                return iconPath;
            }

            AppsLogger.Log("Get default app icon from app package.");
            iconPath = "/opt/share/webappservice/apps_icon/all/" + appId + "/" + "icon.png";
            AppsLogger.Log("GetDownloadAppThumbnail iconpath = " + iconPath);
            return iconPath;
        }

        /// <summary>
        /// Reads the panel pixel size from feature config and labels it: 7680x4320 gives "4k",
        /// 3840x2160 gives "2k", and any other size, including zeros, gives an empty string. The
        /// two checks are separate ifs, but no size can satisfy both.
        /// </summary>
        public static string GetPanelResolution()
        {
            AppsLogger.Log("");
            string resolution = "";
            int panelResolutionWidth = 0;
            int panelResolutionHeight = 0;
            panelResolutionWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width"); //get panel resolution width
            panelResolutionHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height"); //get panel resolution height
            AppsLogger.Log("GetPanelResolution width : " + panelResolutionWidth.ToString());
            AppsLogger.Log("GetPanelResolution height : " + panelResolutionHeight.ToString());
            if (panelResolutionWidth == 7680 && panelResolutionHeight == 4320)
            {
                resolution = "4k";
            }
            if (panelResolutionWidth == 3840 && panelResolutionHeight == 2160)
            {
                resolution = "2k";
            }
            AppsLogger.Log("resolution : " + resolution);

            return resolution;
        }
        /// <summary>
        /// Reads the maximum graphics resolution from feature config and labels it: 3840x2160 gives
        /// "4k", and every other value, 1920x1080 or not, gives "2k". Since it returns only these
        /// two labels, the thumbnail helpers that test just "4k" and "2k" always land in one
        /// branch.
        /// </summary>
        public static string GetGraphicsUIType()
        {
            AppsLogger.Log("GetGraphicsUIType");
            string resolution = "";
            int graphicsUITypeWidth = 0;
            int graphicsUITypeHeight = 0;
            graphicsUITypeWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
            graphicsUITypeHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
            AppsLogger.Log("GetGraphicsUIType width : " + graphicsUITypeWidth.ToString());
            AppsLogger.Log("GetGraphicsUIType height : " + graphicsUITypeHeight.ToString());
            if (graphicsUITypeWidth == 3840 && graphicsUITypeHeight == 2160)
            {
                resolution = "4k";
            }
            else if (graphicsUITypeWidth == 1920 && graphicsUITypeHeight == 1080)
            {
                resolution = "2k";
            }
            else
            {
                resolution = "2k";
            }
            AppsLogger.Log("This model's UI type is : " + resolution);

            return resolution;
        }
        /// <summary>
        /// Fills the {w} and {h} placeholders of a server image URL with sizes chosen by thumbnail
        /// kind and UI type. Example: on a 4k UI, eRecommendedIcon with ".../img_{w}x{h}.png" gives
        /// ".../img_448x448.png". A kind missing from the switch leaves both sizes empty, so the
        /// placeholders are simply removed.
        /// </summary>
        public static string GetReplacedThumbnailUrl(CommonDefines.ThumbnailType thumbnailtype, string originalServerUrl)
        {
            AppsLogger.Log("GetReplacedThumbnailUrl originalServerUrl = " + originalServerUrl);
            string validThumbnailUrl = "";
            string graphicsUIResolutionType = GetGraphicsUIType();
            string widthSize = "";
            string heightSize = "";
            if (graphicsUIResolutionType == "2k")
            {
                AppsLogger.Log("2K model,  normal image.");
                switch (thumbnailtype)
                {
                    case CommonDefines.ThumbnailType.eRecommendedIcon:
                    case CommonDefines.ThumbnailType.ePopularThisWeekIcon:
                    case CommonDefines.ThumbnailType.eDownloadedIcon:
                    case CommonDefines.ThumbnailType.eSettingIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentIcon:
                        widthSize = "80";
                        heightSize = "80";
                        break;

                    case CommonDefines.ThumbnailType.eDetailBigIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;

                    case CommonDefines.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "224";
                        heightSize = "224";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentThumbnail:
                        widthSize = "352";
                        heightSize = "198";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "392";
                        heightSize = "221";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail:
                        widthSize = "1206";
                        heightSize = "678";
                        break;

                    default:
                        break;
                }
            }
            else if (graphicsUIResolutionType == "4k")
            {
                AppsLogger.Log("This is 4K model,  use 4K image.");
                switch (thumbnailtype)
                {
                    case CommonDefines.ThumbnailType.eRecommendedIcon:
                    case CommonDefines.ThumbnailType.ePopularThisWeekIcon:
                    case CommonDefines.ThumbnailType.eDownloadedIcon:
                    case CommonDefines.ThumbnailType.eSettingIcon:
                        widthSize = "448";
                        heightSize = "448";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentIcon:
                        widthSize = "152";
                        heightSize = "152";
                        break;

                    case CommonDefines.ThumbnailType.eDetailBigIcon:
                    case CommonDefines.ThumbnailType.eDetailRelatedAppIcon:
                        widthSize = "304";
                        heightSize = "304";
                        break;

                    case CommonDefines.ThumbnailType.eAppContentThumbnail:
                        widthSize = "420";
                        heightSize = "236";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotThumbnail:
                        widthSize = "800";
                        heightSize = "450";
                        break;

                    case CommonDefines.ThumbnailType.eDetailScreenShotLargerThumbnail:
                        widthSize = "1920";
                        heightSize = "1080";
                        break;

                    default:
                        break;
                }
            }

            // Runs after the UI-type switch and overrides it, so on a licence-resolution device
            // the app content thumbnail is 261x147 even on a 4k UI.
            if (thumbnailtype == CommonDefines.ThumbnailType.eAppContentThumbnail)
            {
                if (IsLicenseTVResolution())
                {
                    AppsLogger.Log("Need Update Apps Thumbnail size for License TV resolution.");
                    widthSize = "261";
                    heightSize = "147";
                }
            }

            AppsLogger.Log("Image Resolution : widthSize = " + widthSize + ", heightSize = " + heightSize);
            // Replace changes every occurrence; a URL without placeholders comes back unchanged.
            validThumbnailUrl = originalServerUrl.Replace("{w}", widthSize).Replace("{h}", heightSize);
            AppsLogger.Log("GetReplacedThumbnailUrl thumbnailtype = " + thumbnailtype.ToString() + ", validThumbnailUrl = " + validThumbnailUrl);
            return validThumbnailUrl;
        }

        /// <summary>
        /// True only when the configured basic thumbnail size is exactly 219x123; an exception
        /// while reading either value is logged and treated as false.
        /// </summary>
        private static bool IsLicenseTVResolution()
        {
            AppsLogger.Log("IsLicenseTVResolution");
            try
            {
                int thumbnailWidth = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_width");
                int thumbnailHeight = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.basic_thumbnail_height");
                AppsLogger.Log("eden.basic_thumbnail_width = " + thumbnailWidth.ToString());
                AppsLogger.Log("eden.basic_thumbnail_height = " + thumbnailHeight.ToString());
                if ((thumbnailWidth == 219 && thumbnailHeight == 123))
                {
                    AppsLogger.Log("This is License TV resolution,  need Update Apps Thumbnail size.");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Asks a layout to recompute; the optional name only changes the log line. A null layout
        /// is logged and skipped rather than throwing.
        /// </summary>
        public static void UpdateLayout(Layout targetLayout, string layoutName = "")
        {
            if (targetLayout != null)
            {
                if (layoutName == "")
                {
                    AppsLogger.Log("UpdateLayout start, targetLayout.Name : " + targetLayout.Name);
                }
                else
                {
                    AppsLogger.Log("UpdateLayout start, targetLayout.Name : " + targetLayout.Name + " and  Layout name parm  : " + layoutName);
                }

                targetLayout.UpdateLayout();
                AppsLogger.Log("UpdateLayout end");
            }
            else
                AppsLogger.Log("targetLayout is null");
        }//UpdateLayout()

        /// <summary>
        /// Detaches a view from its parent, then calls a public method named Dispose through
        /// reflection, so any object exposing one can be passed. Exceptions are logged and
        /// swallowed: more than one public Dispose overload makes GetMethod throw
        /// AmbiguousMatchException, and a Dispose that needs arguments fails when invoked with
        /// none.
        /// </summary>
        public static void ComponentDispose(object obj)
        {
            try
            {
                AppsLogger.I("");
                if (obj != null)
                {
                    View objT = obj as View;
                    // Removing first keeps the parent from holding a disposed child.
                    if (null != objT && null != objT.GetParent())
                    {
                        objT.GetParent()?.Remove(objT);
                    }
                    // Objects that are not views skip the detach step but are still disposed here.
                    global::System.Reflection.MethodInfo type = obj.GetType().GetMethod("Dispose");
                    if (null != type)
                    {
                        type.Invoke(obj, null);
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("ComponentDispose ex = " + e.Message);
            }
        }//ComponentDispose()

        /// <summary>
        /// Measures text width: a single-line TextBox of fixed height and point size is added to
        /// the popup root so it gets laid out, its width is read, then it is removed and disposed.
        /// Returns -1 on any exception, including when the popup root has not been created yet.
        /// </summary>
        public static int GetTextWidth(string text, int height, int pointSize)
        {
            AppsLogger.Log("height: " + height.ToString());
            int textWidth = -1;

            try
            {
                TextBox textView = new TextBox("C_TextBoxSingleLine_01");
                textView.UnitSizeHeight = height;
                textView.PointSize = pointSize;
                textView.Text = text;
                textView.OverflowOption = 3;
                // The box only takes a size fitted to the text once attached, so the width is read
                // after this Add and before Remove.
                popupRootLayout.Add(textView);
                textWidth = textView.UnitSize.Width;
                popupRootLayout.Remove(textView);
                textView.Dispose();
                AppsLogger.Log("textWidth :" + textWidth.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetTextWidth, ex = " + e.Message);
            }
            return textWidth;
        }//GetTextWidth()

        /// <summary>
        /// Same measurement as the three-argument overload but with the style's default point size
        /// and no try block, so a missing popup root throws to the caller instead of giving -1.
        /// </summary>
        public static int GetTextWidth(string text, int height)
        {
            AppsLogger.Log("");
            int textWidth = -1;
            TextBox textView = new TextBox("C_TextBoxSingleLine_01");
            textView.UnitSizeHeight = height;
            textView.OverflowOption = 3;
            textView.Text = text;
            popupRootLayout.Add(textView);
            textWidth = textView.UnitSize.Width;
            popupRootLayout.Remove(textView);
            textView.Dispose();
            AppsLogger.Log("textWidth :" + textWidth.ToString());
            return textWidth;
        }//GetTextWidth()

        /// <summary>
        /// Counterpart of GetTextWidth for wrapped text: the width is fixed, a multi-line style
        /// lets the text wrap, and the resulting height is read back. Font size defaults to 32.
        /// There is no exception handling, so the popup root must already exist.
        /// </summary>
        public static int GetTextHeightForWidth(string text, int width, int fontSize = 32)
        {
            AppsLogger.Log("");
            int textHeight = -1;
            TextBox textView = new TextBox("C_TextBoxMultiLine_01");
            textView.UnitSizeWidth = width;
            textView.Text = text;
            textView.PointSize = fontSize;
            textView.OverflowOption = 3;
            popupRootLayout.Add(textView);
            textHeight = textView.UnitSize.Height;
            popupRootLayout.Remove(textView);
            textView.Dispose();
            AppsLogger.Log("textHeight :" + textHeight.ToString());
            return textHeight;
        }//GetTextHeightForWidth()

        /// <summary>
        /// Creates the main root once; later calls do nothing, so the first instance is kept.
        /// </summary>
        public static void CreateRootLaylout()
        {
            AppsLogger.Log("");
            if (rootLayout == null)
            {//root create
                rootLayout = new MainRoot();
                AppsLogger.Log("CreateRootLaylout end");
            }
        }//CreateRootLaylout()

        public static MainRoot GetRootParent()
        {
            return rootLayout;
        }//GetRootParent()

        /// <summary>
        /// Builds the popup root once on the window's default layer as an overlay, transparent,
        /// raised to the top and focusable so popups can take key focus. Later calls return at
        /// once. In common-detail mode the root's measured size is copied into OSDDefines, so
        /// screen sizes used elsewhere match this root.
        /// </summary>
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {
            if (popupRootLayout == null)
            {//popup root create
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.TYPE_LAYER_TYPE_OVERLAY);
                popupRootLayout.BackgroundColor = Color.Transparent;
                popupRootLayout.Name = "popupRoot";
                popupRootLayout.RaiseToTop();
                popupRootLayout.Focusable = true;
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("popupRootLayout UnitSize W:" + popupRootLayout.UnitSize.Width.ToString() + ",H:" + popupRootLayout.UnitSize.Height.ToString());
                    OSDDefines.Multi_SCREEN_W = popupRootLayout.UnitSize.Width;
                    OSDDefines.Multi_SCREEN_H = popupRootLayout.UnitSize.Height;           
                }
            }
        }//CreatePopupRootLaylout()

        public static Layout GetPopupParent()
        {
            return popupRootLayout;
        }//GetPopupParent()

        public static void SetCallerID(string caller)
        {
            AppsLogger.Log("CallerID = " + caller);
            callerID = caller;
        }//SetCallerID()

        public static string GetCallerID()
        {
            return callerID;
        }//GetCallerID()

        /// <summary>
        /// While a basic popup is shown, its type names the view; only message box, rating and
        /// context menu are mapped, and any other popup type yields "Not Found" without asking the
        /// router. With no popup shown, the router's current view name is returned.
        /// </summary>
        public static string GetCurrentViewName()
        {
            AppsLogger.Log("");
            string curViewName = "Not Found";
            if (PopupController.BIsBasicPopupShow)
            {
                switch (PopupController.CurrentBasicType)
                {
                    case CommonDefines.PopupType.MessageBox:
                        curViewName = "MessageBoxPopup";
                        break;
                    case CommonDefines.PopupType.RatingPopup:
                        curViewName = "RatingPopup";
                        break;
                    case CommonDefines.PopupType.ContextMenu:
                        curViewName = "ContextMenuPopup";
                        break;
                    default:
                        break;

                }//switch
            }
            else
            {
                AppsLogger.Log("get viewname from router");
                curViewName = Router.GetInstance().GetCurViewName();
            }
            AppsLogger.Log("currentViewName:" + curViewName);
            return curViewName;
        }//GetCurrentViewName()

        /// <summary>
        /// Expects a name such as "appList,3": only the part before the first comma is searched
        /// under the main root, here "appList". A name without a comma makes IndexOf return -1 and
        /// Substring throw, which the catch turns into null. A null name, no match, or a match that
        /// is not a ListBase also give null.
        /// </summary>
        public static ListBase FindListByName(string widgetName)
        {
            try
            {
                AppsLogger.Log("Find name = " + widgetName);
                ListBase findList = null;
                if (widgetName != null)
                {
                    int commaLocation = widgetName.IndexOf(",");
                    AppsLogger.Log(", position is : " + commaLocation.ToString());

                    string currentName = widgetName.Substring(0, commaLocation);
                    AppsLogger.Log("currentName : " + currentName);

                    // Throws if CreateRootLaylout has not run, since GetRootParent is then null;
                    // the catch returns null in that case.
                    View viewTemp = CommonFunctions.GetRootParent().FindChildByName(currentName);
                    if (viewTemp != null)
                    {
                        findList = viewTemp as ListBase;
                        AppsLogger.Log("findList.Name : " + findList?.Name);
                    }
                }

                return findList;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);

                return null;
            }
        }
        /// <summary>
        /// Appends to the shared buffer, separating entries with commas and removing CR LF pairs.
        /// Example: buffer "a" plus "b\r\nc" becomes "a,bc". Null or empty input is ignored, so no
        /// stray comma is added; a lone newline character is kept.
        /// </summary>
        public static void UpdateWholeMsg(string str)
        {
            if (str != null && str.Length > 0)
            {
                string changedStr = Regex.Replace(str, "\r\n", "");

                if (wholeMsg.Length > 0)
                {
                    wholeMsg.Append(",");
                }
                wholeMsg.Append(changedStr);
            }
        }
        public static StringBuilder GetWholeMsg()
        {
            return wholeMsg;
        }
        public static void ClearWholeMsg()
        {
            wholeMsg.Clear();
        }
        /// <summary>
        /// Logs a long string in pieces of at most 800 characters under a name header. Example:
        /// 2000 characters log 0-799, 800-1599, then the last 400; on that final pass partNumber
        /// shrinks to the remainder, which also ends the loop.
        /// </summary>
        public static void PrintfWholeStr(string name, string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }

            int partNumber = 800;

            AppsLogger.I(name + ":");
            for (int i = 0; i < str.Length; i = i + partNumber)
            {
                if (i + partNumber >= str.Length)
                {
                    partNumber = str.Length - i;
                }

                AppsLogger.I(str.Substring(i, partNumber));
            }
        }
        /// <summary>
        /// Resolves the default account icon path once and caches it; a null or empty result is
        /// looked up again on the next call.
        /// </summary>
        public static string GetDefaultSSOIcon()
        {
            AppsLogger.Log("defaultUserSSOIcon = " + defaultUserSSOIcon);
            if (string.IsNullOrEmpty(defaultUserSSOIcon))
            {
                defaultUserSSOIcon = ResourceManager.GetCommonResourcePath("i_icon_function_account");
            }
            return defaultUserSSOIcon;
        }
        /// <summary>
        /// Shows a message box popup with type id 40 and no extra callbacks; preTouch is sent as
        /// the string "false", not a boolean.
        /// </summary>
        public static void DisplayPressReturnPopup()
        {
            JsonData data = new JsonData();
            data["msgBoxType"] = 40;
            data["preTouch"] = "false";
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data, null);
        }

        /// <summary>
        /// Replaces any earlier list; passing null clears it.
        /// </summary>
        public static void SetResponseRepeatKeyObject(ListBase listBase)
        {
            AppsLogger.Log("listBase = " + listBase?.Name);
            repeatKeyObject = listBase;
        }

        /// <summary>
        /// Returns the stored list as is, or null when none is set.
        /// </summary>
        public static ListBase GetResponsedRepeatKeyObject()
        {
            if (repeatKeyObject != null)
            {
                return repeatKeyObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Logs every frame of the current call stack as method, file and line; file and line are
        /// filled only when symbol information is available.
        /// </summary>
        private void GetStackInfo()
        {
            AppsLogger.Log("");

            StackTrace stackTrace = new StackTrace(true);
            AppsLogger.Log("st.FrameCount = " + stackTrace.FrameCount.ToString());
            for (int i = 0; i < stackTrace.FrameCount; i++)
            {
                StackFrame frames = stackTrace.GetFrame(i);
                AppsLogger.Log($"{frames.GetMethod()}:{frames.GetFileName()}:{frames.GetFileLineNumber()}");
            }
        }

        /// <summary>
        /// Picks the short "add to" caption, checked in order: when IsLFDModel holds, flip products
        /// get the task-bar text and others the favourites text; when IsTheWallSupport holds, its
        /// add-to-home text; otherwise the category-noun template with its {0} slot removed and
        /// spaces trimmed, except the de_DE locale, which gets a fixed word.
        /// </summary>
        public static string GetStrOfAddTo()
        {
            string addToText = "";

            if (CommonStatusFunction.IsLFDModel())
            {
                addToText = CommonStatusFunction.IsFlipProduct() ? StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR") : StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
            }
            else if (CommonStatusFunction.IsTheWallSupport())
            {
                addToText = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
            }
            else
            {
                if (DeviceInfo.Instance.Lang.Equals("de_DE.utf8"))
                {
                    addToText = "hinzufügen";
                }
                else
                {
                    StringBuilder sb = new StringBuilder("");
                    sb.Append(StoreResources.GetText("COM_SID_SHOME_MIX_CCOCT_ADD_TO_CATEGORY_NOUN_SINGULAR").Replace("{0}", ""));

                    addToText = sb.ToString().Trim();
                }
            }

            AppsLogger.Log("StrOfAddTo :  " + addToText);
            return addToText;
        }

        /// <summary>
        /// Same branch order as GetStrOfAddTo, but on the last path the full caption comes from
        /// HomeCategoryManager using the item's widget category and id, so itemModel must not be
        /// null there.
        /// </summary>
        public static string GetAddToHomeFullStr(ListItemModel itemModel)
        {
            string fullString = "";

            if (CommonStatusFunction.IsLFDModel())
            {
                fullString = CommonStatusFunction.IsFlipProduct() ? StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR") : StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV");
            }
            else if (CommonStatusFunction.IsTheWallSupport())
            {
                fullString = StoreResources.GetText("WALL_SID_ADD_TO_HOME");
            }
            else
            {
                AppsLogger.Log("AppWidgeCategory: " + itemModel.AppWidgeCategory);
                fullString = HomeCategoryManager.Instance.GetTargetCategoryStr(itemModel.AppWidgeCategory, itemModel.Id);
            }

            AppsLogger.Log("fullString :  " + fullString);
            return fullString;
        }
    }//CommonFunctions
}//Tizen.TV.Service.CommonStore
