/*
 * Runs the PIN check step of a payment. It shows a PIN entry popup, and when the user submits a
 * PIN it asks the view model for a public key, RSA-encrypts the PIN with that key and sends the
 * Base64 result back for validation. Server replies arrive later through EventMediator callbacks
 * registered in the constructor, so control moves from OnPINPopupEvent to GetPublicKeyReady and
 * then to PINCodeVerifyReady. The owner learns the outcome only through the three public events:
 * success, cancel or failure, or a request to open the QR PIN setup page. The PIN popup, the
 * message popup and the loading indicator each live in one field and are created only when that
 * field is null.
 */
using com.quavilor.tv.CSBilling.Core;
using System.Collections.Generic;
using System.Text;
using System;
using System.Text.Json;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices.ComTypes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using System.Security.Cryptography;
using System.Globalization;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class PayWithPinCheckView
    {
        private BillingPayWithPinCheckViewModel viewModel;
        /// <summary>
        /// Set by Show and cleared by HidePinPopup; PINCodeVerifyReady dereferences it on a wrong
        /// PIN, so it must still be open when a retry is handled.
        /// </summary>
        private BillingPaymentPINPopup pinPopup;
        /// <summary>
        /// The single message popup; the ShowPopup overloads create one only when this is null, and
        /// callers attach their back-event handler to it right afterwards.
        /// </summary>
        private BillingPopup popup;
        private BillingLoading loading;
        /// <summary>
        /// Holds the last submitted PIN between the key request and GetPublicKeyReady, which
        /// encrypts it once the key arrives.
        /// </summary>
        string pinCode = string.Empty;

        public event EventHandler CancelOrFailEvent;
        public event EventHandler SuccessEvent;
        public event EventHandler NavigateToQRSetupPINPageEvent;

        public PayWithPinCheckView()
        {
            viewModel = new BillingPayWithPinCheckViewModel();
            // The handlers stay registered until Dispose removes them, so each instance must be
            // disposed to stop receiving server replies.
            SetEventMediator();
        }

        private void SetEventMediator()
        {
            EventMediator.On("PIN_CODE_GET_PUBLIC_KEY_STATUS_READY", GetPublicKeyReady);
            EventMediator.On("PIN_CODE_VERIFY_STATUS_READY", PINCodeVerifyReady);
        }

        private void UnSetEventMediator()
        {
            EventMediator.Remove("PIN_CODE_GET_PUBLIC_KEY_STATUS_READY", GetPublicKeyReady);
            EventMediator.Remove("PIN_CODE_VERIFY_STATUS_READY", PINCodeVerifyReady);
        }
        /// <summary>
        /// If an earlier check used up all retries, the reset PIN popup replaces PIN entry;
        /// otherwise the PIN popup is created only when none is open, so a second call while it is
        /// shown does nothing.
        /// </summary>
        public void Show()
        {
            BillingLogger.Info($"IsNeedShowResetPinPopup: {PaymentManager.Instance.IsNeedShowResetPinPopup}");
            if (PaymentManager.Instance.IsNeedShowResetPinPopup)
            {
                ShowResetPinPopup();
                return;
            }
            if (null == pinPopup)
            {
                pinPopup = new BillingPaymentPINPopup();
                pinPopup.PINPopupEvent += OnPINPopupEvent;
                pinPopup.ShowPinPopup();
            }
        }

        private void OnPINPopupEvent(object sender, PINPopupEventArgs e)
        {
            BillingLogger.Info("");
            if (e.EventType == PINPopupEventType.Cancel)
            {
                CancelOrFailEvent?.Invoke(this, null);
            }
            else if (e.EventType == PINPopupEventType.NavigateToQRSetupPINPage)
            {
                NavigateToQRSetupPINPageEvent?.Invoke(this, null);
            }
            else if (e.EventType == PINPopupEventType.CheckPINCode)
            {
                // The PIN is kept until the public key arrives, and the loading indicator stays up
                // until one of the reply handlers stops it.
                this.pinCode = e.PinCode;
                PlayLoading();
                viewModel.GetPINCodePublicKey();
            }
        }

        #region PIN Code
        /// <summary>
        /// Called through EventMediator after GetPINCodePublicKey completes. Only status "100000"
        /// counts as success; any other status stops loading and shows the server's result message,
        /// whose back event ends the flow through CheckPINCodeFailed_Event.
        /// </summary>
        private void GetPublicKeyReady(object o)
        {
            BillingLogger.Info("status: " + viewModel.Status);
            if (viewModel.Status == "100000")
            {
                string publicKeyString = viewModel.PublicKey;

                BillingLogger.Info($"pinCode length: {pinCode?.Length ?? 0}");

                try
                {
                    // If the key cannot be parsed, the helper returns null, the null-conditional
                    // skips Encrypt, and Convert.ToBase64String throws on the null array, so the
                    // catch still requests validation, with an empty string.
                    byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(pinCode);
                    RSACryptoServiceProvider rsaForEncrypt = BillningPayWithPinCheckView_EncryptPinCode(publicKeyString);
                    string encryptedText = Convert.ToBase64String(rsaForEncrypt?.Encrypt(inputBytes, RSAEncryptionPadding.Pkcs1));
                    rsaForEncrypt?.Dispose();
                    BillingLogger.Info($"encryptedText length: {encryptedText.Length}");
                    viewModel.PinValidate(encryptedText);
                }
                catch (Exception e)
                {
                    BillingLogger.Info($"Encrypt failed! ex: {e}");
                    viewModel.PinValidate("");
                }
            }
            else
            {
                BillingLogger.Err("Get Public Key Failed!");
                StopLoading();
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", (CultureInfo)null), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += CheckPINCodeFailed_Event;
            }
        }

        /// <summary>
        /// Parses a Base64 DER-encoded X.509 public key and returns a provider loaded with its RSA
        /// modulus and exponent, or null when an expected tag or length form does not match. The
        /// reader walks the structure in a fixed order: outer SEQUENCE, the 15-byte algorithm
        /// identifier, BIT STRING, its unused-bits byte, inner SEQUENCE, then the modulus and
        /// exponent INTEGERs. Invalid Base64 throws from Convert.FromBase64String instead of
        /// returning null.
        /// </summary>
        static internal RSACryptoServiceProvider BillningPayWithPinCheckView_EncryptPinCode(string publicKeyString)
        {
            // encoded OID sequence for  PKCS #1 rsaEncryption szOID_RSA_RSA = "1.2.840.113549.1.1.1"
            byte[] seqOid = { 0x30, 0x0D, 0x06, 0x09, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x01, 0x01, 0x01, 0x05, 0x00 };
            // This initial array is replaced by the ReadBytes result below; it only gives the
            // variable a value.
            byte[] seq = new byte[15];

            // Convert the Base64 Key from a String to a byte[]
            byte[] x509pubickey = Convert.FromBase64String(publicKeyString);

            // Binary Reader
            MemoryStream mem = new MemoryStream(x509pubickey);
            BinaryReader binaryReader = new BinaryReader(mem);
            ushort twobytes = 0;
            try
            {
                // ReadUInt16 reads little-endian, so 0x8130 matches the bytes 0x30 0x81, a
                // SEQUENCE followed by one length byte to skip, and 0x8230 matches 0x30 0x82,
                // followed by two; any other lead pair returns null.
                twobytes = binaryReader.ReadUInt16();
                if (twobytes == 0x8130)
                {
                    binaryReader.ReadByte();
                }
                else if (twobytes == 0x8230)
                {
                    binaryReader.ReadInt16();
                }
                else
                {
                    return null;
                }

                // ReadBytes returns fewer bytes at the end of the stream, and the length check in
                // CompareBytearrays then fails, so a truncated key returns null.
                seq = binaryReader.ReadBytes(15);
                if (!CompareBytearrays(seq, seqOid))
                {
                    return null;
                }

                twobytes = binaryReader.ReadUInt16();

                // Same pattern for the BIT STRING tag 0x03 with one or two length bytes.
                if (twobytes == 0x8103)
                {
                    binaryReader.ReadByte();
                }
                else if (twobytes == 0x8203)
                {
                    binaryReader.ReadInt16();
                }
                else
                {
                    return null;
                }

                // The BIT STRING's unused-bits count must be zero before the embedded key bytes.
                if (binaryReader.ReadByte() != 0x00)
                {
                    return null;
                }

                // The inner SEQUENCE uses the same accepted length forms as the outer one.
                twobytes = binaryReader.ReadUInt16();
                if (twobytes == 0x8130)
                {
                    binaryReader.ReadByte();
                }
                else if (twobytes == 0x8230)
                {
                    binaryReader.ReadInt16();
                }
                else
                {
                    return null;
                }
                twobytes = binaryReader.ReadUInt16();

                byte lowbyte = 0x00;
                byte highbyte = 0x00;

                // Modulus INTEGER tag 0x02 with one or two length bytes, rebuilt from lowbyte and
                // highbyte. For example, the bytes 0x02 0x82 0x01 0x01 give highbyte 1 and lowbyte
                // 1, so modsize is 257 on a little-endian host.
                if (twobytes == 0x8102)
                {
                    lowbyte = binaryReader.ReadByte();
                }
                else if (twobytes == 0x8202)
                {
                    highbyte = binaryReader.ReadByte();
                    lowbyte = binaryReader.ReadByte();
                }
                else
                {
                    return null;
                }

                byte[] modint = { lowbyte, highbyte, 0x00, 0x00 };
                int modsize = BitConverter.ToInt32(modint, 0);

                // A leading 0x00 keeps a DER INTEGER positive; it is skipped and left out of the
                // modulus, so 257 becomes 256 bytes, a 2048-bit key.
                if (binaryReader.PeekChar() == 0x00)
                {
                    binaryReader.ReadByte();
                    modsize -= 1;
                }

                byte[] modulus = binaryReader.ReadBytes(modsize);

                // The exponent INTEGER must follow at once with a single length byte, for example
                // 0x02 0x03 and then three exponent bytes.
                if (binaryReader.ReadByte() != 0x02)
                {
                    return null;
                }

                int expbytes = (int)binaryReader.ReadByte();
                byte[] exponent = binaryReader.ReadBytes(expbytes);

                // create rsa with key
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                RSAParameters rsaKeyInfo = new RSAParameters
                {
                    Modulus = modulus,
                    Exponent = exponent
                };
                rsa.ImportParameters(rsaKeyInfo);

                return rsa;
            }
            finally
            {
                // Runs on every return path, including the null returns; closing the reader also
                // closes the memory stream under it.
                binaryReader.Close();
                binaryReader.Dispose();
                binaryReader = null;
            }
        }

        /// <summary>
        /// True only when both arrays have the same length and equal bytes at every index; used to
        /// match the algorithm identifier exactly.
        /// </summary>
        static internal bool CompareBytearrays(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            int i = 0;
            foreach (byte c in a)
            {
                if (c != b[i])
                {
                    return false;
                }
                i++;
            }

            return true;
        }

        /// <summary>
        /// Called through EventMediator after PinValidate. On status "100000" the view model's
        /// retry counters pick the next screen: a correct PIN hides everything and raises
        /// SuccessEvent, a wrong PIN below the limit keeps the popup open for another try, and
        /// reaching the limit switches to the reset PIN popup. Other statuses show the server
        /// message and end in CancelOrFailEvent once it is dismissed. int.Parse throws if either
        /// count is not numeric.
        /// </summary>
        private void PINCodeVerifyReady(object o)
        {
            BillingLogger.Info("status: " + viewModel.Status);
            if (viewModel.Status == "100000")
            {
                bool isPINValid = viewModel.IsPinIdentical;
                int maxRetryCnt = int.Parse(viewModel.MaxRetryCount, CultureInfo.InvariantCulture);
                int retryCnt = int.Parse(viewModel.RetryCount, CultureInfo.InvariantCulture);

                BillingLogger.Info($"isPINValid: {isPINValid}, maxRetryCnt: {maxRetryCnt}, retryCnt: {retryCnt}");
                if (isPINValid)
                {
                    BillingLogger.Info("pin is valid~");
                    StopLoading();
                    HidePinPopup();
                    SuccessEvent?.Invoke(this, null);
                }
                else
                {
                    if (retryCnt < maxRetryCnt)
                    {
                        //pop up info and retry until reach the max retry count
                        StopLoading();

                        pinPopup.TitleText = CommonReosurce.GetTextResource("TV_SID_BILLING_INVALID_PAYMENT_PIN", (CultureInfo)null);

                        // The first failure shows a generic retry message; later ones show the
                        // attempts left, for example MaxRetryCount "5" and RetryCount "3" give
                        // "2".
                        if (retryCnt == 1)
                        {
                            pinPopup.PINMessageText.Text = CommonReosurce.GetTextResource("COM_LFD_SID_PENSEE_ENTER_PIN_INCORRECT_TRY", (CultureInfo)null);
                        }
                        else
                        {
                            pinPopup.PINMessageText.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_THE_PIN_YOU_ENTERED_IS_INCORRECT_YOU_HAVE_ATTEMPTS_LEFT", (CultureInfo)null).
                                                            Replace("{0}", (maxRetryCnt - retryCnt).ToString());
                        }
                        // Resets the input position and the entered digits, speaks the new message
                        // through TTS and returns focus to the PIN field so the user can type
                        // again.
                        pinPopup.PreInputPINIndex = 0;

                        string strTts = "";
                        strTts = TtsUtil.ConcatTtsText(strTts, pinPopup.PINMessageText.Text);
                        TtsWrapper.Instance.Play(strTts, false);
                        pinPopup.UpdateLayout();
                        pinPopup.PIN.ResetPins();
                        FocusManager.Instance.SetCurrentFocusView(pinPopup.PIN);
                    }
                    else
                    {
                        //hide pin popup, and show empty pin popup which the pin emit by server has been delete
                        BillingLogger.Info("hide pin popup then show normal reset pin popup");
                        // This flag makes later Show calls open the reset popup directly instead
                        // of PIN entry.
                        PaymentManager.Instance.IsNeedShowResetPinPopup = true;
                        StopLoading();
                        HidePinPopup();
                        ShowResetPinPopup();
                    }
                }
            }
            else
            {
                BillingLogger.Err("Verify PIN Code Failed!");
                StopLoading();
                HidePinPopup();
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", (CultureInfo)null), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += CheckPINCodeFailed_Event;
            }
        }

        /// <summary>
        /// Back handler for the server error popups; any button or back action closes the popup and
        /// reports cancel or failure.
        /// </summary>
        void CheckPINCodeFailed_Event(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            HidePopup();
            CancelOrFailEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Asks the user to set a new PIN: button 1 leads to the QR setup page, and button 2 or
        /// back cancels. The message text is also sent as a KPI event before the popup appears.
        /// </summary>
        private void ShowResetPinPopup()
        {
            BillingLogger.Info("");
            string title = CommonReosurce.GetTextResource("COM_SID_RESET_PAYMENT_PIN", (CultureInfo)null);
            string descritpion = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_YOUR_PAYMENT_PIN_HAS_BEEN_DELETED_AFTER_BEING_ENTERED_INCORRECTLY_5_TIMES_PLEASE_SET_UP_A_NEW_PI", (CultureInfo)null);

            // add for 2024 KPI popup appear
            BillingKPILog.Instance.SetQRPopupMsg(descritpion);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.QRCODE_POPUP);

            ShowPopup(title, descritpion, BillingTextResources.TextResources.Resources.COM_SID_RESET_PAYMENT_PIN, BillingTextResources.TextResources.Resources.COM_SID_CANCEL);
            popup.PopupBackEvent += ShowResetPinPopup_OnButtonClickEvent;
        }

        private void ShowResetPinPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info("");
            HidePopup();
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                NavigateToQRSetupPINPageEvent?.Invoke(this, null);
            }
            else if (e.BackType == PopupBackEventType.Button2Click || e.BackType == PopupBackEventType.BackTriggerClick)
            {
                CancelOrFailEvent?.Invoke(this, null);
            }
        }

        #endregion

        /// <summary>
        /// Removes the EventMediator handlers before viewModel is set to null, so a late server
        /// reply cannot reach a handler that reads viewModel.
        /// </summary>
        public void Dispose()
        {
            BillingLogger.Info("");
            StopLoading();
            CancelOrFailEvent = null;
            SuccessEvent = null;
            NavigateToQRSetupPINPageEvent = null;
            UnSetEventMediator();
            HidePinPopup();
            HidePopup();

            viewModel.Dispose();
            viewModel = null;
        }

        #region Common
        private void ShowPopup(string title, string description, string btn1Text, string btn2Text)
        {
            BillingLogger.Info("");
            if (null == popup)
            {
                popup = new BillingPopup("P_PopupBasicBottom_01");
                popup.ShowPopup(title, description, btn1Text, btn2Text);
            }
        }

        /// <summary>
        /// Message popup with one button. A popUpTitleYN of "Y" selects the basic layout with a
        /// title; any other value selects the small layout and drops the title. feedbackReturnMode
        /// and needAutoHideTimer are passed on to BillingPopup unchanged.
        /// </summary>
        protected void ShowPopup(string title, string description, string btnText, int feedbackReturnMode = 1, bool needAutoHideTimer = true
            , string popUpTitleYN = "Y")
        {
            BillingLogger.Info("popUpTitleYN: " + popUpTitleYN);
            if (null == popup)
            {
                if (popUpTitleYN == "Y")
                {
                    popup = new BillingPopup("P_PopupBasicBottom_01");
                    popup.ShowPopup(title, description, btnText, feedbackReturnMode, needAutoHideTimer);
                }
                else
                {
                    popup = new BillingPopup("P_PopupSmallBottom_01");
                    popup.ShowPopup("", description, btnText, feedbackReturnMode, needAutoHideTimer);
                }
            }
        }

        private void HidePopup()
        {
            if (null != popup)
            {
                popup.HidePopup();
                popup = null;
            }
        }

        /// <summary>
        /// Unsubscribes before hiding so the popup cannot raise PINPopupEvent into this view
        /// afterwards, then clears the field so Show can create a new popup.
        /// </summary>
        private void HidePinPopup()
        {
            BillingLogger.Info("");
            if (pinPopup != null)
            {
                pinPopup.PINPopupEvent -= OnPINPopupEvent;
                pinPopup.HidePinPopup();
                pinPopup = null;
            }
        }

        /// <summary>
        /// Created only when none is running, so repeated calls while waiting show a single
        /// indicator; StopLoading clears the field so the next request can start another.
        /// </summary>
        protected void PlayLoading()
        {
            if (null == loading)
            {
                loading = new BillingLoading("C_Loading_01");
                loading.PlayLoading();
            }
        }

        protected void StopLoading()
        {
            if (null != loading)
            {
                loading.StopLoading();
                loading = null;
            }
        }
        #endregion
    }
}
