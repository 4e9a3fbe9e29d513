/*
 * Screen orientation, with Invalid as the default zero value.
 */
namespace QuickLaunch.System.AutoRotation
{
    public enum RotationState
    {
        Invalid,
        Landscape,
        Portrait
    }
}
