/*
 * Defines how the process ends, with eExitNoReturn as an alias of eExitDeeplinkNoCallback at value
 * three. Also defines the contract a view implements: lifecycle steps that each take an optional
 * NavigateInfo, a rotation hook, and popups for exit, version, sign-out and network, server or TV
 * errors.
 */
namespace com.quavilor.tv.CSBilling
{
    public enum ExitType
    {
        eExitNull = 0,
        eExitPurchase,
        eExitDeeplinkCallback,
        eExitDeeplinkNoCallback,
        eExitNoReturn = eExitDeeplinkNoCallback,
    }


    public interface IBaseView
    {
        void RenderView(object parentView, NavigateInfo navigateInfo = null);
        void DestroyView(NavigateInfo navigateInfo = null);
        void ShowView(NavigateInfo navigateInfo = null);
        void HideView(NavigateInfo navigateInfo = null);
        void PauseView(NavigateInfo navigateInfo = null);
        void ResumeView(NavigateInfo navigateInfo = null);
        void OnRotationChanged();

        void ShowExitPopup();

        void ShowVersionPopup(string Content);

        void ShowAccountSignOutPopup();

        void ShowUndefinedNetworkErrorPopup(string res);

        void ShowNetworkNotConnectedPopup();

        void ShowNetworkUnavailablePopup();

        void ShowWifiTryConnectedPopup();

        void ShowServerUnderMaintenancePopup();

        void ShowRecoverableTVErrorPopup();

    }
}
