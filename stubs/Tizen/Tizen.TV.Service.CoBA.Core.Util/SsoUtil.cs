// Stand-in for the CoBA core's sign-in helper: signed in when the device store says
// "sso/login_status=1"; sign-in is enforced when it says "sso/enforce_login=true".
namespace Tizen.TV.Service.CoBA.Core.Util
{
    public static class SsoUtil
    {
        public static bool CheckEnforceLogin() => DeviceStore.GetBool("sso/enforce_login");

        public static bool IsLogin() => DeviceStore.GetInt("sso/login_status") == 1;
    }
}
