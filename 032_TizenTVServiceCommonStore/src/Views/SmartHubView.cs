using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The page of the deep link "smartHubInfo": it has no content of its own and opens the
    /// Smart Hub information popup over it once; closing the popup leaves the store
    /// (PopupController's EVENT_DEEPLINK_TO_SMARTHUB_VIEW exits while this page is current).
    /// </summary>
    internal class SmartHubView : BaseView
    {
        private bool popupShown = false;

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("popupShown = " + popupShown);
            LoadingView.Instance.HideLoading();
            if (!popupShown)
            {
                popupShown = true;
                PopupController.ShowPopup(CommonDefines.PopupType.SmartHubInfoPopup);
            }
        }
    }
}
