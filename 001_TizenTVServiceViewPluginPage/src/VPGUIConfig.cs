/*
 * Gathers the page GUI settings in static members: fixed layer and title defaults, window unit
 * sizes and device flags that are read once and cached, settings read fresh from vconf on every
 * access, and a shared scrolling flag. Cached values use nullable fields that are filled on first
 * read. ResetWindowSize clears the window size pair, while the device flags keep their first value
 * for the life of the process. BeingScrolled drives a single timer created on first need and
 * reports only real transitions through ScrollStateChanged. No member takes a lock.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// GUI configuration of the pages: layer defaults, device flags and shared scroll state.
    /// </summary>
    public class VPGUIConfig
    {
        // Layer defaults (LayerDetail and LayerViewStyleData start from these)
        public static readonly string DEFAULT_LAYER_COLORCHIP = "CC_BG4100";
        public static readonly int DEFAULT_LAYER_HEIGHT = 35;
        public static readonly int DEFAULT_CONTENT_HEIGHT = 23;
        public static readonly int DEFAULT_CONTENT_WIDTH = 40;
        public static readonly int DEFAULT_TITLE_HEIGHT = 7;
        public static readonly string DEFAULT_TITLE_COLOR_CHIP = "CC_Basic100";
        public static readonly string DEFAULT_TITLE_UNFOCUSED_COLOR_CHIP = "CC_Basic150";
        public static readonly int DEFAULT_TITLE_FONT_SIZE = Constant.T32;
        public static readonly string DEFAULT_TITLE_WEIGHT = "QuavilorOneUI_600";
        public static readonly string DEFAULT_TITLE_TYPE = "layer";
        public static readonly string DEFAULT_TITLE_SHOW_ATTRIBUTE = "Always";
        public static readonly int DEFAULT_TITLE_GAP = 0;
        public static readonly string DEFAULT_FOCUS_TYPE = "fixed";
        public static readonly string DEFAULT_DESCRIPTION_TYPE = "off";
        public static readonly string DEFAULT_LAYER_TYPE = "list";
        /// <summary>
        /// Focused tiles grow by 10% and selected ones by 6%. A 40-unit content tile therefore
        /// spans 44 units when focused and about 42.4 when selected.
        /// </summary>
        public static readonly float DEFAULT_FOCUSED_SCALE = 1.1f;
        public static readonly float DEFAULT_SELECTED_SCALE = 1.06f;
        public static readonly string DEFAULT_SCROLL_TYPE = "offset";
        public static readonly int DEFAULT_SCROLL_OFFSET = 27;
        public static readonly int DEFAULT_GROUP_GAP = 4;
        public static readonly int DEFAULT_LIST_TOP_PADDING = 1;
        public static readonly int DEFAULT_LIST_LEFT_PADDING = 0;
        public static readonly int DEFAULT_ITEM_GAP = 5;
        public static readonly bool DEFAULT_REMIND_ENABLED = false;
        public static readonly int DEFAULT_SUBTITLE_HEIGHT = 0;
        public static readonly string DEFAULT_SUBTITLE_COLOR_CHIP = "CC_Basic150";
        public static readonly int DEFAULT_SUBTITLE_FONT_SIZE = 20;
        public static readonly string DEFAULT_SUBTITLE_WEIGHT = "QuavilorOneUI_500";
        public static readonly int DEFAULT_LAYERTITLE_HEIGHT = 0;
        public static readonly int DEFAULT_LAYERTITLE_BOTTOMPADDING = 0;
        public static readonly string DEFAULT_LAYERTITLE_COLOR_CHIP = "CC_Basic100";
        public static readonly int DEFAULT_LAYERTITLE_FONT_SIZE = Constant.T44;
        public static readonly string DEFAULT_LAYERTITLE_WEIGHT = "QuavilorOneUI_700";
        public static readonly int DEFAULT_FULLBANNER_BOTTOM_PADDING = 3;
        public static readonly float DEFAULT_GROUP_TITLE_SCALE = 1.0f;
        /// <summary>
        /// Getter-only properties that return fixed numbers. The HD value is 10 units wider than
        /// the normal one.
        /// </summary>
        public static int DEFAULT_ONNOW_TILE_WIDTH { get => 40; }
        public static int DEFAULT_ONNOW_TILE_WIDTH_HD_MODEL { get => 50; }

        /// <summary> Unit width of the folded sidebar that content layers leave free on the left </summary>
        public static readonly int SIDEBAR_FOLDED_WIDTH = 12;
        public static readonly int UNIT_CORNER_RADIUS_SIZE = 4;
        /// <summary> Interval (ms) of the on-show timer of the tiles </summary>
        public static readonly uint ONSHOW_INTERVAL = 500;

        /// <summary>
        /// Null means not yet read. The first get of WINDOW_UNIT_WIDTH or WINDOW_UNIT_HEIGHT
        /// queries the window and keeps the result until ResetWindowSize clears it.
        /// </summary>
        private static int? windowUnitWidth = null;
        private static int? windowUnitHeight = null;
        public static int WINDOW_UNIT_WIDTH
        {
            get
            {
                if (!windowUnitWidth.HasValue)
                {
                    // Width and height are cached separately, so after a reset each one queries
                    // the window again on its own first read.
                    windowUnitWidth = TVWindow.GetWindowUnitSize(Window.Instance).Width;
                }
                return windowUnitWidth.Value;
            }
        }

        public static int WINDOW_UNIT_HEIGHT
        {
            get
            {
                if (!windowUnitHeight.HasValue)
                {
                    windowUnitHeight = TVWindow.GetWindowUnitSize(Window.Instance).Height;
                }
                return windowUnitHeight.Value;
            }
        }

        /// <summary> Content spans the whole window width </summary>
        public static int CONTENT_WIDTH { get => WINDOW_UNIT_WIDTH; }
        /// <summary>
        /// A new UnitSize is built on each read from the cached window size, so it reflects a
        /// ResetWindowSize on the next access.
        /// </summary>
        public static UnitSize DEFAULT_CONTENT_VIEW_UNITSIZE { get => new UnitSize(CONTENT_WIDTH, WINDOW_UNIT_HEIGHT); }

        /// <summary>
        /// Forgets the window size, so the next read takes the new one (after an angle change).
        /// </summary>
        public static void ResetWindowSize()
        {
            // Both values are cleared, so width and height are both read again for the new
            // orientation.
            windowUnitWidth = null;
            windowUnitHeight = null;
        }

        public static int GetPointSize(int fontSize)
        {
            return fontSize;
        }

        // Device flags
        public static bool HOME_SIMPLIFY { get; set; } = true;

        private static bool? hdModel = null;
        public static bool HD_MODEL
        {
            get
            {
                if (!hdModel.HasValue)
                {
                    // True when either side of the window converts to 720 pixels. For example,
                    // 1280x720 gives true through its height and 1920x1080 gives false.
                    // ResetWindowSize does not clear this flag, so the first result stays.
                    hdModel = DisplayMetrics.Instance.UnitToPixel(TVWindow.GetWindowUnitSize(Window.Instance).Width) == 720 ||
                              DisplayMetrics.Instance.UnitToPixel(TVWindow.GetWindowUnitSize(Window.Instance).Height) == 720;
                }
                return hdModel.Value;
            }
        }

        private static bool? high_visibility_ui = null;
        public static bool HIGH_VISIBILITY_UI
        {
            get
            {
                if (!high_visibility_ui.HasValue)
                {
                    // Read once from a device feature setting; the cached answer is used on every
                    // later read.
                    high_visibility_ui = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.enable_high_visibility_ui");
                }
                return high_visibility_ui.Value;
            }
        }

        private static bool? round_corner_support = null;
        public static bool ROUND_CORNER_SUPPORT
        {
            get
            {
                if (!round_corner_support.HasValue)
                {
                    round_corner_support = system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                }
                return round_corner_support.Value;
            }
        }

        private static bool? lite_memory_support = null;
        public static bool LITE_MEMORY_SUPPORT
        {
            get
            {
                if (!lite_memory_support.HasValue)
                {
                    lite_memory_support = FSSystemProperty.IsTizenLite;
                }
                return lite_memory_support.Value;
            }
        }

        private static bool? low_perf_model = null;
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
        public static bool MID_PERF_MODEL
        {
            get
            {
                if (!mid_perf_model.HasValue)
                {
                    // True for two named chipsets and for any Tizen Lite device. A Tizen Lite set
                    // is therefore both MID_PERF_MODEL and LITE_MEMORY_SUPPORT.
                    mid_perf_model = FSSystemProperty.Chipset == "KANTSU2E" || FSSystemProperty.Chipset == "OSCARS" || FSSystemProperty.IsTizenLite;
                }
                return mid_perf_model.Value;
            }
        }

        /// <summary> The TV is in maintenance mode (read on each use) </summary>
        public static bool MAINTENANCE_MODE
        {
            get
            {
                // Not cached, so each get reads vconf again and sees a changed setting at once.
                // Only the value 1 counts as maintenance mode.
                Vconf.GetInt("db/menu/maintenance_mode", out int mode);
                return mode == 1;
            }
        }

        /// <summary> Quick settings are ready to be opened </summary>
        public static bool QUICKSETTING_READY
        {
            get
            {
                // Read from vconf on every access, like MAINTENANCE_MODE.
                Vconf.GetBool("memory/quicksetting/ready", out bool ready);
                return ready;
            }
        }

        /// <summary> How many more times the long-press popup may be shown </summary>
        public static int LONGPRESS_POPUP_COUNT { get; set; } = 3;

        public static string MENU_COLORCHIP { get; set; } = "CC_BG4100";

        // Shared state
        public static bool CategoryChanged { get; set; } = false;

        /// <summary>
        /// Receives the new scrolling state: true when scrolling starts, false when the timer or a
        /// caller ends it. Repeated sets of the same value raise nothing.
        /// </summary>
        public static event Action<bool> ScrollStateChanged;

        private static bool beingScrolled = false;
        /// <summary>
        /// Created on the first true set and reused for every later scroll.
        /// </summary>
        private static Timer scrollEndTimer = null;
        /// <summary>
        /// A list is being scrolled. Each set to true restarts a short timer; when no list event
        /// comes before it ends, scrolling is over. A change is told to ScrollStateChanged.
        /// </summary>
        public static bool BeingScrolled
        {
            get => beingScrolled;
            set
            {
                if (value)
                {
                    if (scrollEndTimer == null)
                    {
                        // SCROLL_END_INTERVAL is declared further down, but as a static field it
                        // is set during type initialization, before any setter can run.
                        scrollEndTimer = new Timer(SCROLL_END_INTERVAL);
                        scrollEndTimer.Tick += (s, e) =>
                        {
                            // The timer ends scrolling through the setter, which stops the timer
                            // and raises ScrollStateChanged(false). Returning false keeps the
                            // timer from firing again.
                            BeingScrolled = false;
                            return false;
                        };
                    }
                    // Stop followed by Start restarts the countdown. Sets at 0 ms and at 200 ms
                    // end scrolling at 500 ms, not at 300 ms.
                    scrollEndTimer.Stop();
                    scrollEndTimer.Start();
                }
                else
                {
                    scrollEndTimer?.Stop();
                }

                // The stored flag and the event change only on a real transition, while the timer
                // is restarted on every true set.
                if (beingScrolled != value)
                {
                    beingScrolled = value;
                    ScrollStateChanged?.Invoke(value);
                }
            }
        }

        private static readonly uint SCROLL_END_INTERVAL = 300;

        // Animation curves
        public static readonly AlphaFunction ALPHAFUNCTION_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.0f, 1.0f));
        public static readonly AlphaFunction ALPHAFUNCTION_BREATH_IN = new AlphaFunction(new Vector2(0.5f, 0.0f), new Vector2(0.7f, 1f));
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BASIC = new AlphaFunction(new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f));

        // Images
        public static string FUNCTION_ARROW { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_function_arrow.svg"); }
        /// <summary>
        /// Picks the full-size image when ResourceUtility.IsHighDimension is true and the file with
        /// the _2k suffix otherwise. The path is rebuilt on each read.
        /// </summary>
        public static string TOPBANNER_BOTTOM_GRADIENT { get => ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_bg_banner_gradient_bottom" + (ResourceUtility.IsHighDimension ? ".webp" : "_2k.webp")); }
    }
}
