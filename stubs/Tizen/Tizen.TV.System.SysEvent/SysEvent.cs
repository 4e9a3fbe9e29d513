// Stand-in for the TV's system event helper: the message buses are always ready here.
namespace Tizen.TV.System.SysEvent
{
    public static class SysEvent
    {
        public enum BusType
        {
            SystemBus,
            SessionBus,
        }

        /// <summary>1 when the bus is ready within the timeout.</summary>
        public static int WaitDbusReady(BusType bus, int timeoutMilliseconds) => 1;
    }
}
