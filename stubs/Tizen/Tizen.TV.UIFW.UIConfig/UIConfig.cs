// Stand-in for the UI configuration's pointer mode (kept; no pointer here).
// Stand-in for the UI configuration: the pointing (mouse/touch) mode a program supports.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            NONE,
            CLICK,
            None,
            Pointer,
            Hybrid,
            AlwaysOn,
            Full,
        }

        public static PointingMode SupportPointingMode { get; set; }
        /// <summary>The screen's scale against the design size; 1 here.</summary>
        public static float ScaleFactor { get; set; } = 1.0f;
    }
}
