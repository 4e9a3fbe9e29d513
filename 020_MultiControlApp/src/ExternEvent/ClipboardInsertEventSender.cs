/*
 * Publishes a clipboard-insert value to other processes by writing it as an integer vconf key;
 * only broadcasting works, and directed sending throws NotImplementedException.
 */
using System;
using Tizen.TV.System;

namespace MultiControlApp.ExternEvent
{
    internal class ClipboardInsertEventSender : ExternEventSender
    {
        private readonly string VCONF_KEY_CLIPBOARD_INSERTED = "Make New Vconf Key";

        public ClipboardInsertEventSender() : base()
        {

        }

        protected override void Init()
        {
            ExternEventType = EventType.CLIPBOARDINSERT;
        }
        public override void SendTo(object data)
        {
            throw new NotImplementedException();
        }
        public override void BroadCast(object data)
        {
            // Unboxing requires data to be a boxed int; any other type throws
            // InvalidCastException.
            int value = (int)data;
            Common.Logger.Debug($"{value}");

            Vconf.SetInt(VCONF_KEY_CLIPBOARD_INSERTED, value);
        }
        public override void Dispose()
        {

        }
    }
}
