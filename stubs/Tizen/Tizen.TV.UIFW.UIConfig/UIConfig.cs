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
        }

        public static PointingMode SupportPointingMode { get; set; }
    }
}
