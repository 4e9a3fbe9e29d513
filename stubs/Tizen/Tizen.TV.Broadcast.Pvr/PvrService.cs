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

        public struct PvrResultThirdPart
        {
            public PsMethodThird method;
            public PsCMD cmd;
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
