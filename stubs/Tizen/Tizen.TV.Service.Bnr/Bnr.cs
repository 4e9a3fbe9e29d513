// Stand-in for the backup-and-restore service: no backup is kept and no restore is requested.
using System;

namespace Tizen.TV.Service.Bnr
{
    public static class Bnr
    {
        public enum ErrorCode { ErrNone = 0, ErrInvalidParameter = -1, ErrOperationFailed = -2 }
        public enum TriggerCode { Request, Cancel }
        public enum ResponseCode { BackupComplete, RestoreResponseOk, Error500, Error503 }

        public struct ResponseData
        {
            public string jsonrsp;
        }

        public delegate void AsyncInitCallback(ErrorCode errorCode, IntPtr userdata);
        public delegate void TriggerCallback(TriggerCode trigger);
        public delegate void ResponseCallback(ResponseCode response, ref ResponseData respdata, IntPtr userdata);

        public static ErrorCode InitializeAsync(string appId, string productType, IntPtr userdata, AsyncInitCallback callback)
        {
            Log.Info("BNR", $"InitializeAsync {appId} {productType}");
            callback?.Invoke(ErrorCode.ErrNone, userdata);
            return ErrorCode.ErrNone;
        }

        public static ErrorCode Finalize(string appId) => ErrorCode.ErrNone;

        public static ErrorCode SubscribeTrigger(string appId, TriggerCallback callback, IntPtr userdata, ref int handle)
        {
            handle = 1;
            return ErrorCode.ErrNone;
        }

        public static ErrorCode UnsubscribeTrigger(int handle) => ErrorCode.ErrNone;

        public static ErrorCode SubscribeResponse(string appId, ResponseCallback callback, IntPtr userdata, ref int handle)
        {
            handle = 1;
            return ErrorCode.ErrNone;
        }

        public static ErrorCode UnsubscribeResponse(int handle) => ErrorCode.ErrNone;
        public static ErrorCode ReportFailure(string appId) => ErrorCode.ErrNone;
        public static ErrorCode ReportSuccess(string appId) => ErrorCode.ErrNone;

        public static ErrorCode Backup(string appId, string data, string option)
        {
            Log.Info("BNR", $"Backup {appId}: {data}");
            return ErrorCode.ErrNone;
        }

        public static ErrorCode Restore(string appId, string option) => ErrorCode.ErrNone;
    }
}
