/*
 * Logs a periodic "running" line through a singleton System.Timers.Timer. Init stores the version
 * and message and returns the instance for chaining, and Start creates the timer once.
 */
using System.Timers;

namespace MultiControlService.Common
{
    internal class HeartBeat
    {


        private static HeartBeat _instance;
        public static HeartBeat Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new HeartBeat();

                return _instance;
            }
        }

        public string Message { get; set; } = string.Empty;

        private Timer hbTimer = null;

        public string swVersion = string.Empty;

        public bool IsRunning { get; private set; } = false;

        private HeartBeat()
        {

        }

        public HeartBeat Init(string ver, string msg)
        {
            swVersion = ver;
            Message = msg;
            // The constructor is private, so _instance is this same object when it is reached
            // through Instance.
            return _instance;
        }

        public void Start(int sec)
        {

            // Calling Start again while running is ignored, so there is only ever one timer.
            if (IsRunning) return;

            // Accepts 1 to 30 seconds; for example, 30 gives 30000 ms. A value of 0 or 31 only
            // logs, and IsRunning stays false.
            if (sec < 1 || sec > 30)
            {
                Logger.Error("invalid");
            }
            else
            {
                IsRunning = true;
                hbTimer = new Timer(sec * 1000);
                hbTimer.Elapsed += HbTimer_Elapsed;
                hbTimer.Start();
            }
        }

        public void Stop()
        {
            // hbTimer is assigned only by a successful Start, which is a precondition for Stop.
            hbTimer.Stop();
            IsRunning = false;
        }

        private void HbTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A message longer than 40 characters is reset to "/" before it is logged.
            if (Message.Length > 40)
                Message = "/";


            Logger.Debug("MC Servcie [" + swVersion + "] [running] " + Message);
        }
    }
}
