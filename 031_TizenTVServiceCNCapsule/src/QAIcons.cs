/*
 * Holds the image paths of the text answer panel's title icons, each a file under qa/ appended to
 * the CNCapsule RESOURCE_PATH once, when the class is first used.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Title icon of the text answer panel for each kind of question.
    /// </summary>
    public static class QAIcons
    {
        /// <summary>
        /// The qa/ folder is separate from domain/ in DomainIcons, so for example QA_ICON_CLOCK and
        /// ICON_DOMAIN_CLOCK point to different files.
        /// </summary>
        public static readonly string QA_ICON_BAIKE_KNOWLEDGE = ResourceManager.RESOURCE_PATH + "qa/baike_knowledge.png";
        public static readonly string QA_ICON_CALENDAR = ResourceManager.RESOURCE_PATH + "qa/calendar.png";
        public static readonly string QA_ICON_CLOCK = ResourceManager.RESOURCE_PATH + "qa/clock.png";
        public static readonly string QA_ICON_CONSTELLATION = ResourceManager.RESOURCE_PATH + "qa/constellation.png";
        public static readonly string QA_ICON_DIETARY = ResourceManager.RESOURCE_PATH + "qa/dietary.png";
        public static readonly string QA_ICON_FM = ResourceManager.RESOURCE_PATH + "qa/fm.png";
        public static readonly string QA_ICON_KEEP = ResourceManager.RESOURCE_PATH + "qa/keep.png";
        public static readonly string QA_ICON_LIFESERVICE = ResourceManager.RESOURCE_PATH + "qa/lifeservice.png";
        public static readonly string QA_ICON_TRANSLATE = ResourceManager.RESOURCE_PATH + "qa/translate.png";
        public static readonly string QA_ICON_UNITCONV = ResourceManager.RESOURCE_PATH + "qa/unitconv.png";
        /// <summary>
        /// Like the other fields, this is only a path; nothing here decides which question gets
        /// which icon.
        /// </summary>
        public static readonly string QA_ICON_UTILITY = ResourceManager.RESOURCE_PATH + "qa/utility.png";
    }
}
