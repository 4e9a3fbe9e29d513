/*
 * Holds one shared static float, iconRatio, initialised to 6.0.
 */
namespace MultiControlApp.View
{
    internal static class ViewInformation
    {
        public static float iconRatio = 6.0f;
    };
}
