// Stand-in for the sign-in service: not signed in, unless the device store says
// "sso/login_status=1" (a run's STUB_SETTINGS, or a test). The login id and user icon are
// "sso/login_id" and "sso/user_icon"; a change of "sso/login_status" reaches the login-state
// subscribers. The account view is a request to the sign-in app, written to standard error; as
// nothing is launched, it closes at once and its callback comes on the main loop.
using System;

namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        public enum LoginState
        {
            LOGOUT = 0,
            LOGIN = 1,
        }

        public enum ShowResult
        {
            SHOW_SUCCESS = 0,
            SHOW_FAIL = -1,
        }

        public enum GetInfoResult
        {
            GET_INFO_SUCCESS = 0,
            GET_INFO_FAIL = -1,
        }

        public delegate void ShowCallback(IntPtr userData, int success, int state);

        public delegate void SubscribeLoginStateCallback(IntPtr userData, int result, LoginState state, string account, string userIcon);

        /// <summary>The account's GUID ("sso/guid").</summary>

        public static string GetGuid() => DeviceStore.GetString("sso/guid");


        public static int GetLoginStatus() => DeviceStore.GetInt("sso/login_status");

        /// <summary>The signed-in account ("sso/user_id", "sso/user_name", "sso/user_icon", "sso/login_id").</summary>
        public static int GetAccountNumber() => DeviceStore.GetInt("sso/account_number");

        public static bool CheckTemporaryLogoutCondition() => DeviceStore.GetBool("sso/temporary_logout");

        public static bool CheckEnforceLoginCondition() => DeviceStore.GetBool("sso/enforce_login");

        /// <summary>The signed-in account ("sso/user_id", "sso/user_name", "sso/user_icon").</summary>
        public static int GetLoginInfo(out LoginInfo info)
        {
            info = new LoginInfo
            {
                UserId = DeviceStore.GetString("sso/user_id"),
                UserName = DeviceStore.GetString("sso/user_name"),
                UserIcon = DeviceStore.GetString("sso/user_icon"),
                LoginId = DeviceStore.GetString("sso/login_id"),
            };
            return (int)GetInfoResult.GET_INFO_SUCCESS;
        }

        public struct LoginInfo
        {
            public string UserId;
            public string UserName;
            public string UserIcon;
            public string LoginId;
        }

        /// <summary>The package id of the account (sign-in) UI.</summary>
        public static string GetAccountUIApplicationPackageID() => "org.tizen.sso";

        private static readonly global::System.Collections.Generic.List<Action<string>> watchers = new global::System.Collections.Generic.List<Action<string>>();

        public static int SubscribeLoginState(SubscribeLoginStateCallback callback, IntPtr userData)
        {
            Action<string> watcher = key =>
            {
                var state = GetLoginStatus() != 0 ? LoginState.LOGIN : LoginState.LOGOUT;
                callback(userData, 0, state, DeviceStore.GetString("sso/login_id"), DeviceStore.GetString("sso/user_icon"));
            };
            watchers.Add(watcher);
            DeviceStore.Watch("sso/login_status", watcher);
            return 0;
        }

        public static int UnsubscribeLoginState()
        {
            foreach (var watcher in watchers) DeviceStore.Unwatch("sso/login_status", watcher);
            watchers.Clear();
            return 0;
        }

        public static int ShowAccountView(string appId, ShowCallback callback)
        {
            Log.Write("I", "APPCONTROL", "launch sign-in account view caller=" + appId);
            if (callback != null) Tizen.Applications.MainLoop.Post(() => callback(IntPtr.Zero, (int)ShowResult.SHOW_SUCCESS, GetLoginStatus()));
            return (int)ShowResult.SHOW_SUCCESS;
        }

    }
}
