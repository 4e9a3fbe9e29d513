/*
 * Provides the panels' localizable texts as static properties. Each one looks up its own id in one
 * ResourceManager, created on first use from this assembly's embedded Resources.resx and queried
 * in the culture held by Culture.
 */
using System.Globalization;
using System.Resources;

namespace TextResources.TextResources
{
    /// <summary>
    /// The panels' texts, looked up by id in Resources.resx for Culture.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Null until the first read of ResourceManager; every property goes through that getter.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // Here the class is not nested, so the base name is simply its namespace plus
                    // Resources. It must match the embedded manifest name, or lookups throw
                    // MissingManifestResourceException.
                    resourceManager = new ResourceManager("TextResources.TextResources.Resources", typeof(Resources).Assembly);
                }
                return resourceManager;
            }
        }

        /// <summary>
        /// Null makes GetString use the thread's CurrentUICulture. Because each property reads
        /// Culture on every call, a change takes effect on the next read.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string COM_TV_UNABLE_CONNECT_SERVER_TRY_MSG_KR_LFD => ResourceManager.GetString("COM_TV_UNABLE_CONNECT_SERVER_TRY_MSG_KR_LFD", Culture);

        public static string TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_REGENERATION_IS_NOT_CURRENTLY_AVAILABLE => ResourceManager.GetString("TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_REGENERATION_IS_NOT_CURRENTLY_AVAILABLE", Culture);

        public static string TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_SHARING_IS_NOT_CURRENTLY_AVAILABLE => ResourceManager.GetString("TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_SHARING_IS_NOT_CURRENTLY_AVAILABLE", Culture);

        /// <summary>
        /// However long, the id is a plain key that must appear in the resx exactly as written; a
        /// mismatch returns null instead of text.
        /// </summary>
        public static string TV_SID_AOT_BIXBY_CEAUG_SCAN_WITH_A_MOBILE_BROWSER_OR_WECHAT_TO_SAVE_CONTENT_IS_GENERATED_BY_A_LANGUAGE_MODEL_AND_MAY_NO => ResourceManager.GetString("TV_SID_AOT_BIXBY_CEAUG_SCAN_WITH_A_MOBILE_BROWSER_OR_WECHAT_TO_SAVE_CONTENT_IS_GENERATED_BY_A_LANGUAGE_MODEL_AND_MAY_NO", Culture);

        public static string TV_SID_AOT_LLM_CEAUG_SHARE => ResourceManager.GetString("TV_SID_AOT_LLM_CEAUG_SHARE", Culture);

        public static string TV_SID_CHI_BIXBY_CEMAY_THE_BROADCAST_IS_OVER => ResourceManager.GetString("TV_SID_CHI_BIXBY_CEMAY_THE_BROADCAST_IS_OVER", Culture);

        /// <summary>
        /// Ids from different screens live side by side; the prefix is only part of the key.
        /// </summary>
        public static string TV_SID_CHI_HOME_CDSEP_NUM_NOT_SELECTION_RANGE => ResourceManager.GetString("TV_SID_CHI_HOME_CDSEP_NUM_NOT_SELECTION_RANGE", Culture);

        public static string TV_SID_CHI_LLM_CEJAN_CONTENT_GENERATED_BY_LLM => ResourceManager.GetString("TV_SID_CHI_LLM_CEJAN_CONTENT_GENERATED_BY_LLM", Culture);

        public static string TV_SID_CHI_LLM_CEJAN_SAY_SCROLL_UP_SCROLL_DOWN_TO_SCROLL_THE_CURRENT_SCREEN => ResourceManager.GetString("TV_SID_CHI_LLM_CEJAN_SAY_SCROLL_UP_SCROLL_DOWN_TO_SCROLL_THE_CURRENT_SCREEN", Culture);

        public static string TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE => ResourceManager.GetString("TV_SID_CHI_VOICE_CDFEB_FUNTION_NOT_SUPPORTED_CONTINUOUS_DIALOGUE", Culture);

        public static string TV_SID_GBAR_CBJAN_FEATURE_NOT_AVAIL => ResourceManager.GetString("TV_SID_GBAR_CBJAN_FEATURE_NOT_AVAIL", Culture);

        public static string TV_SID_HOME_LLM_CEJUL_CONTENT_REGENERATION_LIMIT_EXCEEDED => ResourceManager.GetString("TV_SID_HOME_LLM_CEJUL_CONTENT_REGENERATION_LIMIT_EXCEEDED", Culture);

        public static string TV_SID_HOME_LLM_CEJUL_REGENERATION => ResourceManager.GetString("TV_SID_HOME_LLM_CEJUL_REGENERATION", Culture);

        /// <summary>
        /// Any formatting of the returned text happens in the caller, not here.
        /// </summary>
        public static string TV_SID_LLM_CEMAR_END_BROADCAST => ResourceManager.GetString("TV_SID_LLM_CEMAR_END_BROADCAST", Culture);
    }
}
