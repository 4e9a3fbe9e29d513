using Tizen.Applications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public enum SsoLoginType
    {
        SIGN_OUT = 0,
        SIGN_IN = 1,
    }

    /// <summary>
    /// The TV account (sign-in) state, and the sign-in page for an app that needs it.
    /// </summary>
    public class SSOWrapper
    {
        private static string appId = "";
        private static string appIcon = "";
        private static string appTitle = "";
        private static string appSize = "";
        private static bool usbInstall = false;
        private static FluxViewEx lastFocus = null;

        public static void Init()
        {
            AppsLogger.Log("login state = " + GetSSOLoginState());
        }

        /// <summary>0 when signed out, else signed in.</summary>
        public static int GetSSOLoginState()
        {
            return Tizen.TV.Service.Sso.Sso.GetLoginStatus() == 0 ? (int)SsoLoginType.SIGN_OUT : (int)SsoLoginType.SIGN_IN;
        }

        /// <summary>Remembers the app the sign-in page is opened for.</summary>
        public static void SaveAppInfo(string id, string icon, string title, string size, bool isUsbInstall, FluxViewEx focus)
        {
            appId = id;
            appIcon = icon;
            appTitle = title;
            appSize = size;
            usbInstall = isUsbInstall;
            lastFocus = focus;
        }

        /// <summary>Opens the TV's sign-in page for the saved app.</summary>
        public static void ShowSSOPopup()
        {
            AppsLogger.Log("appId = " + appId);
            var request = new AppControl
            {
                ApplicationId = Tizen.TV.Service.Sso.Sso.GetAccountUIApplicationPackageID(),
                Operation = AppControlOperations.Default,
            };
            request.ExtraData.Add("appId", appId ?? "");
            request.ExtraData.Add("appIcon", appIcon ?? "");
            request.ExtraData.Add("appTitle", appTitle ?? "");
            AppControl.SendLaunchRequest(request);
        }
    }
}
