/*
 * Runs the add-card screen on top of AddCardOnTVRender. RenderMainLayout takes the render's
 * widgets and wires them; the secure keyboard handlers fill encryptedCardNumber and
 * encryptedSecurityCode; the register button passes those, with the typed expiration date and ZIP
 * code, to the view model. The result returns as this view's own EVENT_REGISTER_PAYMETHOD_READY
 * event and either navigates on or shows an error popup. secureIME and secureInputfield are set
 * only while the keyboard is open.
 */
using System;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Adding a card on the TV. The card number and the security code are typed into the secure
    /// keyboard (Return on the field opens it, Return closes it) and sent as its encrypted packets;
    /// the expiration date and the ZIP code are typed into their fields with the number keys.
    /// </summary>
    internal class AddCardOnTVView : FluxBaseView
    {
        /// <summary>
        /// Built in the constructor with this view's ID, then disposed and set to null in
        /// _DestroyView.
        /// </summary>
        private BillingAddCardOnTVViewModel viewModel;
        private AddCardOnTVRender render;
        private BillingInputFieldStack cardNumberInputfield;
        private BillingInputFieldStack expirationDateInputfield;
        private BillingInputFieldStack securityCodeInputfield;
        private BillingInputFieldStack zipCodeInputfield;
        private BillingButtonText registerButton;
        // The secure keyboard while it is shown, and the field it types into.
        private BillingSecureIMEViewModel secureIME;
        private BillingInputFieldStack secureInputfield;
        /// <summary>
        /// Stays "" until the secure keyboard returns a packet, so registering without using a
        /// field sends an empty string for it.
        /// </summary>
        private string encryptedCardNumber = "";
        private string encryptedSecurityCode = "";

        public AddCardOnTVView()
        {
            BillingLogger.Info("ID: " + viewID);
            // The model is given viewID and the subscription uses the name built from viewID, so
            // only this view receives the result.
            viewModel = new BillingAddCardOnTVViewModel(viewID);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REGISTER_PAYMETHOD_READY", viewID), OnRegisterPaymethodReady);
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            RenderMainLayout();
            // ShowView focuses lastFocusObj, so the first show starts on the card number field.
            lastFocusObj = cardNumberInputfield;
            renderComplete = true;
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // Unsubscribed first so a late result cannot arrive during teardown. The name must
            // match the constructor's exactly, or the handler stays registered.
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REGISTER_PAYMETHOD_READY", viewID), OnRegisterPaymethodReady);
            // An open keyboard is closed while its field still exists, before DestroyMainLayout
            // disposes the render.
            if (null != secureIME)
            {
                CloseSecureIME();
                secureIME = null;
            }
            viewModel.Dispose();
            viewModel = null;
            DestroyMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            ShowMainLayout();
            // After a register attempt lastFocusObj is the register button, so coming back focuses
            // it. The title goes to TtsSetFirstEnterText only when there is a focus target.
            FocusManager.Instance.ClearFocus();
            if (lastFocusObj != null)
            {
                TtsSetFirstEnterText(title.Text);
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        private BillingTextBox title;

        protected override void RenderMainLayout()
        {
            BillingLogger.Start();
            render = new AddCardOnTVRender();
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            title = render.title;
            cardNumberInputfield = render.cardNumberInputfield;
            expirationDateInputfield = render.expirationDateInputfield;
            securityCodeInputfield = render.securityCodeInputfield;
            zipCodeInputfield = render.zipCodeInputfield;
            registerButton = render.registerButton;
            KnoxLayout = render.KnoxLayout;

            title.Text = CommonReosurce.GetTextResource("COM_SID_ADD_CREDIT_DEBIT_CARD");
            // The expiration date and ZIP code use the number pad; the other two fields use the
            // secure keyboard.
            expirationDateInputfield.ImeType = BillingImeType.eImeNumberPad;
            zipCodeInputfield.ImeType = BillingImeType.eImeNumberPad;
            cardNumberInputfield.OnIMEShowEvent += SecureInputfield_OnIMEShowEvent;
            securityCodeInputfield.OnIMEShowEvent += SecureInputfield_OnIMEShowEvent;
            registerButton.ClickedEvent += RegisterButton_OnClickEvent;

            // Only Down moves are set, as a chain from the card number to the register button.
            FocusController.SetNextFocusRule(cardNumberInputfield, View.FocusDirection.Down, expirationDateInputfield);
            FocusController.SetNextFocusRule(expirationDateInputfield, View.FocusDirection.Down, securityCodeInputfield);
            FocusController.SetNextFocusRule(securityCodeInputfield, View.FocusDirection.Down, zipCodeInputfield);
            FocusController.SetNextFocusRule(zipCodeInputfield, View.FocusDirection.Down, registerButton);

            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();
            // The null check makes a second call do nothing. The handlers are detached before the
            // render and its fields are disposed.
            if (null != render)
            {
                cardNumberInputfield.OnIMEShowEvent -= SecureInputfield_OnIMEShowEvent;
                securityCodeInputfield.OnIMEShowEvent -= SecureInputfield_OnIMEShowEvent;
                registerButton.ClickedEvent -= RegisterButton_OnClickEvent;
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        /// <summary>
        /// Return on the card number or security code field opens the secure keyboard. It takes
        /// the focus, and the window's keys go to it until it asks to close.
        /// </summary>
        private void SecureInputfield_OnIMEShowEvent(object sender, OnInputFinishEventArgs e)
        {
            BillingLogger.Start();
            secureInputfield = sender as BillingInputFieldStack;
            // The field that sent Return picks the encryption type: the card number field gets
            // eEncryptCCNumber, and any other field gets the security code type.
            secureIME = new BillingSecureIMEViewModel(secureInputfield == cardNumberInputfield ? EncryptionType.eEncryptCCNumber : EncryptionType.eEncryptCCSecurityCode);
            secureIME.InitRSAInfo();
            secureIME.ShowSecureIME();
            FocusManager.Instance.ClearFocus();
            // Hooked on the window, so keys reach the keyboard while no view has focus.
            Window.Instance.KeyEvent += SecureIME_OnKeyEvent;
        }

        private void SecureIME_OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            // Key-up events, and keys that do not end input, return here; only a key-down that the
            // keyboard marks as closing goes on.
            if (Key.StateType.Down != e.Key.State || !secureIME.ProcessKeyAndIsCloseNeeded(e.Key.KeyPressedName))
            {
                return;
            }
            // Closed first so the window handler is detached before the data is read and later
            // keys return to normal handling.
            CloseSecureIME();
            // The field shows one mark a typed character; the view keeps only the packet.
            string encrypted = secureIME.GetData(out string encryptedString, out int inputStringLen) ? encryptedString : "";
            // Five typed characters give "*****". If GetData reports false, the stored packet is
            // "" while the marks still use inputStringLen.
            secureInputfield.Text = new string('*', inputStringLen);
            if (secureInputfield == cardNumberInputfield)
            {
                encryptedCardNumber = encrypted;
            }
            else
            {
                encryptedSecurityCode = encrypted;
            }
            // Cleared so the next Return builds a new keyboard and _DestroyView skips closing it.
            secureIME = null;
            FocusManager.Instance.SetCurrentFocusView(secureInputfield);
        }

        private void CloseSecureIME()
        {
            // Expects secureIME and secureInputfield to be set; both callers reach here only while
            // the keyboard is open.
            Window.Instance.KeyEvent -= SecureIME_OnKeyEvent;
            secureIME.HideSecureIME();
            secureInputfield.DestroyImeView();
        }

        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            // A number key on the expiration date or ZIP code field is typed into it; digits beyond
            // MaximumLengthOfText are dropped.
            var focused = FocusManager.Instance.GetCurrentFocusView();
            if (Key.StateType.Down == e.Key.State && Utils.InputValidationChecker.IsDigitKey(e.Key.KeyPressedName)
                && (focused == expirationDateInputfield || focused == zipCodeInputfield))
            {
                var inputField = focused as BillingInputFieldStack;
                // With MaximumLengthOfText 4, "122" plus "5" gives "1225". A further digit is
                // dropped but still returns true, so that key never reaches the base handler.
                if (inputField.Text.Length < inputField.MaximumLengthOfText)
                {
                    inputField.Text += e.Key.KeyPressedName;
                }
                return true;
            }
            // Any other key, or a number key on another field, gets the base handling.
            return base.OnKeyEvent(source, e);
        }

        private void RegisterButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            // This way ShowView returns the focus to the button when the view is shown again.
            lastFocusObj = registerButton;
            // The loading indicator stays until OnRegisterPaymethodReady stops it.
            PlayLoading();
            // The expiration date and ZIP code go as typed text; the card number and security code
            // go only as packets.
            viewModel.RegisterPaymethod(encryptedCardNumber, expirationDateInputfield.Text, encryptedSecurityCode, zipCodeInputfield.Text);
        }

        private void OnRegisterPaymethodReady(object obj)
        {
            BillingLogger.Start();
            StopLoading(false);
            // Any Status other than "100000" takes the failure branch.
            if ("100000" == viewModel.Status)
            {
                // Inside a circle flow the stack is cleared to the current level. Otherwise it is
                // cleared to level 1 before purchase with the new card.
                var navigateInfo = new NavigateInfo();
                navigateInfo.FromViewID = ".BillingAddCardOnTVView";
                if (Router.Instance.IsInCircle())
                {
                    navigateInfo.ClearLevel = Router.Instance.GetCurrentStackLevel();
                    navigateInfo.ToViewID = ".BillingCircleEndView";
                }
                else
                {
                    navigateInfo.ClearLevel = 1;
                    navigateInfo.ToViewID = ".BillingPurchaseView";
                    // The new card's ID is passed to the purchase view as Parameter1.
                    navigateInfo.Parameter1 = viewModel.CardId;
                }
                Router.Instance.Navigate(navigateInfo);
            }
            else    // failure
            {
                BillingLogger.Info("Error Status: " + viewModel.Status);
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                // The back key on this popup only hides it, so the view stays with its fields as
                // they were entered.
                popup.PopupBackEvent += RegisterPaymethodFailed_OnBackEvent;
            }
        }

        private void RegisterPaymethodFailed_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            HidePopup(true);
        }
    }
}
