using Tizen.TV.Service.ViewPlugin.Base;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.View;
using Tizen.TV.Service.CoBA.BusinessData.DataManager;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI.Type;
using Tizen.NUI;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    public class DataDef
    {
        public static int DEFAULT_SYNC_RANGE => -1;
        public static int RETRY_SLEEP_TIME => 500;
        public static string FTE_KEY => "db/first_screen/fte_status";
        /// <summary>
        /// Each nullable field caches its flag on first read, so every flag is computed at most
        /// once per process.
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

        /// <summary>
        /// LOW_PERF_MODEL comes from the light-home property, not from the chipset.
        /// </summary>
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
                    // MID_PERF_MODEL is true for the KANTSU2E or OSCARS chipset, or for Tizen
                    // Lite. It reads the other two cached flags, so those are filled in as a side
                    // effect.
                    mid_perf_model = SU2E_CHIPSET || OSCARS_CHIPSET || FSSystemProperty.IsTizenLite;
                }
                return mid_perf_model.Value;
            }
        }

        /// <summary>
        /// Not cached: the property is read again on every access.
        /// </summary>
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

        /// <summary>
        /// Expression-bodied, so this is always false.
        /// </summary>
        public static bool CATEGORY_TAB_MODE => false;
    }

    public class UIData
    {
        public object extension { get; set; } = null;
    }

    public class CategoryRootExtension
    {
        public string app_id { get; set; } = "";
        public string bp_id { get; set; } = "";
        public string root_id { get; set; } = "";
        /// <summary>
        /// Both sync ranges default to DataDef.DEFAULT_SYNC_RANGE, which is -1.
        /// </summary>
        public int sync_range { get; set; } = DataDef.DEFAULT_SYNC_RANGE;
        public int portrait_sync_range { get; set; } = DataDef.DEFAULT_SYNC_RANGE;
        public bool preloading { get; set; } = false;
        public bool composition_item { get; set; } = false;
    }
}
