// Stand-in for the UI configuration's pointing (mouse) mode: kept as set.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            Off,
            AlwaysOn,
        }

        public static PointingMode SupportPointingMode { get; set; }
    }
}
