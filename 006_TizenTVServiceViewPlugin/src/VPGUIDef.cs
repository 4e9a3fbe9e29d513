/*
 * Gathers the plugin's shared GUI constants: device capability flags, size and corner values,
 * easing curves and resource image paths. Most flags are cached lazily. A nullable static field
 * stays null until the first read, which queries system properties, the display or the custom
 * feature configuration, and later reads return the cached value. IS_ROLLABLE also has a setter,
 * fed by a vconf change callback that is registered on its first read on projectors, so its cached
 * value follows the screen connection. The resource path getters are not cached and rebuild their
 * path on every read.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;





namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// GUI Define
    /// </summary>
    public class VPGUIDef
    {
        ///<since_tizen> 6 </since_tizen>
        public static readonly string VCONF_POWER_ANIMATION = "memory/welcome_mode/power_animation";

        /// <summary> Calibration data about upward rendering time </summary>
        ///<since_tizen> 6 </since_tizen>
        public static readonly string VDFMS_UPWARD_RENDERING_TIME = "com.quavilor/featureconf/welcome_mode.upward_rendering_time";

        ///<since_tizen> 7 </since_tizen>
        public static int DEFAULT_ONNOW_TILE_WIDTH { get => 40; }

        ///<since_tizen> 7 </since_tizen>
        public static int DEFAULT_ONNOW_TILE_WIDTH_HD_MODEL { get => 50; }

        ///<since_tizen> 6 </since_tizen>
        public static bool HOME_SIMPLIFY { get; set; } = true;

        /// <summary>
        /// Null means the value has not been read yet. Once the field is set, the getter never
        /// queries the chipset property again.
        /// </summary>
        private static bool? oscars_chipset = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool OSCARS_CHIPSET
        {
            get
            {
                if (!oscars_chipset.HasValue)
                {
                    oscars_chipset = (FSSystemProperty.Chipset == "OSCARS");
                }
                return oscars_chipset.Value;
            }
        }


        /// <summary> HD screen is thought as 1 pixel at ppu </summary>
        ///<since_tizen> 4 </since_tizen>
        private static int? ppu = null;
        ///<since_tizen> 4 </since_tizen>
        public static int PPU
        {
            get
            {
                if (!ppu.HasValue)
                {
                    // Pixels per unit, measured once as the pixel size of one unit.
                    // VPFlexibleViewBase uses it to snap scaled image widths to multiples of this
                    // many pixels.
                    ppu = DisplayMetrics.Instance.UnitToPixel(1);
                }
                return ppu.Value;
            }
        }

        private static bool? su2e_chipset = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool SU2E_CHIPSET
        {
            get
            {
                if (!su2e_chipset.HasValue)
                {
                    su2e_chipset = (FSSystemProperty.Chipset == "KANTSU2E");
                }
                return su2e_chipset.Value;
            }
        }

        private static bool? low_perf_model = null;
        ///<since_tizen> 6 </since_tizen>
        public static bool LOW_PERF_MODEL
        {
            get
            {
                if (!low_perf_model.HasValue)
                {
                    low_perf_model = FSSystemProperty.IsLightHome;
                }
                return low_perf_model.Value;
            }
        }

        private static bool? mid_perf_model = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool MID_PERF_MODEL
        {
            get
            {
                if (!mid_perf_model.HasValue)
                {
                    // This flag depends on the two chipset flags, so reading it can also fill
                    // their caches. Because || short-circuits, the later operands are read only
                    // when the earlier ones are false.
                    mid_perf_model = ( SU2E_CHIPSET || OSCARS_CHIPSET) || FSSystemProperty.IsTizenLite;
                }
                return mid_perf_model.Value;
            }
        }

        private static bool? round_corner_support = null;
        ///<since_tizen> 6 </since_tizen>
        public static bool ROUND_CORNER_SUPPORT
        {
            get
            {
                if (!round_corner_support.HasValue)
                {
                    // If this read throws, the field stays null, the exception reaches the caller,
                    // and the next read tries again. Of the feature flags, only HIGH_VISIBILITY_UI
                    // catches the failure.
                    round_corner_support = system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                    FSLogger.Info("uifw.round_corner_support : [" + (round_corner_support.Value ? "T" : "F") + "]");
                }
                return round_corner_support.Value;
            }
        }

        private static bool? gvsync_support = null;
        ///<since_tizen> 6 </since_tizen>
        public static bool GVSYNC_SUPPORT
        {
            get
            {
                if (!gvsync_support.HasValue)
                {
                    gvsync_support = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.gvsync_support");
                    FSLogger.Info("eden.gvsync_support : [" + (gvsync_support.Value ? "T" : "F") + "]");
                }
                return gvsync_support.Value;
            }
        }

        ///<since_tizen> 7 </since_tizen>
        public static readonly int UNIT_CORNER_RADIUS_SIZE = 4;
        ///<since_tizen> 8 </since_tizen>
        public static readonly UnitCornerRadiusSizeTypes UNIT_CORNER_RADIUS_SIZE_TYPE = UnitCornerRadiusSizeTypes.BadgeDP12;
        private static bool? hdModel = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool HD_MODEL
        {
            get
            {
                if (!hdModel.HasValue)
                {
                    // The result is true when the window width or height, converted from units to
                    // pixels, is exactly 720. For example, a 1280 by 720 window qualifies through
                    // its height.
                    hdModel = DisplayMetrics.Instance.UnitToPixel(TVWindow.GetWindowUnitSize(Window.Instance).Width) == 720 ||
                              DisplayMetrics.Instance.UnitToPixel(TVWindow.GetWindowUnitSize(Window.Instance).Height) == 720;
                }
                return hdModel.Value;
            }
        }

        private static bool? is_rollable = null;
        ///<since_tizen> 7 </since_tizen>
        public static readonly string VCONF_ROLLABLE_SCREEN_CONNECTION = "db/menu/projector_settings/rollable_screen_connection";
        ///<since_tizen> 7 </since_tizen>
        public static bool IS_ROLLABLE
        {
            get
            {
                if (!is_rollable.HasValue)
                {
                    // Only projectors consult the vconf key. Any other device caches false and
                    // never registers the change callback.
                    if (FSSystemProperty.IsProjector)
                    {
                        // The callback is registered before the current value is read, and only
                        // while the cache is empty. After this block is_rollable holds a value, so
                        // the block is not entered again.
                        Vconf.NotifyKeyChanged(VCONF_ROLLABLE_SCREEN_CONNECTION, OnVconfRollableScreenConnection, IntPtr.Zero);
                        int rollable_screen_connection;
                        Vconf.GetInt(VCONF_ROLLABLE_SCREEN_CONNECTION, out rollable_screen_connection);
                        FSLogger.Info("first rollable screen connection : " + rollable_screen_connection);
                        // Only the value 1 counts as connected, and any other value caches false.
                        if (rollable_screen_connection == 1) //ROLLABLE_SCREEN_CONNECTED
                        {
                            is_rollable = true;
                        }
                        else //ROLLABLE_SCREEN_DISCONNECTED
                        {
                            is_rollable = false;
                        }
                    }
                    else
                    {
                        is_rollable = false;
                    }
                }

                return is_rollable.Value;
            }
            // OnVconfRollableScreenConnection writes through this setter. A value set here before
            // the first read also makes that read skip the projector check and the callback
            // registration.
            set
            {
                is_rollable = value;
            }
        }

        private static bool? is_edge_blending_support = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool IS_EDGE_BLENDING_SPPORT
        {
            get
            {
                if (!is_edge_blending_support.HasValue)
                {
                    is_edge_blending_support = system_info.GetCustomBoolean("com.quavilor/featureconf/edge_blending.picture_support");
                    FSLogger.Info("edge_blending.picture_support : [" + (is_edge_blending_support.Value ? "T" : "F") + "]");
                }
                return is_edge_blending_support.Value;
            }
        }

        ///<since_tizen> 7 </since_tizen>
        private static void OnVconfRollableScreenConnection(IntPtr node, IntPtr userData)
        {
            // Runs on each change of the rollable key. The native key node is copied into a
            // managed VconfKeyNode to read its integer value, and 1 maps to true, as in the first
            // read.
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            FSLogger.Info("rollable screen connection status : " + keyNode.intValue);
            if (keyNode.intValue == 1)
            {
                IS_ROLLABLE = true;
            }
            else
            {
                IS_ROLLABLE = false;
            }
        }


        private static bool? high_visibility_ui = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool HIGH_VISIBILITY_UI
        {
            get
            {
                // Unlike the other feature flags, a failed read here is caught and false is
                // cached, so later reads do not try again.
                try
                {
                    if (!high_visibility_ui.HasValue)
                    {
                        high_visibility_ui = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.enable_high_visibility_ui");
                        FSLogger.Error("high_visibility_ui[" + (high_visibility_ui.Value ? "true" : "false") + "]");
                    }
                }
                catch
                {
                    high_visibility_ui = false;
                    FSLogger.Error("Error to read com.quavilor/featureconf/eden.enable_high_visibility_ui. high_visibility_ui[false]");
                }
                return high_visibility_ui.Value;
            }
        }

        private static bool? android_TV = null;
        ///<since_tizen> 7 </since_tizen>
        public static bool ANDROID_TV_FLAG
        {
            get
            {
                if (!android_TV.HasValue)
                {
                    android_TV = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                }
                return android_TV.Value;
            }
        }

        ///  <summary>
        ///  AlphaFunction
        ///  </summary>
        ///  <since_tizen> 6 </since_tizen>
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC = new AlphaFunction(new Vector2(0.348f, 1.796f), new Vector2(0.013f, 1.0f));
        /// <summary>
        /// Each of these curves is a cubic Bezier easing defined by two control points. Control
        /// points with y above 1, as in the elastic and in-out curves, make the animation overshoot
        /// its end value before settling.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.0f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_ELASTIC_PRINCIPLE = new AlphaFunction(new Vector2(0.21f, 2.0f), new Vector2(0.54f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FOCUS_OUT = new AlphaFunction(new Vector2(0.26f, 0.6f), new Vector2(0.0f, 1.15f));
        public static readonly AlphaFunction ALPHAFUNCTION_IN_OUT = new AlphaFunction(new Vector2(0.21f, 1.61f), new Vector2(0.55f, 1.17f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.5f, 0.0f), new Vector2(0.7f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_OUT = new AlphaFunction(new Vector2(0.19f, 1.0f), new Vector2(0.22f, 1));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_OUT = new AlphaFunction(new Vector2(0.15f, 1.0f), new Vector2(0.35f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_APPEAR_02 = new AlphaFunction(new Vector2(0.32f, 1.35f), new Vector2(0.3f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_ELASTIC = new AlphaFunction(new Vector2(0.21f, 1.5f), new Vector2(0.54f, 1.0f));

        ///  <summary>
        ///  svg image
        ///  </summary>
        ///  <since_tizen> 7 </since_tizen>
        public static string CONTENT_TILE_LOCK { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_app_locked.svg"); }
        /// <summary>
        /// Builds the badge file name from the number; for example, 3 gives
        /// noti_i_icon_badge_3.svg. Any int is accepted and formatted with ToString.
        /// </summary>
        public static string BADGE_NUM(int num) => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "noti_i_icon_badge_" + num.ToString() + ".svg");

        /// @brief resource for notification focus
        ///<since_tizen> 8 </since_tizen>
        public static string ROUND_STROKE { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "i_img_uiplate_round_stroke_hc.webp"); }

        /// @brief resource for masking
        ///<since_tizen> 8 </since_tizen>
        public static string APP_MASKING_FOCUSED { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "multiview_appicon_masking_eden_preview_f.png"); }
        public static string APP_MASKING_UNFOCUSED { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "multiview_appicon_masking_eden_preview_n.png"); }

        /// <summary>
        /// Picks the plain .webp file for high resolution and the _2k.webp file otherwise. The
        /// resolution is read again on every access.
        /// </summary>
        public static string TOPBANNER_LEFT_GRADIENT { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs","home_i_bg_banner_gradient_left" + (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.high ? ".webp" : "_2k.webp")); }
        public static string TOPBANNER_BOTTOM_GRADIENT { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_bg_banner_gradient_bottom" + (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.high ? ".webp" : "_2k.webp")); }
        public static string TOPBANNER_RIGHT_GRADIENT { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_bg_banner_gradient_right.9.webp"); }
        /// <summary>
        /// Default thumbnails whose file names carry the 1:1, 16:9 and 2:3 aspect ratios.
        /// </summary>
        public static string DEFAUTL_IMAGE_1_1 { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_content_thumbnail_default_1-1.webp"); }
        public static string DEFAUTL_IMAGE_16_9 { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_content_thumbnail_default_16-9.webp"); }
        public static string DEFAUTL_IMAGE_2_3 { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_content_thumbnail_default_2-3.webp"); }
    }
}
