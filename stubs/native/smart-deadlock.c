/* Native stand-in for the device's deadlock watchdog library (libsmart-deadlock.so): registrations and
   notifications are written to standard error as log lines and succeed (0). */
#include <stdio.h>

int smart_deadlock_register_watchdog_service(int time)
{
    fprintf(stderr, "D/WATCHDOG: register %d\n", time);
    fflush(stderr);
    return 0;
}

int smart_deadlock_watchdog_notify(void)
{
    fprintf(stderr, "D/WATCHDOG: notify\n");
    fflush(stderr);
    return 0;
}
