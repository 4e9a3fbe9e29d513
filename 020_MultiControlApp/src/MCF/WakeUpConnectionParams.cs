/*
 * Process-wide static strings for wake-up connection settings, each starting empty rather than
 * null, so readers need no null check.
 */
namespace MultiControlApp.MCF
{
    internal class WakeUpConnectionParams
    {
        public static string WakeUpBtMac { get; set; } = string.Empty;

        public static string RequiredWifiInterface { get; set; } = string.Empty;

        public static string IsSameAP { get; set; } = string.Empty;

    }
}
