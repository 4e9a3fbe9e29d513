// Stand-in for the sign-in service: not signed in, unless the device store says
// "sso/login_status=1" (a run's STUB_SETTINGS, or a test).
namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        public static int GetLoginStatus() => DeviceStore.GetInt("sso/login_status");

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
            };
            return 0;
        }

        public struct LoginInfo
        {
            public string UserId;
            public string UserName;
            public string UserIcon;
        }

        /// <summary>The package id of the account (sign-in) UI.</summary>
        public static string GetAccountUIApplicationPackageID() => "org.tizen.sso";
    }
}
