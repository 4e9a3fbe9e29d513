/*
 * Shows the beta-test activation popup: a wide input field for the code plus OK and Cancel
 * buttons. ShowView and HideView report the popup to PopupController and attach or detach the key
 * handlers. HideView also unhooks the field and drops it. On OK with a code that is not empty
 * after trimming, the popup routes back first. It then stores the code in BetaTestDataManager,
 * requests the terms and sends the code to the server for authentication.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The activation code popup of the beta test (PopupType.SettingActivationPopup): Return on the
    /// field opens its keyboard (Return again closes it), Down goes to the buttons. OK with a code
    /// closes the popup over the settings page and asks the store server for the beta app of that
    /// code, after its terms (BetaTestDataManager opens the app's detail when both have come);
    /// Cancel or Back closes it.
    /// </summary>
    internal class ActivationPopupView : BasePopupView
    {
        private InputFieldWide codeField = null;

        public ActivationPopupView()
        {
            ViewName = "ActivationPopupView";
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupShow(CommonDefines.PopupType.SettingActivationPopup, null);
            base.ShowView(viewInfo);
            // HideView removes this same handler, keeping one subscription per show.
            baseBgView.KeyEvent += KeyEventHandler;
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            PopupController.NotifyPopupHide(CommonDefines.PopupType.SettingActivationPopup);
            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            if (codeField != null)
            {
                codeField.KeyEvent -= OnCodeKeyEvent;
                codeField.InputPanelKey -= OnInputPanelKey;
                // With the reference dropped, a later button click reads the code as an empty
                // string.
                codeField = null;
            }
            base.HideView(viewInfo);
        }

        protected override void RenderContentView()
        {
            basePopup.TitleText = StoreResources.GetText("TV_SID_ENTER_ACTIVATION_CODE");
            codeField = new InputFieldWide("C_InputFieldWide_01")
            {
                Name = "ActivationPopupView.Code",
                HintText = StoreResources.GetText("TV_SID_ENTER_ACTIVATION_CODE"),
            };
            codeField.KeyEvent += OnCodeKeyEvent;
            codeField.InputPanelKey += OnInputPanelKey;
            basePopup.AddToCustom(codeField);
        }

        protected override void RenderButtonView()
        {
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
            basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_CANCEL"));
        }

        protected override void SetFocusRule()
        {
            // Focus starts on the code field so Return opens its keyboard straight away.
            FocusManager.Instance.SetCurrentFocusView(codeField);
        }

        private bool OnCodeKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only a key-down Return while the keyboard is hidden is consumed; other keys return
            // false and pass on to other handlers.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && !codeField.InputPanelShown)
            {
                codeField.ShowInputPanel();
                return true;
            }
            return false;
        }

        private void OnInputPanelKey(object sender, string key)
        {
            // Every keyboard key calls StartTimer, restarting it while the user types.
            StartTimer();
            if (key == "Select")
            {
                codeField.HideInputPanel();
            }
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType != PopupBase.EventTypes.Clicked)
            {
                return;
            }
            // Surrounding whitespace is trimmed, so a code of only spaces counts as empty.
            string code = codeField?.Text.Trim() ?? "";
            // OK with no code does nothing and the popup stays; Cancel closes it even when the
            // field is empty.
            if (e.ButtonIndex == 0 && code == "")
            {
                return;
            }
            // Both buttons close the popup first; only OK then sends the requests.
            Router.GetInstance().Back();
            if (e.ButtonIndex == 0)
            {
                // Only the code's length is logged, not the code itself.
                AppsLogger.Log("activation code length = " + code.Length);
                BetaTestDataManager.Instance.tempActivateCode = code;
                BetaTestDataManager.Instance.GetBetaTestTermsData();
                ServerAPI.GetInstance().GetAuthentication(code);
            }
        }
    }
}
