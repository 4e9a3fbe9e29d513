// Stand-in for the TV UI framework's text size constants (the number is the point size) and theme names.
namespace Tizen.TV.FLUX.Component
{
    public static class Constant
    {
        public const int T16 = 16;
        public const int T20 = 20;
        public const int T22 = 22;
        public const int T24 = 24;
        public const int T28 = 28;
        public const int T32 = 32;
        public const int T44 = 44;
        public const int T48 = 48;
        public const int T52 = 52;
        public const int T40 = 40;
        public const int T36 = 36;
        public const int T60 = 60;
        public const int T72 = 72;
        public const int UnitSize16 = 16;
        public const int UnitSize240 = 240;

        public static class TextWeight
        {
            public const string W400 = "QuavilorOneUI_400";
        }

        public static class TextChip
        {
            public const string T170 = "T170";
        }

        public static class BackgroundPreset
        {
            public const string P270 = "P270";
        }

        /// <summary>The control points of the basic motion curve.</summary>
        public static readonly Tizen.NUI.Vector2 CURVE_BASIC_V1 = new Tizen.NUI.Vector2(0.25f, 0.1f);
        public static readonly Tizen.NUI.Vector2 CURVE_BASIC_V2 = new Tizen.NUI.Vector2(0.25f, 1.0f);

        /// <summary>Remote key names.</summary>
        public static class Key
        {
            public const string UP = "Up";
            public const string DOWN = "Down";
            public const string LEFT = "Left";
            public const string RIGHT = "Right";
            public const string RETURN = "Return";
            public const string KP_ENTER = "KP_Enter";
            public const string XF86BACK = "XF86Back";
            public const string XF86HOME = "XF86Home";
            public const string XF86KEYQUICKSETTING = "XF86KeyQuickSetting";
            /// <summary>A touch outside the focused view.</summary>
            public const string TOUCH_OUT = "TouchOut";
        }

        /// <summary>Names of the events a view sends to its page.</summary>
        public static class Event
        {
            public const string DIM = "DIM";
            public const string ON = "ON";
            public const string OFF = "OFF";
            public const string SHOW_TOAST_POPUP = "SHOW_TOAST_POPUP";
            public const string HIDE_TOAST_POPUP = "HIDE_TOAST_POPUP";
        }

        /// <summary>Names of tile view types.</summary>
        public static class TileType
        {
            public const string SourceLauncherIcon = "SourceLauncherIcon";
            public const string IconTitleLauncher = "IconTitleLauncher";
        }
    }
}
