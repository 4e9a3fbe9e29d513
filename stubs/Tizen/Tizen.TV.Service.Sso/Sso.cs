// Stand-in for the sign-in service: not signed in, unless the device store says
// "sso/login_status=1" (a run's STUB_SETTINGS, or a test).
namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        public static int GetLoginStatus() => DeviceStore.GetInt("sso/login_status");

        /// <summary>The package id of the account (sign-in) UI.</summary>
        public static string GetAccountUIApplicationPackageID() => "org.tizen.sso";
    }
}
