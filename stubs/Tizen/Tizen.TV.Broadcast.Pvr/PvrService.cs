// Stand-in for the broadcast recorder (PVR) service: other-app recording callbacks are kept; no recording runs.
using System;

namespace Tizen.TV.Broadcast.Pvr
{
    public static class Types
    {
        public enum PsMethodThird
        {
            PsMethodTypeNone,
            PsMethodTypeRecord,
        }

        public enum PsCMD
        {
            PsCMD_NONE,
            PsCMD_REC,
        }

        public enum PsResult
        {
            PsResultOk,
            PsResultFail,
        }

        public struct PvrResultThirdPart
        {
            public PsMethodThird method;
            public PsCMD cmd;
            public PsResult result;
            public int serviceId;
        }
    }

    /// <summary>The recorder's control: a channel change is refused while another service records
    /// (the device store's "pvr/recording_service", a service id; empty when nothing records).</summary>
    public class ControlAPI
    {
        private static readonly ControlAPI instance = new ControlAPI();

        public static ControlAPI GetInstance() => instance;

        public int IsChChangeAvailableOnRecording(ulong serviceId, ref bool isAvailable)
        {
            string recording = DeviceStore.GetString("pvr/recording_service");
            isAvailable = recording == "" || recording == serviceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            return 0;
        }
    }

    public static class PvrService
    {
        public static void GetRegisterAPIInstance()
        {
        }
    }

    public static class RegisterAPI
    {
        public delegate void OtherAppCallback(Types.PvrResultThirdPart result, IntPtr userData);

        private static OtherAppCallback callbacks;

        public static int RegisterToOtherAppCb(OtherAppCallback callback, IntPtr userData)
        {
            callbacks += callback;
            return 0;
        }

        public static int UnRegisterToOtherAppCb(OtherAppCallback callback)
        {
            callbacks -= callback;
            return 0;
        }
    }
}
