/*
 * Tracks the multi-control enable flag stored in a vconf key, reporting each change as a
 * MULTICONTROLSTATUS event and letting other code read or write the flag directly.
 */
using System;
using Tizen.TV.System;

namespace MultiControlApp.ExternEvent
{
    internal class MCStatusChangeEventReceiver : ExternEventReceiver
    {
        private const string VCONF_KEY_MULTICONTROL_ENABLE = "db/multicontrol/enable";
        private int isMCEnable = 0;

        public MCStatusChangeEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.MULTICONTROLSTATUS;
            CallBack = (v, s) => { income(ExternEventType, v, s); };
        }

        protected override void Init()
        {
            Common.Logger.Debug("+");
            // Registration happens in the base constructor, and Dispose removes it using the same
            // handler.
            Vconf.NotifyKeyChanged(VCONF_KEY_MULTICONTROL_ENABLE, OnVconfChange, IntPtr.Zero);
        }

        private void OnVconfChange(IntPtr node, IntPtr userData)
        {
            Common.Logger.Start("START");
            // The read value is cached in isMCEnable before forwarding; exceptions thrown by
            // downstream subscribers are logged here instead of escaping the vconf notification.
            int ret = Vconf.GetInt(VCONF_KEY_MULTICONTROL_ENABLE, out isMCEnable);
            try
            {
                
                CallBack(isMCEnable, string.Empty);

            }
            catch (Exception e)
            {
                
                Common.Logger.Error("Exception while parsing: " + e.Message.ToString());
            }
        }

        public override void Dispose()
        {
            Vconf.IgnoreKeyChanged(VCONF_KEY_MULTICONTROL_ENABLE, OnVconfChange);
        }

        public bool IsEnabled()
        {
            int value;
            Vconf.GetInt(VCONF_KEY_MULTICONTROL_ENABLE, out value);
            // Any nonzero stored value counts as enabled; for example, 2 returns true.
            return value != 0;
        }

        public void SetEnable(bool value)
        {
            Common.Logger.Info($"set {value}");
            Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, value ? 1 : 0);
        }
    }
}
