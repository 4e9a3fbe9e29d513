/*
 * Returns the app's strings from the embedded resource set named in ResourceManager, each property
 * looking up its own id in Culture. The manager is created on first use and then reused. Culture
 * is read on every lookup, so setting it changes every later text at once.
 */
using System.Globalization;
using System.Resources;

namespace QuickLaunch.TextResource.TextResource
{
    /// <summary>
    /// The app's texts, looked up by id in Resources.resx for the Culture that the menu language
    /// sets; ResourceUtil.Text reads ids that come as data through ResourceManager.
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
                    // The base name must match the embedded resource's namespace and file name;
                    // otherwise the first GetString throws MissingManifestResourceException.
                    resourceManager = new ResourceManager("QuickLaunch.TextResource.TextResource.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// While Culture is null, lookups use the thread's current UI culture. An id missing from a
        /// localized set falls back to the neutral set, and an id missing from both returns null.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string COM_CONNECTION_GUIDE => ResourceManager.GetString("COM_CONNECTION_GUIDE", Culture);

        public static string COM_SID_MIX_BUTTON => ResourceManager.GetString("COM_SID_MIX_BUTTON", Culture);

        public static string COM_SID_REMOTE_CONTROL_GUIDE_KR_GUIDE => ResourceManager.GetString("COM_SID_REMOTE_CONTROL_GUIDE_KR_GUIDE", Culture);

        public static string COM_SID_SETTINGS => ResourceManager.GetString("COM_SID_SETTINGS", Culture);

        public static string COM_SID_SETTINGS_CDAUG_USER_GUIDE => ResourceManager.GetString("COM_SID_SETTINGS_CDAUG_USER_GUIDE", Culture);

        public static string TV_SID_CONTROL_CBSEP_NUMBER_PAD => ResourceManager.GetString("TV_SID_CONTROL_CBSEP_NUMBER_PAD", Culture);

        public static string TV_SID_HOME_CBSEP_CONNECTED_DEVICES => ResourceManager.GetString("TV_SID_HOME_CBSEP_CONNECTED_DEVICES", Culture);

        public static string TV_SID_MIX_ITEMS_KR_ITEM => ResourceManager.GetString("TV_SID_MIX_ITEMS_KR_ITEM", Culture);

        public static string TV_SID_QLAUNCH_CEFEB_SUGGESTIONS => ResourceManager.GetString("TV_SID_QLAUNCH_CEFEB_SUGGESTIONS", Culture);

        public static string TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS => ResourceManager.GetString("TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS", Culture);

        public static string TV_SID_SMARTTHINGS => ResourceManager.GetString("TV_SID_SMARTTHINGS", Culture);

        public static string TV_SID_VIRTUALKEY_COLOR_PAD => ResourceManager.GetString("TV_SID_VIRTUALKEY_COLOR_PAD", Culture);
    }
}
