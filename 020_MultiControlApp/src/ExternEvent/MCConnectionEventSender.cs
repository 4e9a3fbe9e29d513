/*
 * Publishes the multi-control connection state by writing an integer to a vconf key; EventNotifier
 * selects it for EventType.MCCONNCECTION.
 */
using System;
using Tizen.TV.System;

namespace MultiControlApp.ExternEvent
{
    internal class MCConnectionEventSender : ExternEventSender
    {
        private const string VCONF_KEY_MULTIVIEW_INFO = "memory/mcf/multicontrol_state";
        protected override void Init()
        {
            ExternEventType = EventType.MCCONNCECTION;
        }
        public override void SendTo(object data)
        {
            throw new NotImplementedException();
        }
        public override void BroadCast(object data)
        {
            // data must be a boxed int, else InvalidCastException; SendTo is not supported and
            // throws.
            int value = (int)data;
            Common.Logger.Debug($"{value}");

            Vconf.SetInt(VCONF_KEY_MULTIVIEW_INFO, value);
        }
        public override void Dispose()
        {

        }
    }
}
