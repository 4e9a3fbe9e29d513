/*
 * Collects the fixed Chinese texts shown by the panels, and the key names used to read the
 * capsule's JSON data, as compile-time constants. These texts are not looked up through
 * Resources.resx, so they do not follow any culture setting.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Fixed texts of the panels (provider and domain names, no-result replies) and the JSON keys
    /// of the capsule data.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Provider names; as const strings they are copied verbatim into any code that references
        /// them.
        /// </summary>
        public const string CP_NAME_CHINA_WEATHER = "中国天气";
        public const string CP_NAME_IFLYTEK = "科大讯飞";
        public const string CP_NAME_TENCENT_AILAB = "腾讯AI Lab";
        public const string CP_NAME_TENCENT_DINGDANG = "腾讯叮当";

        /// <summary>
        /// One display name per answer domain. The suffixes mirror the ICON_DOMAIN_ fields in
        /// DomainIcons, except UTILITY, which has three names here for one icon there.
        /// </summary>
        public const string DOMAIN_NAME_ACCESSIBILITY = "辅助功能";
        public const string DOMAIN_NAME_AMBIENTMODE = "氛围模式";
        public const string DOMAIN_NAME_ARTMODE = "艺术模式";
        public const string DOMAIN_NAME_BIXBY = "语音助手";
        public const string DOMAIN_NAME_CALENDAR = "日历";
        public const string DOMAIN_NAME_CHAT = "聊天";
        public const string DOMAIN_NAME_CLOCK = "时钟";
        public const string DOMAIN_NAME_CONSTELLATION = "星座";
        public const string DOMAIN_NAME_DEEPLINKING = "应用";
        public const string DOMAIN_NAME_ENCYCLOPEDIA = "百科";
        public const string DOMAIN_NAME_FITNESS = "健身";
        public const string DOMAIN_NAME_FM = "电台";
        public const string DOMAIN_NAME_FOOD = "美食";
        public const string DOMAIN_NAME_GALLARY = "相册";
        public const string DOMAIN_NAME_IOT = "智能家居";
        public const string DOMAIN_NAME_JDIOT = "京东智能家居";
        public const string DOMAIN_NAME_LIFESERVICE = "生活服务";
        public const string DOMAIN_NAME_MEDIACONTROL = "媒体控制";
        public const string DOMAIN_NAME_MULTIVIEW = "多视图";
        public const string DOMAIN_NAME_MUSIC = "音乐";
        public const string DOMAIN_NAME_QNA = "问答";
        public const string DOMAIN_NAME_QUAVILORACCOUNT = "账户";
        public const string DOMAIN_NAME_SEARCH = "搜索";
        public const string DOMAIN_NAME_SETTING = "设置";
        public const string DOMAIN_NAME_TRANSLATE = "翻译";
        public const string DOMAIN_NAME_TVCHANNEL = "电视频道";
        public const string DOMAIN_NAME_TVCONTROL = "电视控制";
        public const string DOMAIN_NAME_UTILITY_CALCULATOR = "计算器";
        public const string DOMAIN_NAME_UTILITY_EXCHANGE = "汇率";
        public const string DOMAIN_NAME_UTILITY_UNITCONVERT = "单位换算";
        public const string DOMAIN_NAME_WEATHER = "天气";

        /// <summary>
        /// Eight separate replies for a request that produced no result; choosing among them is
        /// left to the callers.
        /// </summary>
        public const string NO_RESULT_RESPONSE_1 = "抱歉，我没有听懂，请换个说法试试。";
        public const string NO_RESULT_RESPONSE_2 = "这个问题我还不会，换个问题试试吧。";
        public const string NO_RESULT_RESPONSE_3 = "抱歉，暂时没有找到相关结果。";
        public const string NO_RESULT_RESPONSE_4 = "我还在学习中，请换个说法试试。";
        public const string NO_RESULT_RESPONSE_5 = "不好意思，我没有找到答案。";
        public const string NO_RESULT_RESPONSE_6 = "这个我暂时回答不了，请问点别的吧。";
        public const string NO_RESULT_RESPONSE_7 = "抱歉，我没能理解您的意思。";
        public const string NO_RESULT_RESPONSE_8 = "没有找到结果，请再说一遍。";

        /// <summary>
        /// A fixed lead-in text, which is also not localized through the resx.
        /// </summary>
        public const string RESPONSE_QA_SUCCESS = "为您找到以下答案";

        /// <summary>
        /// JSON keys are case-sensitive, so values such as briefDescr and extradata must match the
        /// capsule data exactly; a key with the wrong case makes the lookup miss.
        /// </summary>
        public const string STR_KEY_ANSWER = "answer";
        public const string STR_KEY_ASR = "asr";
        public const string STR_KEY_BRIEFDESCR = "briefDescr";
        public const string STR_KEY_CATEGORY = "category";
        public const string STR_KEY_EXTRADATA = "extradata";
        public const string STR_KEY_INDEX = "index";
        public const string STR_KEY_ITEMS = "items";
        public const string STR_KEY_RESPONSE = "response";
        public const string STR_KEY_SELECTED = "selected";
        public const string STR_KEY_STATUS = "status";
        public const string STR_KEY_SUBTITLE = "subtitle";
        public const string STR_KEY_TEXT = "text";
        /// <summary>
        /// text1 is a distinct key from text; the two are not interchangeable.
        /// </summary>
        public const string STR_KEY_TEXT1 = "text1";
        public const string STR_KEY_TITLE = "title";
    }
}
