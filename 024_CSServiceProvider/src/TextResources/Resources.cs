/*
 * Gives typed, read-only access to the service-provider setup texts: each static property asks one
 * shared ResourceManager for the string stored under its own id, in the culture held by Culture.
 * The manager is created on first use from the resources embedded in this assembly. Nothing else
 * is cached, so every read of a property performs a fresh lookup.
 */
using System.Globalization;
using System.Resources;

namespace CSSPTextResources
{
    /// <summary>
    /// Resources is nested inside this static class, so the embedded resource's base name has to
    /// carry both TextResources and Resources after the namespace, as the constructor call below
    /// spells out.
    /// </summary>
    public static class TextResources
    {
    /// <summary>
    /// The pages' texts, looked up by id in Resources.resx.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Backing field for the lazily built manager; it stays null until the ResourceManager
        /// getter runs for the first time.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must equal the manifest name of the compiled resx in this
                    // assembly. If it does not, the first GetString call throws
                    // MissingManifestResourceException instead of returning text.
                    resourceManager = new ResourceManager("CSSPTextResources.TextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// Left null, GetString falls back to the thread's CurrentUICulture. Setting it switches
        /// every property below at once, since each one reads Culture at call time.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property passes its own name as the key. A key with no entry in the resx, in this
        /// culture or the neutral one, makes GetString return null, so callers receive null rather
        /// than an exception.
        /// </summary>
        public static string COM_IDS_CATEGORY_CALENDAR_BUTTON => ResourceManager.GetString("COM_IDS_CATEGORY_CALENDAR_BUTTON", Culture);

        public static string COM_MIS_TEXT_FTP_EXAMPLE_P => ResourceManager.GetString("COM_MIS_TEXT_FTP_EXAMPLE_P", Culture);

        public static string COM_SID_POPUP_WIDGET_SHOW_GUIDE => ResourceManager.GetString("COM_SID_POPUP_WIDGET_SHOW_GUIDE", Culture);

        /// <summary>
        /// Long ids are still plain keys: the property name and the string literal must stay
        /// identical character for character, otherwise the property quietly returns null.
        /// </summary>
        public static string COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH => ResourceManager.GetString("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH", Culture);

        public static string COM_SID_RETURN => ResourceManager.GetString("COM_SID_RETURN", Culture);

        public static string COM_SID_SETTINGS => ResourceManager.GetString("COM_SID_SETTINGS", Culture);

        public static string COM_SID_SKIP => ResourceManager.GetString("COM_SID_SKIP", Culture);

        public static string COM_TV_SID_SELECTED_KR_SELECT => ResourceManager.GetString("COM_TV_SID_SELECTED_KR_SELECT", Culture);

        /// <summary>
        /// Short SID_ ids and the COM_ and TV_ prefixed ids share one flat key space in the same
        /// resx; the prefix is part of the key and implies no grouping in code.
        /// </summary>
        public static string SID_ANTENNA => ResourceManager.GetString("SID_ANTENNA", Culture);

        public static string SID_CANCEL => ResourceManager.GetString("SID_CANCEL", Culture);

        public static string SID_COMPLETE_COMPLETE => ResourceManager.GetString("SID_COMPLETE_COMPLETE", Culture);

        public static string SID_ERROR => ResourceManager.GetString("SID_ERROR", Culture);

        public static string SID_LATER => ResourceManager.GetString("SID_LATER", Culture);

        public static string SID_LOCATION => ResourceManager.GetString("SID_LOCATION", Culture);

        public static string SID_NEXT => ResourceManager.GetString("SID_NEXT", Culture);

        public static string SID_NO => ResourceManager.GetString("SID_NO", Culture);

        public static string SID_OK => ResourceManager.GetString("SID_OK", Culture);

        public static string SID_YES => ResourceManager.GetString("SID_YES", Culture);

        /// <summary>
        /// Whatever the stored text contains is returned as it is; no formatting is applied here.
        /// </summary>
        public static string TV_MIX_STEP_OF => ResourceManager.GetString("TV_MIX_STEP_OF", Culture);

        public static string TV_SID_ALL_LOCATIONS => ResourceManager.GetString("TV_SID_ALL_LOCATIONS", Culture);

        /// <summary>
        /// The key is spelled BRAODCAST, as in the property name. Renaming either side alone breaks
        /// the lookup, and the resx entry would have to be renamed along with them.
        /// </summary>
        public static string TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS => ResourceManager.GetString("TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS", Culture);

        public static string TV_SID_BRODCASTING_M_MENU => ResourceManager.GetString("TV_SID_BRODCASTING_M_MENU", Culture);

        public static string TV_SID_CABLE_OR_SATELLITE_BOX => ResourceManager.GetString("TV_SID_CABLE_OR_SATELLITE_BOX", Culture);

        public static string TV_SID_CAJUL_SERVICE_PROVIDER => ResourceManager.GetString("TV_SID_CAJUL_SERVICE_PROVIDER", Culture);

        public static string TV_SID_CAJUL_SETUP_COMPLETE => ResourceManager.GetString("TV_SID_CAJUL_SETUP_COMPLETE", Culture);

        public static string TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW => ResourceManager.GetString("TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW", Culture);

        public static string TV_SID_CHECKBOX_ACC => ResourceManager.GetString("TV_SID_CHECKBOX_ACC", Culture);

        /// <summary>
        /// PROVIDRS, like EMERENCY and PORVIDER further down, is part of the resource id itself and
        /// must be kept as it is to match the resx entry.
        /// </summary>
        public static string TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD => ResourceManager.GetString("TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD", Culture);

        public static string TV_SID_DONOT_HAVE_SERVICE_PROVIDER => ResourceManager.GetString("TV_SID_DONOT_HAVE_SERVICE_PROVIDER", Culture);

        public static string TV_SID_EDEN_INFORMATION_SINGULAR => ResourceManager.GetString("TV_SID_EDEN_INFORMATION_SINGULAR", Culture);

        public static string TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK => ResourceManager.GetString("TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK", Culture);

        /// <summary>
        /// The trailing underscore belongs to the id, so it stays in both the property name and the
        /// key.
        /// </summary>
        public static string TV_SID_MIX_CURRENT_PROVIDER_ => ResourceManager.GetString("TV_SID_MIX_CURRENT_PROVIDER_", Culture);

        public static string TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE => ResourceManager.GetString("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE", Culture);

        public static string TV_SID_MIX_SERVICES_PROVIDED => ResourceManager.GetString("TV_SID_MIX_SERVICES_PROVIDED", Culture);

        public static string TV_SID_NEED_TO_ENTER_ZIP_CODE => ResourceManager.GetString("TV_SID_NEED_TO_ENTER_ZIP_CODE", Culture);

        public static string TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL => ResourceManager.GetString("TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL", Culture);

        public static string TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER => ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_LOCATION_FIND_FASTER", Culture);

        public static string TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER => ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_ENTR_UR_POST_FIND_FASTER", Culture);

        public static string TV_SID_OOBE_CAJUL_REMOTE_FYSP => ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_FYSP", Culture);

        public static string TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT => ResourceManager.GetString("TV_SID_OOBE_CAJUL_REMOTE_IS_AREA_ENTR_CORRECT", Culture);

        public static string TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE => ResourceManager.GetString("TV_SID_OOBE_CONFIRM_YOUR_ZIP_CODE", Culture);

        public static string TV_SID_OOBE_ENTER_YOUR_ZIP_CODE => ResourceManager.GetString("TV_SID_OOBE_ENTER_YOUR_ZIP_CODE", Culture);

        public static string TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS => ResourceManager.GetString("TV_SID_OOBE_ENTER_ZIP_CODE_EMERENCY_ALERTS_EWBS", Culture);

        public static string TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER => ResourceManager.GetString("TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER", Culture);

        public static string TV_SID_PRESS_SELECT_BUTTON => ResourceManager.GetString("TV_SID_PRESS_SELECT_BUTTON", Culture);

        public static string TV_SID_RVU => ResourceManager.GetString("TV_SID_RVU", Culture);

        public static string TV_SID_SELECT_SERVICE_PROVIDER_LIST => ResourceManager.GetString("TV_SID_SELECT_SERVICE_PROVIDER_LIST", Culture);

        public static string TV_SID_SELECT_YOUR_LOCATION_POINT => ResourceManager.GetString("TV_SID_SELECT_YOUR_LOCATION_POINT", Culture);

        public static string TV_SID_SERVICE_PROVIDER_NOT_LISTED => ResourceManager.GetString("TV_SID_SERVICE_PROVIDER_NOT_LISTED", Culture);

        public static string TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED => ResourceManager.GetString("TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED", Culture);

        public static string TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE => ResourceManager.GetString("TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE", Culture);

        /// <summary>
        /// This entry and WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV at the end are separate
        /// resource ids looked up independently; neither falls back to the other.
        /// </summary>
        public static string TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV => ResourceManager.GetString("TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV", Culture);

        public static string TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE => ResourceManager.GetString("TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE", Culture);

        public static string TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP => ResourceManager.GetString("TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP", Culture);

        public static string TV_SID_SOURCE => ResourceManager.GetString("TV_SID_SOURCE", Culture);

        public static string TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP => ResourceManager.GetString("TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP", Culture);

        public static string TV_SID_SP_CAAUG_NO_SP => ResourceManager.GetString("TV_SID_SP_CAAUG_NO_SP", Culture);

        public static string TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE => ResourceManager.GetString("TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE", Culture);

        public static string TV_SID_SP_CAAUG_U_NOT_SELECTED_SP => ResourceManager.GetString("TV_SID_SP_CAAUG_U_NOT_SELECTED_SP", Culture);

        public static string TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED => ResourceManager.GetString("TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED", Culture);

        public static string TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B => ResourceManager.GetString("TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B", Culture);

        public static string TV_SID_TEXT_BOX => ResourceManager.GetString("TV_SID_TEXT_BOX", Culture);

        public static string TV_SID_ZIP_CODE_INVALID_TRY_AGAIN => ResourceManager.GetString("TV_SID_ZIP_CODE_INVALID_TRY_AGAIN", Culture);

        /// <summary>
        /// A new text needs a property here with its id as the key, and an entry of the same name
        /// in Resources.resx.
        /// </summary>
        public static string WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV => ResourceManager.GetString("WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV", Culture);
    }
    }
}
