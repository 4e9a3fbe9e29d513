/*
 * Holds page state shared by the program and the view plug-ins in static members that any code
 * reads and writes directly, with no locking. Four setters send change notices. FocusedTile,
 * CurrentTabTile and WindowFocused raise their event on every set, even when the value is
 * unchanged. PortraitMode raises AngleChanged only on a real change. The focus kind kept by
 * SetFocused raises nothing. A C# event can be raised only inside its own class, so other code
 * raises the page-loading and channel-key events only through their Invoke methods.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>What a page shows with the recently used app.</summary>
    public enum RecentAppSupportType
    {
        None,
        Support,
        /// <summary>
        /// SupportedApp is another name for Support, and both are 1. NotSupportedApp is therefore
        /// 2, LoadingApp 3 and Video 4, and a comparison with either name gives the same result.
        /// </summary>
        SupportedApp = Support,
        NotSupportedApp,
        LoadingApp,
        Video,
    }

    /// <summary>How the page is shown.</summary>
    public enum ShowMode
    {
        Idle,
        SmartHub,
        Launcher,
        Menu,
        PartialUI,
        Preview,
        SHORTCUT,
        popup,
        share,
        sidebar,
    }

    /// <summary>How the TV picture sits with the page.</summary>
    public enum ShowModeState
    {
        FullScreen,
        Overlay,
        PIG,
    }

    /// <summary>
    /// The page's state that the program and the view plug-ins share: how it is shown, the window's
    /// focus and angle, the focused and current tab tiles. Setting the focused tile, the tab tile,
    /// the window focus or the angle tells the listeners of that change.
    /// </summary>
    public static class CurrentState
    {
        public static string APP_TITLE { get; set; } = "Home";
        public const string PARTIAL_UI_TYPE = "partial";

        public enum AutoPlayType
        {
            Always,
            NOW,
            TIV,
            NoThumbnailNoEmbeddedVideo,
            NoThumbnailWithEmbeddedVideo,
            WithThumbnailNoEmbeddedVideo,
            WithThumbnailWithEmbeddedVideo,
        }

        private static Tile focusedTile;
        private static Tile currentTabTile;
        private static bool windowFocused;
        private static bool portraitMode;
        /// <summary>
        /// Starts as NONE until SetFocused is called. It is separate from FocusedTile and raises no
        /// event.
        /// </summary>
        private static FocusType focusedType = FocusType.NONE;

        public static event Action FocusChanged;
        public static event Action TabChanged;
        public static event Action AngleChanged;
        public static event Action WakeupByChannelKey;
        public static event Action<bool> WindowFocusChanged;
        public static event Action pageLoadingCompleted;

        public static ShowMode CurrentMode { get; set; } = ShowMode.Idle;
        public static string CurrentShowState { get; set; } = "none";
        public static RecentAppSupportType ShownWithRecentApp { get; set; } = RecentAppSupportType.None;
        public static AutoPlayType AutoPlayTimeForTV { get; set; } = AutoPlayType.Always;
        public static bool Shown { get; set; }
        public static bool PausedWithShow { get; set; }
        public static bool MenuDisplayed { get; set; }
        public static bool MovingState { get; set; }
        public static bool LongPressed { get; set; }
        public static bool FirstFocus { get; set; } = true;
        public static bool IsColdBoot { get; set; }
        public static bool ColdbootMode { get; set; }
        public static bool IsInstantOn { get; set; }
        public static bool IsQuickLauncherMode { get; set; }
        public static bool IsResumeByReturnOrExit { get; set; }
        public static bool IsResume { get; set; }
        public static bool IsWideWindow { get; set; }
        public static bool LowMemory { get; set; }
        public static bool PIGAutoplaySupport { get; set; }
        public static string WindowHintTvsState { get; set; } = "0";
        public static int CurrentScrollType { get; set; }
        public static int ViewPluginLayerCount { get; set; }
        public static int ViewPluginTileCount { get; set; }
        public static int MainThreadId { get; set; }

        public static Tile FocusedTile
        {
            get => focusedTile;
            set
            {
                focusedTile = value;
                // Raised after the field is written, so handlers that read FocusedTile see the new
                // tile. The null-conditional call makes a set with no listeners do nothing more
                // than store the value.
                FocusChanged?.Invoke();
            }
        }

        public static Tile CurrentTabTile
        {
            get => currentTabTile;
            set
            {
                currentTabTile = value;
                TabChanged?.Invoke();
            }
        }

        public static bool WindowFocused
        {
            get => windowFocused;
            set
            {
                windowFocused = value;
                // The new value is passed to handlers, so they need not read WindowFocused back.
                WindowFocusChanged?.Invoke(value);
            }
        }

        public static bool PortraitMode
        {
            get => portraitMode;
            set
            {
                // The comparison is made before the write. Going from false to true raises
                // AngleChanged, and a second set to true does not.
                bool changed = portraitMode != value;
                portraitMode = value;
                if (changed) AngleChanged?.Invoke();
            }
        }

        /// <summary>Sets where the focus is.</summary>
        public static void SetFocused(FocusType type) => focusedType = type;

        /// <summary>
        /// Compares with the last kind given to SetFocused. Before any call, only FocusType.NONE
        /// matches.
        /// </summary>
        public static bool IsFocused(FocusType type) => focusedType == type;

        public static FocusType FocusedViewType() => focusedType;

        /// <summary>The TV picture is shown in a window beside the page only in these modes.</summary>
        public static ShowModeState GetShowModeState(ShowMode mode)
        {
            // Launcher, Menu, Preview and sidebar all fall to the default and give Overlay. A new
            // ShowMode member does the same unless a case is added for it.
            switch (mode)
            {
                case ShowMode.Idle:
                    return ShowModeState.FullScreen;
                case ShowMode.SmartHub:
                case ShowMode.PartialUI:
                    return ShowModeState.PIG;
                default:
                    return ShowModeState.Overlay;
            }
        }

        public static void SetWindowHintLimitFPS(bool limit)
        {
            FSLogger.InfoC("SetWindowHintLimitFPS(%s1)", limit ? "T" : "F");
        }

        /// <summary>
        /// Other code calls these two methods to notify listeners. With no listeners, nothing
        /// happens.
        /// </summary>
        public static void PageLoadingCompletedInvoke() => pageLoadingCompleted?.Invoke();

        public static void WakeupByChannelKeyInvoke() => WakeupByChannelKey?.Invoke();
    }
}
