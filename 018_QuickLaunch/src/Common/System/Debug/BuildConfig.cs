/*
 * Static build-mode switch, Product by default and publicly writable, with a check for performance
 * measurement.
 */
namespace QuickLaunch.Common.System.Debug
{
    static class BuildConfig
    {
        public enum Mode { Product, PerformanceMeasurement }

        public static Mode buildMode = Mode.Product;

        public static bool IsPerformanceMeasurement()
        {
            return Mode.PerformanceMeasurement == buildMode;
        }
    }
}
