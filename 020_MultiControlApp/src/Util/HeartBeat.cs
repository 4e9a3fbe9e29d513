/*
 * Logs its Message at a fixed interval as a running trace, through one shared instance whose
 * private constructor prevents others.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using System.Runtime.Serialization.Json;
using System.Timers;

namespace MultiControlApp.Util
{
    internal class HeartBeat
    {
        public string Message
        {
            get;
            set;
        } = "hi";
        private static HeartBeat _instance;
        private Timer hbTimer = null;

        private HeartBeat()
        { }

        public static HeartBeat Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HeartBeat();
                }
                return _instance;
            }
        }

        public void Start(int sec) // In sec, not milli sec
        {
            // Accepts 1 to 30 seconds; values outside that range only log an error and start
            // nothing.
            if (sec < 1 || sec > 30)
            {
                Logger.Error("invalid");
                return;
            }
            Logger.Info("[" + Message + "]");
            // Converted to milliseconds, e.g. 5 gives 5000; System.Timers repeats by default, so
            // Elapsed fires every interval on a pool thread until Stop.
            hbTimer = new Timer(sec * 1000);
            hbTimer.Elapsed += HbTimer_Elapsed;
            hbTimer.Start();
        }

        public void Stop()
        {
            // Does nothing when Start never created a timer.
            hbTimer?.Stop();
        }

        private void HbTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Info("[running] "+ Message);
        }
    }


}
