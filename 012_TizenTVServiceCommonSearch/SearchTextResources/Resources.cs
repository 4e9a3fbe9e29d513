/*
 * Gives the search's localized texts as static string properties, each reading one key from the
 * embedded Resources resource set in the culture held by Culture. A single ResourceManager is
 * created on first use and shared by every property. Each property read does a fresh lookup, so
 * setting Culture changes what the next read returns but not text a view already holds. A key that
 * is missing from every culture in the fallback chain comes back as null.
 */
using System.Globalization;
using System.Resources;

namespace SearchTextResources.TextResources
{
    /// <summary>
    /// The search texts, looked up by id in Resources.resx for the Culture that CommonSearch sets from the menu language.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Created lazily by the ResourceManager getter and then kept for the life of the process.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must match the embedded resource's full name in this assembly;
                    // when it does not, lookups throw MissingManifestResourceException instead of
                    // returning null.
                    resourceManager = new ResourceManager("SearchTextResources.TextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// When this is null, ResourceManager uses the thread's current UI culture. A culture such
        /// as fr-CA is looked up in fr-CA, then fr, then the neutral resources, so a partly
        /// translated language still gets every text.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property's name and its key string are the same, and both must match the resx entry
        /// exactly, spelling included; renaming one without the other makes the property return
        /// null.
        /// </summary>
        public static string COM_ENTER_YOUR_PIN_KR_PIN => ResourceManager.GetString("COM_ENTER_YOUR_PIN_KR_PIN", Culture);

        public static string COM_IDS_BTN_CLOSE => ResourceManager.GetString("COM_IDS_BTN_CLOSE", Culture);

        /// <summary>
        /// These getters are expression-bodied, so they run the lookup on every access; keep the
        /// value in a local when it is used several times in one layout pass.
        /// </summary>
        public static string COM_SEARCH_RESULTS => ResourceManager.GetString("COM_SEARCH_RESULTS", Culture);

        public static string COM_SID_CATEGORY => ResourceManager.GetString("COM_SID_CATEGORY", Culture);

        public static string COM_SID_ERROR_KR_ERROR => ResourceManager.GetString("COM_SID_ERROR_KR_ERROR", Culture);

        public static string COM_SID_INFORMATION_M_INFO => ResourceManager.GetString("COM_SID_INFORMATION_M_INFO", Culture);

        public static string COM_SID_OK => ResourceManager.GetString("COM_SID_OK", Culture);

        public static string COM_SID_PIN => ResourceManager.GetString("COM_SID_PIN", Culture);

        /// <summary>
        /// However long the id, it is only a key: the lookup returns the whole stored text, and
        /// none of these properties formats or splits it.
        /// </summary>
        public static string COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH => ResourceManager.GetString("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH", Culture);

        public static string COM_SID_SECURITY_OFF_FEMALEID => ResourceManager.GetString("COM_SID_SECURITY_OFF_FEMALEID", Culture);

        public static string COM_SID_SECURITY_ON_FEMALEID => ResourceManager.GetString("COM_SID_SECURITY_ON_FEMALEID", Culture);

        public static string COM_STR_SETUP => ResourceManager.GetString("COM_STR_SETUP", Culture);

        public static string COM_TV_SEARCH_KEYWORD => ResourceManager.GetString("COM_TV_SEARCH_KEYWORD", Culture);

        public static string COM_TV_SID_BUTTON => ResourceManager.GetString("COM_TV_SID_BUTTON", Culture);

        public static string COM_TV_SID_CANCEL => ResourceManager.GetString("COM_TV_SID_CANCEL", Culture);

        public static string COM_TV_SID_CONTENT => ResourceManager.GetString("COM_TV_SID_CONTENT", Culture);

        public static string COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND => ResourceManager.GetString("COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND", Culture);

        public static string COM_TV_SID_MIX_OF => ResourceManager.GetString("COM_TV_SID_MIX_OF", Culture);

        public static string COM_TV_SID_SEARCH => ResourceManager.GetString("COM_TV_SID_SEARCH", Culture);

        /// <summary>
        /// The text comes back as stored; any placeholder in it is filled by the caller, not here.
        /// </summary>
        public static string COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB => ResourceManager.GetString("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB", Culture);

        public static string COM_TV_SID_VOICE_GUIDE_ITEM => ResourceManager.GetString("COM_TV_SID_VOICE_GUIDE_ITEM", Culture);

        public static string COM_TV_SID_VOICE_GUIDE_TIMTES => ResourceManager.GetString("COM_TV_SID_VOICE_GUIDE_TIMTES", Culture);

        public static string COM_TV_TERMS_AND_CONDITIONS => ResourceManager.GetString("COM_TV_TERMS_AND_CONDITIONS", Culture);

        public static string SID_PLEASE_ENTER_A_KEYWORD => ResourceManager.GetString("SID_PLEASE_ENTER_A_KEYWORD", Culture);

        public static string TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW => ResourceManager.GetString("TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW", Culture);

        public static string TV_SID_BIXBY_CANOV_TRY_SAYING => ResourceManager.GetString("TV_SID_BIXBY_CANOV_TRY_SAYING", Culture);

        public static string TV_SID_BIXBY_CLIENT_QUTOTATION_MIX => ResourceManager.GetString("TV_SID_BIXBY_CLIENT_QUTOTATION_MIX", Culture);

        public static string TV_SID_CLEAR_KR_DELETE => ResourceManager.GetString("TV_SID_CLEAR_KR_DELETE", Culture);

        public static string TV_SID_EDEN_MOVE_TO_TOP => ResourceManager.GetString("TV_SID_EDEN_MOVE_TO_TOP", Culture);

        public static string TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE => ResourceManager.GetString("TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE", Culture);

        /// <summary>
        /// ResourceManager caches each culture's resource set after the first lookup, so repeated
        /// reads of these long texts cost a dictionary lookup, not a file read.
        /// </summary>
        public static string TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN => ResourceManager.GetString("TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN", Culture);

        public static string TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED => ResourceManager.GetString("TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED", Culture);

        public static string TV_SID_SEARCH_APPS => ResourceManager.GetString("TV_SID_SEARCH_APPS", Culture);

        public static string TV_SID_SEARCH_CBNOV_PRESS_UP_KEY_MORE_RESULTS => ResourceManager.GetString("TV_SID_SEARCH_CBNOV_PRESS_UP_KEY_MORE_RESULTS", Culture);

        public static string TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD => ResourceManager.GetString("TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD", Culture);

        public static string TV_SID_SEARCH_CDAUG_CLEAR_ALL => ResourceManager.GetString("TV_SID_SEARCH_CDAUG_CLEAR_ALL", Culture);

        public static string TV_SID_SEARCH_CDAUG_GO_TO_FULL_VIEW => ResourceManager.GetString("TV_SID_SEARCH_CDAUG_GO_TO_FULL_VIEW", Culture);

        public static string TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS => ResourceManager.GetString("TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS", Culture);

        public static string TV_SID_SEARCH_CDAUG_SEARCH_OPTION => ResourceManager.GetString("TV_SID_SEARCH_CDAUG_SEARCH_OPTION", Culture);

        /// <summary>
        /// The getters are static and hold no per-instance state; creating a Resources instance is
        /// possible but changes nothing.
        /// </summary>
        public static string TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES => ResourceManager.GetString("TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES", Culture);

        public static string TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING => ResourceManager.GetString("TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING", Culture);

        public static string TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT => ResourceManager.GetString("TV_SID_SEARH_CBAUG_FIND_YOUR_FAVORITE_CONTENT", Culture);

        public static string TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG => ResourceManager.GetString("TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG", Culture);

        public static string TV_SID_TEXT_BOX => ResourceManager.GetString("TV_SID_TEXT_BOX", Culture);

        public static string TV_SID_UB_CAMAY_PROVIDED_BY => ResourceManager.GetString("TV_SID_UB_CAMAY_PROVIDED_BY", Culture);

        /// <summary>
        /// A new text needs a resx entry and, for typed access, a property of this form;
        /// ResourceManager.GetString with the key works without a property.
        /// </summary>
        public static string COM_SID_ALL_AGES => ResourceManager.GetString("COM_SID_ALL_AGES", Culture);

        public static string COM_SID_FREE_M_FREE => ResourceManager.GetString("COM_SID_FREE_M_FREE", Culture);

        public static string COM_SID_LOCKED => ResourceManager.GetString("COM_SID_LOCKED", Culture);

        public static string COM_SID_MIX_CHANNEL => ResourceManager.GetString("COM_SID_MIX_CHANNEL", Culture);

        public static string COM_TV_SID_CHECKBOX => ResourceManager.GetString("COM_TV_SID_CHECKBOX", Culture);

        public static string COM_TV_SID_CHECKED => ResourceManager.GetString("COM_TV_SID_CHECKED", Culture);

        public static string COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS => ResourceManager.GetString("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS", Culture);

        public static string COM_TV_SID_RENT => ResourceManager.GetString("COM_TV_SID_RENT", Culture);

        public static string COM_TV_SID_UNCHECKED => ResourceManager.GetString("COM_TV_SID_UNCHECKED", Culture);

        /// <summary>
        /// No property checks for null, so callers that concatenate or format the result must
        /// handle a missing key themselves.
        /// </summary>
        public static string TV_SID_HOME_CDJUL_IMDB_RATING => ResourceManager.GetString("TV_SID_HOME_CDJUL_IMDB_RATING", Culture);

        public static string TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION => ResourceManager.GetString("TV_SID_HOME_CDSEP_AVAILABLE_WITH_A_SUBSCRIPTION", Culture);

        public static string TV_SID_INSTALLED => ResourceManager.GetString("TV_SID_INSTALLED", Culture);

        public static string TV_SID_PURCHASE => ResourceManager.GetString("TV_SID_PURCHASE", Culture);

        public static string TV_SID_SEARCH_CBJUL_1_PIECE => ResourceManager.GetString("TV_SID_SEARCH_CBJUL_1_PIECE", Culture);

        public static string TV_SID_SEARCH_CBJUL_HDR10_PLUS => ResourceManager.GetString("TV_SID_SEARCH_CBJUL_HDR10_PLUS", Culture);

        public static string TV_SID_SEARCH_CDAUG_RECENT_SEARCHES => ResourceManager.GetString("TV_SID_SEARCH_CDAUG_RECENT_SEARCHES", Culture);

        public static string TV_SID_SEARCH_CESEP_SEARCH_AGAIN => ResourceManager.GetString("TV_SID_SEARCH_CESEP_SEARCH_AGAIN", Culture);

        /// <summary>
        /// Nothing is cached per property, so changing Culture between two reads of the same
        /// property can give two different texts.
        /// </summary>
        public static string TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES => ResourceManager.GetString("TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES", Culture);

        /// <summary>
        /// Culture is read at the moment of the call and there is no change notification, so views
        /// refresh their texts only when they read these properties again.
        /// </summary>
        public static string TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN => ResourceManager.GetString("TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN", Culture);
    }
}
