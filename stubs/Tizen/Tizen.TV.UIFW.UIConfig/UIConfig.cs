// Stand-in for the UI configuration: the pointing (mouse/touch) mode a program supports.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            None,
            Pointer,
            Hybrid,
        }

        public static PointingMode SupportPointingMode { get; set; }
    }
}
