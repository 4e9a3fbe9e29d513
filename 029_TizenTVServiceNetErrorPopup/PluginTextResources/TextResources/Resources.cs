/*
 * Exposes the network error popup's texts as static properties, each fetched by id from one lazily
 * created ResourceManager in the culture set on Culture.
 */
using System.Globalization;
using System.Resources;

namespace PluginTextResources
{
    /// <summary>
    /// The texts of the SAF common plug-ins, read as TextResources.Resources.ID.
    /// </summary>
    public static class TextResources
    {
        /// <summary>
        /// The network error popup's texts, looked up by id in Resources.resx.
        /// </summary>
        public class Resources
        {
            private static ResourceManager resourceManager;

            public static ResourceManager ResourceManager
            {
                get
                {
                    if (resourceManager == null)
                    {
                        // The base name includes the nested TextResources class before Resources.
                        // It has to match the embedded resx's manifest name, or lookups throw
                        // MissingManifestResourceException.
                        resourceManager = new ResourceManager("PluginTextResources.TextResources.Resources", typeof(Resources).Assembly);
                    }
                    return resourceManager;
                }
            }

            /// <summary>
            /// Null means the thread's CurrentUICulture is used on each lookup.
            /// </summary>
            public static CultureInfo Culture { get; set; }

            /// <summary>
            /// A missing id returns null. The key string must stay identical to the property name
            /// and to the resx entry.
            /// </summary>
            public static string COM_SID_CANCEL => ResourceManager.GetString("COM_SID_CANCEL", Culture);

            public static string COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE => ResourceManager.GetString("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE", Culture);

            public static string COM_TV_SID_TROUBLESHOOT => ResourceManager.GetString("COM_TV_SID_TROUBLESHOOT", Culture);

            public static string TV_SID_CBJAN_NO_WIFI_CONNECTION => ResourceManager.GetString("TV_SID_CBJAN_NO_WIFI_CONNECTION", Culture);

            public static string TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION => ResourceManager.GetString("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION", Culture);

            public static string TV_SID_CONNECT => ResourceManager.GetString("TV_SID_CONNECT", Culture);

            /// <summary>
            /// Each read performs a new lookup, so a change to Culture applies to the next read.
            /// </summary>
            public static string TV_SID_FRAMETV_NETWORK_ERROR => ResourceManager.GetString("TV_SID_FRAMETV_NETWORK_ERROR", Culture);
        }
    }
}
