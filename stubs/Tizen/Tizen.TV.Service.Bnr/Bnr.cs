// Stand-in for the backup-and-restore service: a backup is kept in the device store ("bnr/<app id>");
// a restore request (RequestRestore, the wizard host's "bnr restore" input line) reaches the apps'
// trigger callbacks, and an app's Restore answers its response callbacks with the data its backup wrote.
using System;
using System.Collections.Generic;
using Tizen.Applications;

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

        private static readonly Dictionary<int, (string appId, Delegate callback)> subscribers = new Dictionary<int, (string, Delegate)>();
        private static int lastHandle;

        private static ErrorCode Subscribe(string appId, Delegate callback, ref int handle)
        {
            if (callback == null) return ErrorCode.ErrInvalidParameter;
            handle = ++lastHandle;
            subscribers[handle] = (appId, callback);
            return ErrorCode.ErrNone;
        }

        private static ErrorCode Unsubscribe(int handle) => subscribers.Remove(handle) ? ErrorCode.ErrNone : ErrorCode.ErrInvalidParameter;

        public static ErrorCode SubscribeTrigger(string appId, TriggerCallback callback, IntPtr userdata, ref int handle) => Subscribe(appId, callback, ref handle);

        public static ErrorCode UnsubscribeTrigger(int handle) => Unsubscribe(handle);

        public static ErrorCode SubscribeResponse(string appId, ResponseCallback callback, IntPtr userdata, ref int handle) => Subscribe(appId, callback, ref handle);

        public static ErrorCode UnsubscribeResponse(int handle) => Unsubscribe(handle);

        /// <summary>A restore is asked of the TV: every subscribed app hears the trigger.</summary>
        public static void RequestRestore()
        {
            Log.Info("BNR", "restore requested");
            foreach (var subscriber in new List<(string appId, Delegate callback)>(subscribers.Values))
            {
                (subscriber.callback as TriggerCallback)?.Invoke(TriggerCode.Request);
            }
        }
        public static ErrorCode ReportFailure(string appId) => ErrorCode.ErrNone;
        public static ErrorCode ReportSuccess(string appId) => ErrorCode.ErrNone;

        public static ErrorCode Backup(string appId, string data, string option)
        {
            Log.Info("BNR", $"Backup {appId}: {data}");
            DeviceStore.Set("bnr/" + appId, data ?? "");
            foreach (var subscriber in new List<(string appId, Delegate callback)>(subscribers.Values))
            {
                if (subscriber.appId != appId || !(subscriber.callback is ResponseCallback callback)) continue;
                MainLoop.Post(() => { var none = new ResponseData(); callback(ResponseCode.BackupComplete, ref none, IntPtr.Zero); });
            }
            return ErrorCode.ErrNone;
        }

        /// <summary>The app's response callbacks get the data of its last backup (an error 500 when it has none).</summary>
        public static ErrorCode Restore(string appId, string option)
        {
            bool found = DeviceStore.Contains("bnr/" + appId);
            var data = new ResponseData { jsonrsp = DeviceStore.GetString("bnr/" + appId) };
            Log.Info("BNR", $"Restore {appId}: {data.jsonrsp}");
            foreach (var subscriber in new List<(string appId, Delegate callback)>(subscribers.Values))
            {
                if (subscriber.appId != appId || !(subscriber.callback is ResponseCallback callback)) continue;
                MainLoop.Post(() => { var copy = data; callback(found ? ResponseCode.RestoreResponseOk : ResponseCode.Error500, ref copy, IntPtr.Zero); });
            }
            return ErrorCode.ErrNone;
        }
    }
}
