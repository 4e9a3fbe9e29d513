/*
 * Watches the multi-screen info key, which holds JSON, and reports its mode as a MULTIWINDOW event
 * with 1 for on and 0 otherwise.
 */
using System;
using System.Text;
using System.Text.Json;

namespace MultiControlApp.ExternEvent
{
    internal class MultiWindowEventReceiver : ExternEventReceiver
    {
        private const string VCONF_KEY_MULTIVIEW_INFO = "memory/multiscreen/info";
        public MultiWindowEventReceiver(Action<EventType,int,string> income)
        {
            ExternEventType = EventType.MULTIWINDOW;
            CallBack = (v, s) => {income(ExternEventType, v, s); };
        }

        protected override void Init()
        {
            Common.Logger.Debug("+");
            Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_KEY_MULTIVIEW_INFO, OnMultiViewStatusChange, IntPtr.Zero);
        }

        private void OnMultiViewStatusChange(IntPtr node, IntPtr userData)
        {
            Common.Logger.Start("START");
            string mode = null;
            string data = Tizen.TV.System.Vconf.GetString(VCONF_KEY_MULTIVIEW_INFO);
            // A null read ends the handler without an event.
            if (data == null) return;
            Common.Logger.Info("info : "+ data);
            
            try
            {
                using JsonDocument doc = JsonDocument.Parse(data);
                // A missing mode property, a non-string mode or invalid JSON throws, which is
                // logged and ends the handler without an event.
                mode = doc.RootElement.GetProperty("mode").GetString();
            }
            catch (Exception e)
            {
                Common.Logger.Error("Exception while parsing: " + e.Message.ToString());
                return;
            }


            // A JSON null mode sends nothing. The comparison is exact and case-sensitive: a mode
            // of "on" sends 1, while "off" or "ON" sends 0.
            if (mode == null)
                return;
            int onoff = mode.Equals("on") ? 1 : 0;
            CallBack(onoff, string.Empty);

        }

        public override void Dispose()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged(VCONF_KEY_MULTIVIEW_INFO, OnMultiViewStatusChange);
        }
    }
}
