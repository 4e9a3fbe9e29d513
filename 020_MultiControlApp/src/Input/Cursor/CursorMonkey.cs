/*
 * Lazily created singleton that, once started, sends a synthetic raw mouse move of (2, 0) through
 * McfMultiControlMessage on every timer tick and logs a running tick count. Start builds a new
 * timer on each call, and Stop halts only the most recent one.
 */
using Tizen.TV.UIFW;

using MultiControlApp.ExternEvent;
using MultiControlApp.Common;
using MultiControlApp.MCF;
using Tizen.System;
using System.Timers;

namespace MultiControlApp.Input.Cursor
{
    internal sealed class CursorMonkey
    {
        private static CursorMonkey _instance = null;

        private Timer hbTimer = null;
        private readonly McfMultiControlMessage mcfMultiControlMessage;

        public static CursorMonkey Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new CursorMonkey();
                return _instance;
            }
        }
        public string Message { get; set; } = "hi";

        private CursorMonkey()
        {
            mcfMultiControlMessage = McfMultiControlMessage.Instance;
        }

        public void Start(int msec)
        {
            // System.Timers.Timer repeats by default and raises Elapsed on a thread-pool thread,
            // so ticks and their sends run off the caller's thread every msec milliseconds.
            hbTimer = new Timer(msec);
            hbTimer.Elapsed += HbTimer_Elapsed;
            hbTimer.Start();
        }

        public void Stop()
        {
            hbTimer.Stop();
        }

        /// <summary>
        /// Counts ticks for the log and is never reset.
        /// </summary>
        private int count = 0;

        private void HbTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Info("fffffffu "+ count.ToString());
            count++;
            SendMonkeyMoveEvent(2, 0);
        }

        private void SendMonkeyMoveEvent(int X, int Y)
        {
            mcfMultiControlMessage.SendMonkeyRawMoveEvent(X, Y);
        }
    }
}
