using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The edit-mode row of the system (partial UI) list. The menu view tells it to show the toast
    /// that the list is still being prepared.
    /// </summary>
    internal class SystemEditNListLayerView : EditModeNListLayerView
    {
        public SystemEditNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
        }

        public void ShowToastPopup()
        {
            FSLogger.InfoC("ShowToastPopup");
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_TOAST_POPUP, new ViewEventArgs("ShowToastPopup", "TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER"));
        }
    }
}
