// Stand-in for the sign-in service's login states (Sso.GetLoginStatus).
namespace Tizen.TV.Service.Sso
{
    public enum SsoLoginStatus
    {
        Logout = 0,
        Login = 1,
    }
}
