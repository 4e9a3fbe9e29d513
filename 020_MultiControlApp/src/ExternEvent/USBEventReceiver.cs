/*
 * Watches the USB source setup vconf key and signals each change to the shared callback. The
 * setting is read and logged, and the hub value gets an extra log line, but the forwarded value is
 * 0 every time, so the event only says that the key changed. Init starts the watch and Dispose
 * stops it.
 */
using System;
using Tizen.TV.System;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.ExternEvent
{
    internal class USBEventReceiver : ExternEventReceiver
    {
        const string VCONF_KEY_USB_SOURCE_SETUP = "db/menu/connection/external_device_manager/usb_source_setup";
        /// <summary>
        /// Setting values compared against the read value; 1 is logged as the USB-C or hub source.
        /// </summary>
        private int USB_SRC_SETUP_AUTO = 0;
        private int USB_SRC_SETUP_HUB1 = 1;

        public USBEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.USBSTATUS;
            CallBack = delegate (int v, string s)
            {
                income(ExternEventType, v, s);
            };
        }

        protected override void Init()
        {
            Logger.Debug("+");
            Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_KEY_USB_SOURCE_SETUP, OnUSBStatusChange, default(IntPtr));
        }

        void OnUSBStatusChange(IntPtr node, IntPtr userData)
        {
            Logger.Start();

            // Exceptions from the read or the callback are caught below and logged, so none leave
            // the vconf notification.
            try
            {
                int tempUsbStatus = 0;
                int isUsbSrcSetup = USB_SRC_SETUP_AUTO;
                int result = Tizen.TV.System.Vconf.GetInt(VCONF_KEY_USB_SOURCE_SETUP, out isUsbSrcSetup);

                Logger.Info("usb_setup : " + isUsbSrcSetup.ToString());

                if (isUsbSrcSetup == USB_SRC_SETUP_HUB1)
                {
                    Logger.Info("USB Src Setup is USB_C/USB Hub");
                }

                CallBack.Invoke(tempUsbStatus, String.Empty);
            }
            catch (Exception exp)
            {
                Logger.Error("Exception while IsUsbChangingOn: " + exp.Message.ToString());
            }
        }

        public override void Dispose()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged(VCONF_KEY_USB_SOURCE_SETUP, OnUSBStatusChange);
        }
    }
}
