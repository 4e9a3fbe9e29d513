/*
 * Supplies a fixed protocol version string, "1.7", and a fixed MCFeatures value built from seven
 * constant arguments.
 */
namespace MultiControlApp.Data
{
    class MCSpecification
    {
        public static string MCProtocolVersion()
        {
            return "1.7";
        }
        public static MCFeatures MCSupportedFeatures()
        {
            return new MCFeatures(1, 0, 0, 1, 0, 1, 1);
        }
    }
}
