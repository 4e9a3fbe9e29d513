/*
 * A one-button popup built on BasePopupView. It tells PopupController when it is shown and when it
 * is hidden. While it is shown it listens for keys on the background view. Its content is the
 * "qrcodeUrl" parameter it was opened with, shown as plain text.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The review popup of a beta app (PopupType.QrCodePopup, from BetaTestDataManager.ReviewBetaApp):
    /// the review address (its "qrcodeUrl" parameter, the page's URL with the token) for a phone to
    /// open; Close or Back closes it.
    /// </summary>
    internal class QrCodePopupView : BasePopupView
    {
        public QrCodePopupView()
        {
            ViewName = "QrCodePopupView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.QrCodePopup, null);
            base.ShowView(viewInfo);
            // HideView removes this same handler, so each show and hide pair adds and then removes
            // exactly one subscription.
            baseBgView.KeyEvent += KeyEventHandler;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.QrCodePopup);
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            base.HideView(viewInfo);
        }

        protected override void RenderContentView()
        {
            basePopup.TitleText = StoreResources.GetText(StoreResources.STR_ID.DREAM_SAPPS_BUTTON_REVIEWS_7);
            // A missing parameter dictionary, a missing key or a null value all give an empty text
            // instead of an exception.
            string url = para.Param != null && para.Param.ContainsKey("qrcodeUrl") && para.Param["qrcodeUrl"] != null ? para.Param["qrcodeUrl"].ToString() : "";
            basePopup.AddToCustom(new TextBox { Name = "QrCodePopupView.Url", Text = url });
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("COM_SID_CLOSE"));
        }

        protected override void SetFocusRule()
        {
            // Index 0 is the only button that RenderButtonView creates.
            basePopup.FocusedButtonIndex = 0;
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only Clicked events close the popup, and they do so through the router's Back.
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                Router.GetInstance().Back();
            }
        }
    }
}
