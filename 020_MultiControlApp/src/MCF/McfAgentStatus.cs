/*
 * Three process-wide static flags, each false until assigned, since bool properties default to
 * false.
 */
namespace MultiControlApp.MCF
{
    internal class McfAgentStatus
    {
        public static bool McfWakeUpRequestReceived { get; set; }
        public static bool IsAdvertisementOn { get; set; }
        public static bool PowerStateStandBy { get; set; }
    }
}
