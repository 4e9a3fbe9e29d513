/*
 * Turns input-source changes into HDMISTATUS events carrying 1 when a PC source becomes active and
 * 0 when the TV source returns. Handlers read vconf keys and the shared InputSource state, then
 * call the public Handle methods. Those methods invoke CallBack and so reach EventNotifier.Income.
 */
using System;

namespace MultiControlApp.ExternEvent
{
    internal class HDMIEventReceiver : ExternEventReceiver
    {
        private const string VCONF_KEY_HDMI_INFO = "memory/system/source_type";
        private const string VCONF_KEY_FULL_SCREEN_APP_ID = "memory/appfw/current_fullscreen_appid";

        public HDMIEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.HDMISTATUS;
            // The lambda reads ExternEventType when it runs, so events carry HDMISTATUS even
            // though the base constructor ran first.
            CallBack = (v, s) => { income(ExternEventType, v, s); };
        }

        protected override void Init()
        {
            Common.Logger.Debug("+");
        }

        private void OnHDMIStatusChange(IntPtr node, IntPtr userData)
        {
            Common.Logger.Start("START");
            int full_screen_appid_status = 0;
            int hdmi_status = 0;
            Tizen.TV.System.Vconf.GetInt(VCONF_KEY_HDMI_INFO, out hdmi_status);
            Common.Logger.Info($"Current HDMI Source : {hdmi_status}");

            Int32 current_source = (Int32)Common.InputSource.Instance.GetCurrentSouceInfo();
            Common.Logger.Info($"Current HDMI or USB Source : {current_source}");
            // Either the vconf source type or the current input source counting as PC is enough to
            // report the PC case.
            if (Common.InputSource.Instance.checkConnectedSourcePC(hdmi_status) ||
                Common.InputSource.Instance.checkConnectedSourcePC(current_source))
            {
                HandleSourceChangedToPC();
            }
        }

        private void OnFullScreenAppIdChanged(IntPtr node, IntPtr userData)
        {
            Common.Logger.Start("START");
            string app_id = Tizen.TV.System.Vconf.GetString(VCONF_KEY_FULL_SCREEN_APP_ID);
            Common.Logger.Info("FUll Screen App : " + app_id);

            // The app id is only logged; the decision rests on whether InputSource reports TV as
            // the current source.
            if (Common.InputSource.Instance.IsCurrentSourceTV())
            {
                Common.Logger.Info("Current Source is TV");
                HandleSourceChangedToTV();
            }
        }

        public void HandleSourceChangedToPC()
        {

            // The PC event is dropped while multi-control is disabled, whereas the TV event below
            // is sent regardless of that status.
            if (!MultiControl.MultiController.Instance.MultiControlStatus)
            {
                Common.Logger.Info("Multi Control is Disabled - Ignore this event");
                return;
            }

            int hdmiStatus = 1;
            CallBack(hdmiStatus, string.Empty);
        }

        public void HandleSourceChangedToTV()
        {

            int hdmiStatus = 0;
            CallBack(hdmiStatus, string.Empty);
        }

        public override void Dispose()
        {

        }
    }
}
