// Stand-in for the UI configuration's pointing (mouse) support setting.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class UIConfig
    {
        public enum PointingMode
        {
            None,
            Partial,
            Full,
        }

        public static PointingMode SupportPointingMode { get; set; }
    }
}
