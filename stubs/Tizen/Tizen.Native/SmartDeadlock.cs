// Stand-in for the device's native deadlock watchdog library (libsmart-deadlock.so): registrations
// and notifications are written to the log and succeed (0).
namespace Tizen.Native
{
    public static class SmartDeadlock
    {
        public static int smart_deadlock_register_watchdog_service(int time)
        {
            Log.Write("D", "WATCHDOG", "register " + time);
            return 0;
        }

        public static int smart_deadlock_watchdog_notify()
        {
            Log.Write("D", "WATCHDOG", "notify");
            return 0;
        }
    }
}
