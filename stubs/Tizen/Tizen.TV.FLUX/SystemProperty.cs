// Stand-in for the TV UI framework's system properties: the UI direction comes from the device
// store (key "flux/ui_direction", RTL or LTR).
namespace Tizen.TV.FLUX
{
    public enum UIDirection
    {
        RIGHT_TO_LEFT = 1,
        LTR,
        RTL,
        Ltr = LTR,
        LEFT = LTR,
        Rtl = RTL,
        LeftToRight = LTR,
        RightToLeft = RTL,
        UIDirectionRtl = RTL,
    }

    public class SystemProperty
    {
        public static SystemProperty Instance { get; } = new SystemProperty();

        /// <summary>The enlarge accessibility setting ("db/menu/system/accessibility/enlarge").</summary>
        public bool Enlarge => DeviceStore.GetBool("db/menu/system/accessibility/enlarge");

        /// <summary>The high contrast accessibility setting ("db/menu/system/accessibility/highcontrast").</summary>
        public bool HighContrast => DeviceStore.GetBool("db/menu/system/accessibility/highcontrast");

        public UIDirection UIDirection => DeviceStore.GetString("flux/ui_direction") == "RTL" ? UIDirection.RTL : UIDirection.LTR;
    }
}
