/*
 * A one-button information popup built on BasePopupView. Its title and message come from the Smart
 * Hub information entry that MsgBoxInfoProvider returns as JSON. Showing and hiding it notify
 * PopupController and add or remove the key handler on the background view. Both the OK button and
 * the Back key go through Close. Close first navigates back and then triggers the event that leads
 * to the Smart Hub page.
 */
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The Smart Hub information popup (PopupType.SmartHubInfoPopup): the web-app service's debug
    /// information with the texts of the Smart Hub information box (MsgBoxInfoProvider); OK or Back
    /// closes it and asks to leave the Smart Hub page.
    /// </summary>
    internal class SmartHubInfoPopup : BasePopupView
    {
        public SmartHubInfoPopup()
        {
            ViewName = "SmartHubInfoPopup";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.SmartHubInfoPopup, null);
            base.ShowView(viewInfo);
            baseBgView.KeyEvent += KeyEventHandler;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.SmartHubInfoPopup);
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            base.HideView(viewInfo);
        }

        protected override void RenderContentView()
        {
            JsonData info = MsgBoxInfoProvider.Instance.GetMsgBoxInfo(CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView);
            // Both texts are read from the "title" and "message" keys of that JSON entry.
            basePopup.TitleText = info["title"].ToString();
            basePopup.MessageText = info["message"].ToString();
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        protected override void SetFocusRule()
        {
            basePopup.FocusedButtonIndex = 0;
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                Close();
            }
        }

        protected override bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            // Only the key-down of Back is handled, so one press runs Close once, not once on down
            // and again on up. Returning true marks the key as consumed. Every other key returns
            // false.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                Close();
                return true;
            }
            return false;
        }

        private void Close()
        {
            // Back runs before the event is triggered, so the popup is being closed when the Smart
            // Hub navigation is requested.
            Router.GetInstance().Back();
            EventMediator.Trigger("EVENT_DEEPLINK_TO_SMARTHUB_VIEW");
        }
    }
}
