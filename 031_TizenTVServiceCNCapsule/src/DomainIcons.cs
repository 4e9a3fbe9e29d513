/*
 * Builds the file path of each answer domain's icon by appending a file under domain/ to the
 * CNCapsule ResourceManager's RESOURCE_PATH. The fields are static readonly, so the concatenation
 * runs once, when the class is first touched, and each value is fixed afterwards.
 */
namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Icon of each answer domain, shown in the response bar.
    /// </summary>
    public static class DomainIcons
    {
        /// <summary>
        /// ResourceManager here is the CNCapsule class in this namespace, not System.Resources. For
        /// example, this field is RESOURCE_PATH followed by domain/accessibility.png, which relies
        /// on RESOURCE_PATH ending with a slash.
        /// </summary>
        public static readonly string ICON_DOMAIN_ACCESSIBILITY = ResourceManager.RESOURCE_PATH + "domain/accessibility.png";
        public static readonly string ICON_DOMAIN_AMBIENTMODE = ResourceManager.RESOURCE_PATH + "domain/ambientmode.png";
        public static readonly string ICON_DOMAIN_ARTMODE = ResourceManager.RESOURCE_PATH + "domain/artmode.png";
        public static readonly string ICON_DOMAIN_BIXBY = ResourceManager.RESOURCE_PATH + "domain/bixby.png";
        public static readonly string ICON_DOMAIN_CALENDAR = ResourceManager.RESOURCE_PATH + "domain/calendar.png";
        public static readonly string ICON_DOMAIN_CHAT = ResourceManager.RESOURCE_PATH + "domain/chat.png";
        public static readonly string ICON_DOMAIN_CLOCK = ResourceManager.RESOURCE_PATH + "domain/clock.png";
        public static readonly string ICON_DOMAIN_CONSTELLATION = ResourceManager.RESOURCE_PATH + "domain/constellation.png";
        public static readonly string ICON_DOMAIN_DEEPLINKING = ResourceManager.RESOURCE_PATH + "domain/deeplinking.png";
        public static readonly string ICON_DOMAIN_ENCYCLOPEDIA = ResourceManager.RESOURCE_PATH + "domain/encyclopedia.png";
        public static readonly string ICON_DOMAIN_FITNESS = ResourceManager.RESOURCE_PATH + "domain/fitness.png";
        public static readonly string ICON_DOMAIN_FM = ResourceManager.RESOURCE_PATH + "domain/fm.png";
        public static readonly string ICON_DOMAIN_FOOD = ResourceManager.RESOURCE_PATH + "domain/food.png";
        /// <summary>
        /// GALLARY appears in both the field name and the file name, matching DOMAIN_NAME_GALLARY
        /// in Strings. The file name has to match the image installed under the domain folder.
        /// </summary>
        public static readonly string ICON_DOMAIN_GALLARY = ResourceManager.RESOURCE_PATH + "domain/gallary.png";
        public static readonly string ICON_DOMAIN_IOT = ResourceManager.RESOURCE_PATH + "domain/iot.png";
        /// <summary>
        /// JDIOT has its own icon, separate from ICON_DOMAIN_IOT, just as Strings has a separate
        /// DOMAIN_NAME_JDIOT.
        /// </summary>
        public static readonly string ICON_DOMAIN_JDIOT = ResourceManager.RESOURCE_PATH + "domain/jdiot.png";
        public static readonly string ICON_DOMAIN_LIFESERVICE = ResourceManager.RESOURCE_PATH + "domain/lifeservice.png";
        public static readonly string ICON_DOMAIN_MEDIACONTROL = ResourceManager.RESOURCE_PATH + "domain/mediacontrol.png";
        public static readonly string ICON_DOMAIN_MULTIVIEW = ResourceManager.RESOURCE_PATH + "domain/multiview.png";
        public static readonly string ICON_DOMAIN_MUSIC = ResourceManager.RESOURCE_PATH + "domain/music.png";
        public static readonly string ICON_DOMAIN_QNA = ResourceManager.RESOURCE_PATH + "domain/qna.png";
        public static readonly string ICON_DOMAIN_QUAVILORACCOUNT = ResourceManager.RESOURCE_PATH + "domain/quaviloraccount.png";
        public static readonly string ICON_DOMAIN_SEARCH = ResourceManager.RESOURCE_PATH + "domain/search.png";
        public static readonly string ICON_DOMAIN_SETTING = ResourceManager.RESOURCE_PATH + "domain/setting.png";
        public static readonly string ICON_DOMAIN_TRANSLATE = ResourceManager.RESOURCE_PATH + "domain/translate.png";
        public static readonly string ICON_DOMAIN_TVCHANNEL = ResourceManager.RESOURCE_PATH + "domain/tvchannel.png";
        public static readonly string ICON_DOMAIN_TVCONTROL = ResourceManager.RESOURCE_PATH + "domain/tvcontrol.png";
        /// <summary>
        /// There is a single utility icon, while Strings has three UTILITY_ names (calculator,
        /// exchange, unit convert); no separate icon exists here for each of them.
        /// </summary>
        public static readonly string ICON_DOMAIN_UTILITY = ResourceManager.RESOURCE_PATH + "domain/utility.png";
        /// <summary>
        /// Nothing in this class checks that the files exist. A path to a missing image is still a
        /// valid string and is only handed to whichever view loads it.
        /// </summary>
        public static readonly string ICON_DOMAIN_WEATHER = ResourceManager.RESOURCE_PATH + "domain/weather.png";
    }
}
