/*
 * Builds paths to bundled image files and looks up localized strings. Image paths join the app's
 * resource directory, a Resources folder, a 4K or 2K subfolder chosen from
 * ResourceUtility.IsHighDimension, and the given name with a fixed extension. Text resolves a key
 * against the text resource manager in the culture derived from the configured language.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using QuickLaunch.TextResource;
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.System
{
    internal class ResourceUtil
    {
        /// <summary>
        /// As a static readonly field this is evaluated once, so a later change in display
        /// dimension is not picked up.
        /// </summary>
        public static readonly string HIGH_DIMENSION_PATH = ResourceUtility.IsHighDimension
                                                            ? "Image4K/"
                                                            : "Image2K/";

        public static readonly string BASE_IMAGE_PATH =
            $"{Application.Current.DirectoryInfo.Resource}Resources/{HIGH_DIMENSION_PATH}";

        /// <summary>
        /// Example: 'Home' on a high-dimension panel gives &lt;resource
        /// dir&gt;Resources/Image4K/MenuIcon/Home.svg.
        /// </summary>
        public static string GetResourceMenuIcon(string iconPath)
        {
            return $"{BASE_IMAGE_PATH}MenuIcon/{iconPath}.svg";
        }

        public static string GetResourceRootWebp(string iconPath)
        {
            return $"{BASE_IMAGE_PATH}{iconPath}.webp";
        }

        public static string GetResourceRootSvg(string iconPath)
        {
            return $"{BASE_IMAGE_PATH}{iconPath}.svg";
        }

        public static string GetResourceRootPng(string iconPath)
        {
            return $"{BASE_IMAGE_PATH}{iconPath}.png";
        }

        /// <summary>
        /// A null or empty key returns an empty string, and a lookup exception is logged and also
        /// yields empty. A key the resource manager does not find returns what GetString returns,
        /// which is null.
        /// </summary>
        public static string Text(string propertyName)
        {
            Log.E(propertyName ?? "");
            if (string.IsNullOrEmpty(propertyName))
            {
                Log.E("no property name");
                return string.Empty;
            }

            // The language setting is read on every call, so a language change applies from the
            // next lookup.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.Language, out string locales);
            CultureInfo culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(locales);

            string retText = string.Empty;

            try
            {
                retText = QuickLaunch.TextResource.TextResource.Resources.ResourceManager.GetString(propertyName, culture);
                Log.E($"{culture} - {propertyName} : {retText}");
            }
            catch (global::System.Exception e)
            {
                Log.E(e.Message);
            }

            return retText;
        }
    }
}
