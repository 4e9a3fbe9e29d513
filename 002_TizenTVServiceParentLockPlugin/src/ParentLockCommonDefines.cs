namespace Tizen.TV.Service.ParentLockPlugin
{
    /// <summary>
    /// Vconf keys of the broadcast rating locks that the plug-in reads and watches.
    /// </summary>
    public static class ParentLockCommonDefines
    {
        /// <summary>
        /// US TV ratings (V-Chip): each holds the blocked content flags of its rating, 0 when the
        /// rating is not blocked.
        /// </summary>
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_TV_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";

        /// <summary>
        /// MPAA: the lowest blocked movie rating as its position in G, PG, PG-13, R, NC-17, X
        /// (1 blocks G and above), 0 when none is blocked. NR is blocked on its own.
        /// </summary>
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_MOVIE_NR = "db/menu/broadcasting/program_rating_lock/movie_rating_nr";

        /// <summary>
        /// Canadian English (C, C8, G, PG, 14+, 18+) and Canadian French (G, 8 ans+, 13 ans+,
        /// 16 ans+, 18 ans+): the lowest blocked rating as its position, 0 when none is blocked.
        /// </summary>
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CERaing = "db/menu/broadcasting/program_rating_lock/canadian_english_rating";
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_CFRaing = "db/menu/broadcasting/program_rating_lock/canadian_french_rating";

        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";
        /// <summary>
        /// The DVB age lock, stored 3 below the age it stands for; 255 means not set.
        /// </summary>
        public const string VCONF_DB_BROADCASTING_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";
        public const string VCONF_DB_BROADCASTING_CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";

        public const string VCONF_DB_COMSS_COUNTRYCODE = "db/comss/countrycode";
        public const string SYSTEM_INFO_MODEL_YEAR = "model_year";
    }
}
