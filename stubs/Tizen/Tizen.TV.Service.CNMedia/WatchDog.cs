// Stand-in for the application watchdog binding: a notify always succeeds (0).
namespace Tizen.TV.Service.CNMedia
{
    public static class WatchDog
    {
        public static int app_watchdog_notify() => 0;
    }
}
