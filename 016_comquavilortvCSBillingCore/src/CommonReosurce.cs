/*
 * Builds file paths for themed images, certificates and JSON files under the app's resource
 * folder, and looks up localized text. Image paths are the image folder plus the current theme
 * name. For OPTIONAL1_THEME and OPTIONAL2_THEME, a missing file falls back to the same path under
 * OPEN_THEME. Non-card images also get a ".png" or ".svg" extension and may be moved into a "lite"
 * or "FRAME" subfolder based on device flags. The three dependencies are static fields that
 * default to real implementations; DependencyInject swaps them for every later call.
 */
using System;
using System.Diagnostics.CodeAnalysis;


namespace com.quavilor.tv.CSBilling.Core
{
    public static class CommonReosurce
    {
        private static Interfaces.ISystemIOFileUtility systemIOFileUtility = new APIWrapper.SystemIOFileUtility.SystemIOFileUtility();
        private static Interfaces.ITVStatusGetter tvStatusGetter = TVStatusGetter.Instance;
        private static Interfaces.IThemeController themeController = ThemeController.Instance;

        /// <summary>
        /// These two paths are computed once, when the class is first used, from the resource
        /// directory of the running Tizen application.
        /// </summary>
        private static readonly string certFolder = $"{ResourceFolder}certificate/";
        private static readonly string imageFolder = $"{ResourceFolder}images/";

        /// <summary>
        /// Entries are names without extension, matched exactly. Listed images always get ".png"
        /// and are never sent to the lite folder.
        /// </summary>
        private static readonly string[] PNG_IMAGES_ONLY =
        {
            "ime_depth_bg.9",
            "ime_bg_input_hc.9",
            "ime_input_bg.9",
            "ime_input_bg_hc.9",
            "ime_input_bg_projector.9",
            "billing_img_card",
            "billing_img_paypal",
            "billing_icon_pin_setting"
        };


        //only frame and oobe image
        private static readonly string[] FRAME_VERSION_IMAGES =
        {
            "billing_icon_default"
        };

        /// <summary>
        /// This replaces the shared dependencies for every caller; paths built before the call are
        /// not rebuilt.
        /// </summary>
        public static void DependencyInject(Interfaces.ITVStatusGetter iTVStatusGetter, Interfaces.IThemeController iThemeController, Interfaces.ISystemIOFileUtility iSystemIOFileUtility)
        {
            tvStatusGetter = iTVStatusGetter;
            themeController = iThemeController;
            systemIOFileUtility = iSystemIOFileUtility;
        }
        /// <summary>
        /// Example: "card/visa.svg" becomes imageFolder + theme + "/card/visa.svg" with no
        /// extension added, while "billing_img_card" becomes imageFolder + theme +
        /// "/billing_img_card.png". A null image throws NullReferenceException at StartsWith.
        /// </summary>
        public static string GetLocalImageResourceURL(string image)
        {
            string filename;
            if (image.StartsWith("card/", StringComparison.InvariantCulture))
            {
                filename = GetCardImageResourceURL(image);
            }
            else
            {
                filename = GetImageResourceURL(image);
            }
            BillingLogger.Info("fullPath= " + filename);
            return filename;
        }

        [ExcludeFromCodeCoverage]
        public static string GetLocalImageFullPath(string image)
        {
            // Unlike GetImageFullPath, this adds no extension and applies no lite or FRAME
            // subfolder.
            string fullPath = imageFolder + themeController.ThemeName + "/" + image;
            if (IsConvertThemeToOpenTheme(fullPath))
            {
                fullPath = imageFolder + "OPEN_THEME/" + image;
            }
            return fullPath;
        }

        private static string GetCardImageResourceURL(string fileName)
        {
            string theme = themeController.ThemeName;

            string fullPath = GetCardImageFullPath(fileName, theme);
            if (IsConvertThemeToOpenTheme(fullPath))
            {
                fullPath = GetCardImageFullPath(fileName, "OPEN_THEME");
            }
            return fullPath;
        }

        private static string GetImageResourceURL(string fileName)
        {
            string theme = themeController.ThemeName;

            string fullPath = GetImageFullPath(fileName, theme);
            if (IsConvertThemeToOpenTheme(fullPath))
            {
                fullPath = GetImageFullPath(fileName, "OPEN_THEME");
            }
            return fullPath;
        }

        [ExcludeFromCodeCoverage]
        private static string GetImageFullPath(string image, string theme)
        {
            string filename = image;
            string fullPath = imageFolder + theme + "/";

            // On a lite device every image gets ".png". Otherwise only PNG_IMAGES_ONLY names do,
            // and the rest get ".svg".
            if (Array.Exists(PNG_IMAGES_ONLY,key => key == image) || tvStatusGetter.IsLiteDevice)
            {
                filename += ".png";
            }
            else
            {
                filename += ".svg";
            }
            BillingLogger.Info("filename = " + filename);

            fullPath += filename;

            // The lite check wins over the Frame check. For example, "billing_icon_default" on a
            // lite device resolves to theme + "/lite/billing_icon_default.png".
            if (UseLiteFolderImage(image))
            {
                BillingLogger.Info("Use Lite Folder image");
                fullPath = imageFolder + theme + "/lite/" + filename;
            }
            else if (tvStatusGetter.IsFrameTV && tvStatusGetter.IsOOBEMode && (Array.Exists(FRAME_VERSION_IMAGES, key => key == image)))
            {
                BillingLogger.Info("Frame TV");
                fullPath = imageFolder + theme + "/FRAME/" + filename;
            }

            return fullPath;
        }

        [ExcludeFromCodeCoverage]
        private static bool UseLiteFolderImage(string image)
        {
            return tvStatusGetter.IsLiteDevice && (Array.Exists(PNG_IMAGES_ONLY, key => key == image) == false);
        }

        [ExcludeFromCodeCoverage]
        private static string GetCardImageFullPath(string image, string theme)
        {
            string fullPath = imageFolder + theme + "/" + image;
            return fullPath;
        }

        [ExcludeFromCodeCoverage]
        private static bool IsConvertThemeToOpenTheme(string fullPath)
        {
            string theme = themeController.ThemeName;
            // Any other theme returns its path even if the file is missing, and the OPEN_THEME
            // path built by the caller is not checked again.
            if (("OPTIONAL1_THEME" == theme || "OPTIONAL2_THEME" == theme) && !systemIOFileUtility.IsFileExist(fullPath))
            {
                return true;
            }

            return false;
        }

        public static string GetLocalCertResourceURL(string filename)
        {
            string fullPath = certFolder + filename;
            return fullPath;
        }

        public static string GetLocalJsonPath(string filename)
        {
            string theme = themeController.ThemeName;
            string fullPath = imageFolder + theme + "/" + filename;
            if (IsConvertThemeToOpenTheme(fullPath))
            {
                fullPath = imageFolder + "OPEN_THEME/" + filename;
            }

            BillingLogger.Info("fullPath= " + fullPath);

            return fullPath;
        }
        [ExcludeFromCodeCoverage]
        private static string GetJsonFileFullPath(string image, string theme)
        {
            return imageFolder + theme + "/" + image;
        }

        private static string ResourceFolder => Tizen.Applications.Application.Current.DirectoryInfo.Resource;

        /// <summary>
        /// A null culture uses the resources' own culture. A missing sid or a null ResourceManager
        /// yields "" rather than null.
        /// </summary>
        public static string GetTextResource(string sid, System.Globalization.CultureInfo cultureParam = null)
        {
            if (cultureParam == null)
            {
                cultureParam = BillingTextResources.TextResources.Resources.Culture;
            }

            return BillingTextResources.TextResources.Resources.ResourceManager?.GetString(sid, cultureParam) ?? "";
        }
    }
}
