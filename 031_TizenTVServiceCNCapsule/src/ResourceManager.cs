/*
 * Defines the program's root image folder on the device and the panels' fixed images, all as
 * compile-time constants built from that root.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Image paths of the panels, under the program's resource folder on the device.
    /// </summary>
    public static class ResourceManager
    {
        /// <summary>
        /// It ends with a slash because every path here, in DomainIcons and in QAIcons is formed by
        /// appending a relative file name directly.
        /// </summary>
        public const string RESOURCE_PATH = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/images/";

        /// <summary>
        /// Because they are const, these concatenations are folded at compile time and copied into
        /// any assembly that uses them, so changing RESOURCE_PATH needs those assemblies rebuilt.
        /// </summary>
        public const string BIXBY_ANSWER_LOGO = RESOURCE_PATH + "LLM/answer_logo.png";
        public const string BIXBY_ANSWER_TEXT_BG = RESOURCE_PATH + "LLM/answer_text_bg.png";
        public const string BIXBY_LLM_TIPS = RESOURCE_PATH + "LLM/llm_tips.png";
        public const string BIXBY_QUESTION_LOGO = RESOURCE_PATH + "LLM/question_logo.png";
        public const string BIXBY_QUESTION_LOGO_MASK = RESOURCE_PATH + "LLM/question_logo_mask.png";
        public const string BIXBY_QUESTION_TEXT_BG = RESOURCE_PATH + "LLM/question_text_bg.png";
        public const string CHECK_ICON = RESOURCE_PATH + "check.png";
        public const string ICON_ARROW_FULLQUE = RESOURCE_PATH + "arrow_fullque.png";
        public const string PANNEL_BG = RESOURCE_PATH + "pannel_bg.png";
        public const string RESPONSE_BG = RESOURCE_PATH + "response_bg.png";
        public const string SHADOW_DOWN = RESOURCE_PATH + "shadow_down.png";
        public const string SHADOW_UP = RESOURCE_PATH + "shadow_up.png";
        public const string UTTERANCE_BG_N = RESOURCE_PATH + "utterance_bg_n.png";
        public const string WEATHER_LIFE_INDEX_BG = RESOURCE_PATH + "weather/life_index_bg.png";
    }
}
