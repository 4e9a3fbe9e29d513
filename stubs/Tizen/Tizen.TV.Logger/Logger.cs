// Stand-in for the TV's KPI event logger: each event is written to the log (tag KPI).
namespace Tizen.TV.Logger
{
    public static class Logger
    {
        public static int AddEventLogSync(string serviceName, string eventName, string category, string description)
        {
            Log.Write("I", "KPI", serviceName + " " + eventName + " " + category + " " + description);
            return 0;
        }

        public static int AddEventLogAsync(string serviceName, string eventName, string category, string description, object callback, global::System.IntPtr userData)
        {
            return AddEventLogSync(serviceName, eventName, category, description);
        }

        public static int AddEventLogAsync(string serviceName, string eventName, string category, string description)
        {
            return AddEventLogSync(serviceName, eventName, category, description);
        }

        public static int AddEventLog(string serviceName, string eventName, string category, string description)
        {
            return AddEventLogSync(serviceName, eventName, category, description);
        }
    }
}
