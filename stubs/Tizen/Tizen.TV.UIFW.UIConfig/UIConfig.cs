// Stand-in for the UI configuration's pointer mode (kept; no pointer here).
namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            NONE,
            CLICK,
        }

        public static PointingMode SupportPointingMode { get; set; }
    }
}
