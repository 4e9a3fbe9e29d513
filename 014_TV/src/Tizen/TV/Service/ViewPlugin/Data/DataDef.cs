/*
 * Holds constants and device feature flags for the view plugin's data layer, plus two plain data
 * classes for a tile's UI JSON extension. Each device flag reads a platform property once on first
 * access and caches it in a nullable field. ANDROID_TV_FLAG is the exception and queries the
 * system property on every read.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.NUI;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    public class DataDef
    {
        /// <summary>
        /// DEFAULT_SYNC_RANGE is also the starting value of both sync range properties of
        /// CategoryRootExtension.
        /// </summary>
        public static int DEFAULT_SYNC_RANGE => -1;
        public static int RETRY_SLEEP_TIME => 500;
        public static string FTE_KEY => "db/first_screen/fte_status";
        /// <summary>
        /// A null value means the flag has not been read yet. After the first read of the matching
        /// property, the value stays fixed for the process.
        /// </summary>
        private static bool? hotel_tv_flag;
        private static bool? oscars_chipset;
        private static bool? su2e_chipset;
        private static bool? low_perf_model;
        private static bool? mid_perf_model;
        public static bool HOTEL_TV_FLAG {
            get{
                if(!hotel_tv_flag.HasValue) {
                    hotel_tv_flag = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
                }
                return hotel_tv_flag.Value;
            }
        }

        public static bool OSCARS_CHIPSET {
            get{
                if(!oscars_chipset.HasValue) {
                    // This is an exact, case-sensitive comparison against the chipset name that
                    // FSSystemProperty reports.
                    oscars_chipset = FSSystemProperty.Chipset == "OSCARS";
                }
                return oscars_chipset.Value;
            }
        }

        public static bool SU2E_CHIPSET {
            get{
                if(!su2e_chipset.HasValue) {
                    su2e_chipset = FSSystemProperty.Chipset == "KANTSU2E";
                }
                return su2e_chipset.Value;
            }
        }

        public static bool LOW_PERF_MODEL {
            get {
                if(!low_perf_model.HasValue) {
                    low_perf_model = FSSystemProperty.IsLightHome;
                }
                return low_perf_model.Value;
            }
        }
        public static bool MID_PERF_MODEL {
            get {
                if(!mid_perf_model.HasValue) {
                    // Example: an OSCARS or KANTSU2E chipset, or a Tizen Lite build, makes this
                    // true. Computing it also fills the two chipset caches through their getters.
                    mid_perf_model = SU2E_CHIPSET || OSCARS_CHIPSET || FSSystemProperty.IsTizenLite;
                }
                return mid_perf_model.Value;
            }
        }

        public static bool ANDROID_TV_FLAG {
            get {
                return FSSystemProperty.IsAndroidTV;
            }
        }

        public static string SYSTEM_TILE_ID => "d/menu.category";
        public static string PARTIAL_UI_LAUNCHER_ID => "d/partialuilauncher";
        public static string MEDIA_TILE_ID => "d/media.category";
        public static string ROOT_ID => "s/firstscreen";

        public static string SIDEBAR_PROCESS => "com.quavilor.tv.home.sidebar";
        public static string MEDIA_PROCESS => "com.quavilor.tv.home.media";
        public static string GAME_PROCESS => "com.quavilor.tv.home.game";

        /// <summary>
        /// The business process of a tile: "bp_id" of its extension object, or "extension.bp_id"
        /// of its UI JSON.
        /// </summary>
        public static string EXT_BP_ID => "bp_id";
        public static string BP_ID => "extension.bp_id";

        /// <summary>
        /// A DB load or change is retried while the retry count is at most this.
        /// </summary>
        public static int RETRYCOUNT => 3;

        /// <summary>
        /// A DB file starts with the 16-byte SQLite header "SQLite format 3\0"; the checked bytes.
        /// </summary>
        public static int HEADER_SIZE => 16;
        public static byte SQLITE_HEADER_0 => (byte)'S';
        public static byte SQLITE_HEADER_1 => (byte)'Q';
        public static byte SQLITE_HEADER_2 => (byte)'L';
        public static byte SQLITE_HEADER_3 => (byte)'i';
        public static byte SQLITE_HEADER_4 => (byte)'t';
        public static byte SQLITE_HEADER_5 => (byte)'e';
        public static byte SQLITE_HEADER_7 => (byte)'f';
        public static byte SQLITE_HEADER_8 => (byte)'o';
        public static byte SQLITE_HEADER_9 => (byte)'r';
        public static byte SQLITE_HEADER_10 => (byte)'m';
        public static byte SQLITE_HEADER_11 => (byte)'a';
        public static byte SQLITE_HEADER_12 => (byte)'t';

        /// <summary>
        /// This is a fixed false returned by an expression-bodied member, not a configuration
        /// lookup.
        /// </summary>
        public static bool CATEGORY_TAB_MODE => false;
    }

    /// <summary>
    /// The extension is kept as an untyped object, so its runtime type depends on how the JSON was
    /// deserialized.
    /// </summary>
    public class UIData
    {
        public object extension { get; set; } = null;
    }

    /// <summary>
    /// The property names are the lower snake case keys of a root tile's extension, and bp_id is
    /// the key named by DataDef.EXT_BP_ID.
    /// </summary>
    public class CategoryRootExtension
    {
        public string app_id { get; set; } = "";
        public string bp_id { get; set; } = "";
        public string root_id { get; set; } = "";
        /// <summary>
        /// Both sync ranges start at -1, taken from DataDef.DEFAULT_SYNC_RANGE, until they are set.
        /// </summary>
        public int sync_range { get; set; } = DataDef.DEFAULT_SYNC_RANGE;
        public int portrait_sync_range { get; set; } = DataDef.DEFAULT_SYNC_RANGE;
        public bool preloading { get; set; } = false;
        public bool composition_item { get; set; } = false;
    }
}
