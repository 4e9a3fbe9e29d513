/*
 * Manages a caller-owned NUI Timer through a ref parameter. StartTimer first stops and disposes
 * any existing timer, then creates, subscribes and starts a new one, so repeated starts leave one
 * running timer.
 */
using Tizen.NUI;

namespace CSServiceProvider.Common
{
    public class TimerUtil
    {
        public static void StartTimer(ref Timer timer, uint milliSec, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> timerTickCB)
        {
            SPLog.Err($"Create Timer: {milliSec} msec.");

            StopTimer(ref timer, timerTickCB);

            timer = new Timer(milliSec);
            timer.Tick += timerTickCB;
            timer.Start();
        }

        public static void StopTimer(ref Timer timer, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> timerTickCB)
        {
            if (timer != null)
            {
                SPLog.Err("Stop Timer");

                timer.Tick -= timerTickCB;
                timer.Stop();
                timer.Dispose();
                // Setting the caller's variable to null makes a second StopTimer call do nothing.
                timer = null;
            }
        }
    }
}
