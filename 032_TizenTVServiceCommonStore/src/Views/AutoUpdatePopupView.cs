/*
 * Shows a one-button popup listing, for each device, the memory still needed for auto updates.
 * RenderContentView reads the device_path and need_memory members of each JsonData entry in
 * AutoUpdateViewModel.AutoUpdateCollection and writes one line per entry. Entries that are not
 * JsonData are skipped. OK, the only button, routes back.
 */
using System.Text;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The auto update popup (PopupType.AutoUpdatePopup): titled auto update, it lists the memory
    /// each device still needs for the updates (AutoUpdateViewModel); OK closes it.
    /// </summary>
    internal class AutoUpdatePopupView : BasePopupView
    {
        public AutoUpdatePopupView()
        {
            ViewName = "AutoUpdatePopupView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.AutoUpdatePopup, null);
            base.ShowView(viewInfo);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.AutoUpdatePopup);
            base.HideView(viewInfo);
        }

        protected override void RenderContentView()
        {
            basePopup.TitleText = StoreResources.GetText("COM_AUTO_UPDATE");
            StringBuilder text = new StringBuilder();
            foreach (var item in AutoUpdateViewModel.AutoUpdateCollection.DataList)
            {
                JsonData device = item as JsonData;
                if (device != null)
                {
                    // Each device adds one line made of its path, a colon and space, its needed
                    // memory, and a newline.
                    text.Append(device["device_path"]).Append(": ").Append(device["need_memory"]).Append('\n');
                }
            }
            // The trailing newline after the last line is trimmed; an empty collection leaves an
            // empty message.
            basePopup.MessageText = text.ToString().TrimEnd('\n');
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        protected override void SetFocusRule()
        {
            // Focus goes to OK, the only button.
            basePopup.FocusedButtonIndex = 0;
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only a Clicked event closes the popup; other event types are ignored.
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                Router.GetInstance().Back();
            }
        }
    }
}
