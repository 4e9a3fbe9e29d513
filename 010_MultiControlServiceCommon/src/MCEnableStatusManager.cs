/*
 * Reads and writes the multi-control enable flag, an integer under a vconf key, and can pass
 * changes of that key on to an action the caller supplies. The static getter and setter work
 * without an instance. Only an instance built with a non-null action subscribes to change
 * notifications.
 */
using Log = MultiControlService.Common.Logger;

using System;
using Tizen.Applications;
using Tizen.TV.System;

namespace MultiControlService.Common
{
    public class MCEnableStatusManager
    {
        static readonly string VCONF_KEY_MULTICONTROL_ENABLE = "db/multicontrol/enable";
        readonly Action changeNotify;

        public MCEnableStatusManager(Action updateStatusChange = null)
        {
            // Without an action no vconf subscription is made, so such an instance only logs.
            if (updateStatusChange != null)
            {
                changeNotify = updateStatusChange;
                Vconf.NotifyKeyChanged(VCONF_KEY_MULTICONTROL_ENABLE, OnMCEnableCallBack, IntPtr.Zero);
            }
            Log.Info("MCEnableStatusManager object created");
        }

        public static int GetMCEnableStatus()
        {
            int status = 0;
            // The result code is not checked; callers in this code treat 0 as disabled and any
            // non-zero value as enabled.
            int result = Vconf.GetInt(VCONF_KEY_MULTICONTROL_ENABLE, out status);
            Log.Error("isMCEnable: " + status);
            return status;
        }

        public static void SetMCEnableStatus(int status)
        {
            var result = Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, status);
            Log.Error("MC Is Set " + status + "By Service");
        }

        void OnMCEnableCallBack(IntPtr node, IntPtr userData)
        {
            Log.Info("MultiControl toggled, Launches the MCApp,onnly  If currrently MCApp is not currently running and MCApp status is ON");
            changeNotify?.Invoke();
        }

        ~MCEnableStatusManager()
        {
            Log.Info("");
        }
        
    }
}
