using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// USB storage: apps installed on a USB device come and go with it (EVENT_CONNECT_STORAGE or
    /// EVENT_DISCONNECT_STORAGE when the device store's "memory/usb/connected" changes).
    /// </summary>
    public static class StorageWrapper
    {
        public const string USB_CONNECTED = "memory/usb/connected";

        private static bool initialized = false;

        public static void Init()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            VconfWrapper.NotifyKeyChanged(USB_CONNECTED, OnUsbChanged, null);
        }

        private static void OnUsbChanged(global::System.IntPtr node, global::System.IntPtr userData)
        {
            AppsLogger.Log("usb connected = " + VconfWrapper.GetBool(USB_CONNECTED));
            bool connected = VconfWrapper.GetBool(USB_CONNECTED);
            EventMediator.Trigger(connected ? "EVENT_CONNECT_STORAGE" : "EVENT_DISCONNECT_STORAGE", connected);
        }
    }

    /// <summary>
    /// The detail page opened by another app (common detail): going back returns to that app.
    /// </summary>
    public static class CommonDetail
    {
        public static bool IsCommonDetail => CommonStatusFunction.IsCommonDetail;

        public static void ReturnFromDetail(object obj)
        {
            AppsLogger.Log("");
            EventMediator.Trigger(CommonDefines.EVENT_HIDE_APP, null);
        }
    }

    /// <summary>
    /// Reading texts aloud while the screen reader is on: the TTS player is made ready once.
    /// </summary>
    public class AppsTTSWrapper
    {
        private static readonly AppsTTSWrapper instance = new AppsTTSWrapper();
        private bool initialized = false;

        public static AppsTTSWrapper GetInstance() => instance;

        public void Init()
        {
            if (!initialized)
            {
                initialized = true;
                AppsLogger.Log("tts ready");
            }
        }
    }
}
