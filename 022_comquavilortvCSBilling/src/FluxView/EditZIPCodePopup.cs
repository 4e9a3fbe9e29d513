/*
 * A bottom popup that lets the user type a ZIP code for one card, checks it and then saves it
 * through a view model, reporting each outcome through PopupBackEvent. The constructor makes a
 * per-instance view ID, subscribes to the view model's "ready" events under that ID, and builds a
 * dimmed full-screen layer and root layout, but shows nothing; ShowPopup then builds the input
 * field and attaches the popup. Clicking Done calls VerifyZIPCode. A verify result with status
 * "100000" triggers UpdateZIPCode, and the update result becomes a Success, Fail or
 * ZipcodeUnavailable event. HidePopup detaches the popup and disposes it, and the Dispose override
 * tears down the layer.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /**
    Event args of Billing EditZIPCodePopupPopup BackEvent.
    */
    public class EditZIPCodePopupPopupBackEventArgs : EventArgs
    {
        /// <summary>
        /// Only the type is required; the other fields default to empty strings, and PopUpTitleYN
        /// defaults to "Y". Cancel, Processing and the verify-failure path pass just the type.
        /// </summary>
        public EditZIPCodePopupPopupBackEventArgs( EditZIPCodePopupPopupBackEventType type, string zipCode = "",  string failTitle = "",
                                                   string failMsg = "", string status = "", string popUpTitleYN = "Y" )
        {
            BackType = type;
            ZipCode = zipCode;
            FailTitle = failTitle;
            FailMsg = failMsg;
            Status = status;
            PopUpTitleYN = popUpTitleYN;
        }

        public EditZIPCodePopupPopupBackEventType BackType { get; set; }
        public string ZipCode { get; set; }
        public string FailTitle { get; set; }
        public string FailMsg { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Filled from the view model only when an update fails; otherwise it keeps the "Y"
        /// default.
        /// </summary>
        public string PopUpTitleYN { get; set; }
    }

    /**
    EditZIPCodePopupPopup component.
    */
    public class EditZIPCodePopup : PopupBottom
    {
        /// <summary>
        /// Raised with Cancel (Back key or second button), Processing (Done clicked, before
        /// verification), Success, Fail or ZipcodeUnavailable.
        /// </summary>
        public event EventHandler<EditZIPCodePopupPopupBackEventArgs> PopupBackEvent;

        /// <summary>
        /// A new GUID per instance, appended to the event names so each popup receives only its own
        /// view model's results.
        /// </summary>
        private readonly string viewID = "";
        private readonly BillingEditZIPCodeViewModel viewModel;
        /// <summary>
        /// Starts as the value given to ShowPopup, which is also shown as the hint. Typing, Done
        /// and input-done overwrite it with the field text. It is passed to UpdateZIPCode and
        /// returned in update results.
        /// </summary>
        private string zipCode = "";
        private string cardId = "";

        private BillingInputFieldStack inputField;
        private Layout custom;
        private Layer layer;
        private RootLayout rootLayout;

        /// <summary>
        /// Shows nothing by itself; ShowPopup must be called afterwards, because inputField and
        /// custom stay null until then.
        /// </summary>
        public EditZIPCodePopup(string cardId) : base("P_PopupBasicBottom_01")
        {
            viewID = Guid.NewGuid().ToString();
            BillingLogger.Info("viewID = " + viewID);

            viewModel = new BillingEditZIPCodeViewModel(viewID);
            this.cardId = cardId;
            // Both subscriptions are made here, before any VerifyZIPCode call, so a result cannot
            // arrive unheard.
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_VERIFY_ZIP_CODE_READY", viewID), OnVerifyZIPCodeReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_UPDATE_ZIP_CODE_READY", viewID), OnUpdateZIPCodeReady);
            base.KeyEvent += OnKeyEvent;
            base.ButtonEvent += OnClickedEvent;

            layer = new Layer();
            // The layer consumes touch and hover so pointer input does not reach views beneath the
            // popup.
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);

            Window.Instance.AddLayer(layer);
            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // Dims the whole screen behind the popup; rootLayout fills the layer and aligns the
            // popup to the bottom centre.
            rootLayout.ThemeBackgroundColorChip = "CC_Dim50";
            rootLayout.LayoutParam.Align = Aligns.BottomCenter;
            rootLayout.WheelEvent += OnWheelEvent;
        }

        /// <summary>
        /// Returning true consumes wheel events so they do not move focus behind the popup.
        /// </summary>
        private bool OnWheelEvent(object source, View.WheelEventArgs e)
        {
            BillingLogger.Start();

            /// Comsume focus move event
            return true;
        }

        /// <summary>
        /// Runs when verification finishes. Only the status string "100000" continues to
        /// UpdateZIPCode, using the stored cardId and zipCode. Any other status ends the flow at
        /// once with ZipcodeUnavailable and no title or message.
        /// </summary>
        private void OnVerifyZIPCodeReady(object obj)
        {
            BillingLogger.Start();

            if( "100000" == viewModel.Status )
            {
                viewModel.UpdateZIPCode( cardId, zipCode );
            }
            else
            {
                PopupBackEvent?.Invoke( this, new EditZIPCodePopupPopupBackEventArgs(
                                        EditZIPCodePopupPopupBackEventType.ZipcodeUnavailable  ) );
            }
        }

        /// <summary>
        /// Runs when the update finishes. Status "100000" reports Success with the saved zipCode.
        /// Otherwise IsZipcodeUnavailable picks ZipcodeUnavailable or Fail, and the view model's
        /// title, message, status and PopUpTitleYN go to the subscriber.
        /// </summary>
        private void OnUpdateZIPCodeReady(object obj)
        {
            BillingLogger.Start();

            if( "100000" == viewModel.Status )
            {
                PopupBackEvent?.Invoke( this, new EditZIPCodePopupPopupBackEventArgs(
                                        EditZIPCodePopupPopupBackEventType.Success, zipCode ) );
            }
            else
            {
                EditZIPCodePopupPopupBackEventType type = viewModel.IsZipcodeUnavailable ?
                                                            EditZIPCodePopupPopupBackEventType.ZipcodeUnavailable :
                                                            EditZIPCodePopupPopupBackEventType.Fail;

                PopupBackEvent?.Invoke( this, new EditZIPCodePopupPopupBackEventArgs(
                                        type, zipCode, viewModel.ResultTitle, viewModel.Result,
                                        viewModel.Status, viewModel.PopUpTitleYN ) );
            }
        }

        /// <summary>
        /// The Disposed check makes repeated calls return early. The verify subscription is removed
        /// for any dispose type. Only explicit disposal detaches handlers and frees views, each
        /// child before its parent: input field, custom layout, root layout, then the window layer.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Start();

            if (Disposed)
            {
                return;
            }

            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_VERIFY_ZIP_CODE_READY", viewID), OnVerifyZIPCodeReady);

            if (type == DisposeTypes.Explicit)
            {
                PopupBackEvent = null;
                base.KeyEvent -= OnKeyEvent;
                base.ButtonEvent -= OnClickedEvent;

                if (custom != null)
                {
                    // The input field is taken out of the custom layout and its three handlers
                    // detached before it is disposed.
                    if (inputField != null)
                    {
                        custom.Remove(inputField);
                        inputField.OnInputDoneEvent -= InputField_OnInputDoneEvent;
                        inputField.OnIMEShowEvent -= InputField_OnIMEShowEvent;
                        inputField.TextChanged -= InputField_TextChanged;
                        inputField.Dispose();
                        inputField = null;
                    }

                    base.RemoveFromCustom(custom);
                    custom.Dispose();
                    custom = null;
                }

                if (layer != null)
                {
                    if (rootLayout != null)
                    {
                        rootLayout.ThemeBackgroundColorChip = "CC_BG200";
                        rootLayout.WheelEvent -= OnWheelEvent;
                        layer.Remove(rootLayout);
                        rootLayout.Dispose();
                        rootLayout = null;
                    }

                    // The layer is removed from the window only after its root layout has been
                    // removed and disposed.
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Null before ShowPopup and again after explicit disposal.
        /// </summary>
        public BillingInputFieldStack ZipCodeInputField => inputField;

        /// <summary>
        /// Needs ShowPopup to have run first, since inputField is used without a null check. It
        /// recolours the label with a point colour chip; the BackSpace and digit paths restore the
        /// basic chip only when the label equals the not-recognized text.
        /// </summary>
        public void ChangeInputFieldLabelText( string text)
        {
            BillingLogger.Start();

            inputField.LabelText = text;

            if( inputField.GetElement("Label") is TextBox label )
            {
                label.ThemeColor["TextColor"].ColorChip = "CC_Point5100";
            }
        }

        /// <summary>
        /// Detaches the popup from the root layout, then disposes it, which runs the Dispose
        /// override that removes the layer from the window.
        /// </summary>
        public void HidePopup()
        {
            BillingLogger.Info("Hide Popup");
            BillingKPILog.Instance.OnExitPopup();

            rootLayout.Remove(this);
            base.Dispose();
        }

        /// <summary>
        /// Only key-down events are handled. Back cancels, BackSpace and digits edit the field, and
        /// every other key returns false so it propagates.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}, deveice name: {e.Key.DeviceName}");

            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            else if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                PopupBackEvent?.Invoke(this, new EditZIPCodePopupPopupBackEventArgs(
                                       EditZIPCodePopupPopupBackEventType.Cancel));
                return true;
            }
            else if (e.Key.KeyPressedName.Equals("BackSpace"))
            {
                // BackSpace is left unhandled unless focus is on the input field, so it can act
                // elsewhere.
                if (inputField == null || FocusManager.Instance.GetCurrentFocusView() != inputField)
                {
                    BillingLogger.Info("Focus not on phone number input field");
                    return false;
                }

                // Once the user edits after a not-recognized message, the label returns to the
                // default prompt and basic colour.
                if( inputField.LabelText == CommonReosurce.GetTextResource("TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED"))
                {
                    inputField.LabelText = CommonReosurce.GetTextResource("TV_SID_BILLING_SELECT_CHANGE_ZIP_CODE");

                    if( inputField.GetElement("Label") is TextBox label )
                    {
                        label.ThemeColor["TextColor"].ColorChip = "CC_Basic190";
                    }
                }

                // Drops the last character, e.g. "1234" becomes "123"; on empty text it only logs.
                if (inputField.Text.Length > 0)
                {
                    inputField.Text = inputField.Text.Remove(inputField.Text.Length - 1, 1);
                }
                else
                {
                    BillingLogger.Info("Text length is 0");
                }

                return true;
            }
            else if (Utils.InputValidationChecker.IsDigitKey(e.Key.KeyPressedName))
            {
                if (inputField.LabelText == CommonReosurce.GetTextResource("TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED"))
                {
                    inputField.LabelText = CommonReosurce.GetTextResource("TV_SID_BILLING_SELECT_CHANGE_ZIP_CODE");

                    if (inputField.GetElement("Label") is TextBox label)
                    {
                        label.ThemeColor["TextColor"].ColorChip = "CC_Basic190";
                    }
                }

                OnDigitKeyEvent(e.Key.KeyPressedName);
               return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the key name to the text only while below MaximumLengthOfText. For example, with
        /// a maximum of 5, "12345" stays unchanged. zipCode is refreshed and Done is enabled
        /// whenever the text is non-empty, even after a rejected key.
        /// </summary>
        private void OnDigitKeyEvent(string keyName)
        {
            BillingLogger.Start();

            if (inputField == null || FocusManager.Instance.GetCurrentFocusView() != inputField)
            {
                BillingLogger.Info("Focus not on zip code input field");
                return;
            }

            if (inputField.Text.Length < inputField.MaximumLengthOfText)
            {
                inputField.Text += keyName;
            }
            else
            {
                BillingLogger.Info("Input Field has reached max length");
            }

            if (inputField.Text.Length > 0)
            {
                zipCode = inputField.Text;
                DisableButton(0, false);
            }
            else
            {
                DisableButton(0, true);
            }
        }

        /// <summary>
        /// Buttons are named from a one-based index, so index 0 maps to "Button1" (Done) and index
        /// 1 to "Button2" (Cancel). Clicks on disabled buttons are ignored, and focus events read
        /// the button text with its disabled state through TTS.
        /// </summary>
        private void OnClickedEvent(object o, ButtonEventArgs e)
        {
            BillingLogger.Info($"OnClickedEvent, button index: {e.ButtonIndex}, event type: {e.EventType.ToString()}");

            if (GetElement("Button" + (e.ButtonIndex + 1).ToString()) is ButtonBasicText button)
            {
                if (e.EventType == EventTypes.Clicked && !button.Disabled)
                {
                    if( e.ButtonIndex == 0 )
                    {
                        // Processing goes out before VerifyZIPCode; the final result arrives later
                        // through OnVerifyZIPCodeReady.
                        PopupBackEvent?.Invoke( this, new EditZIPCodePopupPopupBackEventArgs(
                                                EditZIPCodePopupPopupBackEventType.Processing ));

                        zipCode = inputField.Text;

                        //Check zip code available.
                        viewModel.VerifyZIPCode( inputField.Text );
                    }
                    else
                    {
                        PopupBackEvent?.Invoke(this, new EditZIPCodePopupPopupBackEventArgs(
                                               EditZIPCodePopupPopupBackEventType.Cancel));
                    }
                }
                else if (e.EventType == EventTypes.Focused)
                {
                    TtsUtil.TtsForButtonText(button.Text, button.Disabled);
                }
            }
        }

        /// <summary>
        /// Also called with null arguments when the number pad closes, so it must not read o or e.
        /// With text, it enables Done, focuses the popup on button 0 and announces completion. With
        /// empty text, it keeps Done disabled and reads the field prompt again.
        /// </summary>
        private void InputField_OnInputDoneEvent(object o, OnInputFinishEventArgs e)
        {
            BillingLogger.Start();

            string tts = "";

            if (inputField.Text.Length > 0)
            {
                zipCode = inputField.Text;
                DisableButton(0, false);

                FocusedButtonIndex = 0;
                FocusManager.Instance.SetCurrentFocusView( this);

                tts = TtsUtil.ConcatTtsText( tts, CommonReosurce.GetTextResource("COM_SID_DONE"));
                tts = TtsUtil.ConcatTtsText( tts, CommonReosurce.GetTextResource("COM_SID_ACCESSIBILITY_CAAPR_BTN") );

                TtsWrapper.Instance.Play(tts);
            }
            else
            {
                DisableButton(0, true);

                tts = TtsUtil.ConcatTtsText( tts, inputField.LabelText );
                tts = TtsUtil.ConcatTtsText(tts, CommonReosurce.GetTextResource("COM_TV_SID_TEXT_BOX"));
                tts = TtsUtil.ConcatTtsText( tts, inputField.HintText );
                TtsWrapper.Instance.Play(tts);
            }
        }

        /// <summary>
        /// Keeps the Done button enabled only while the field has at least one character.
        /// </summary>
        private void InputField_TextChanged(object o, string text)
        {
            BillingLogger.Start();

            DisableButton(0, text.Length <= 0);
        }

        /// <summary>
        /// Once the IME appears, the vconf key is watched to detect when the number pad closes.
        /// </summary>
        private void InputField_OnIMEShowEvent(object o, OnInputFinishEventArgs e)
        {
            BillingLogger.Start();
            SetNumberPadVconfListener();
        }

        private void SetNumberPadVconfListener()
        {
            BillingLogger.Start();
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged, IntPtr.Zero);
        }

        private void UnsetNumberPadVconfListener()
        {
            BillingLogger.Start();
            Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged);
        }

        /// <summary>
        /// Any value other than 1 counts as the pad being hidden. The listener is removed so it
        /// fires once per show, and the input is then treated as finished.
        /// </summary>
        private void OnNumberPadStatusChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Start();

            Vconf.GetInt("memory/function-osd/number_pad_show", out int isShow);
            BillingLogger.Info($"Number pad vconf status: {isShow} ");

            if (isShow != 1)
            {
                UnsetNumberPadVconfListener();
                InputField_OnInputDoneEvent(null, null);
            }
        }

        /// <summary>
        /// zipCode is stored before RenderCustomLayout because the input field uses it as its hint
        /// text. Done starts disabled until text is entered. The custom layout must exist before
        /// AddToCustom, and focus goes to the input field before the title, message and field
        /// prompt are read aloud.
        /// </summary>
        public void ShowPopup(string titleText = "", string messageText = "", string inputFieldLabelText = "",
                                string zipCode = "", int height = 0)
        {
            BillingLogger.Start();

            this.zipCode = zipCode;
            base.Name = "EditZIPCodePopup";
            base.UnitSize = new Tizen.TV.FLUX.UnitSize( OSDDefines.COMMON_BASIC_POPUP_W, height );
            base.MessageText = messageText;
            base.TitleText = titleText;
            Focusable = false;

            ButtonCount = 2;
            SetButtonText(0, CommonReosurce.GetTextResource("COM_SID_DONE"));
            SetButtonText(1, CommonReosurce.GetTextResource("COM_SID_CANCEL"));
            DisableButton(0, true);

            RenderCustomLayout(inputFieldLabelText);
            GetElement("Custom").ClearBackground();
            base.AddToCustom(custom);
            rootLayout.Add(this);
            rootLayout.UpdateLayout();
            rootLayout.RaiseToTop();

            FocusManager.Instance.ClearFocus();
            FocusManager.Instance.SetCurrentFocusView(inputField);

            string tts = "";
            tts = TtsUtil.ConcatTtsText(tts, TitleText);
            tts = TtsUtil.ConcatTtsText(tts, MessageText);
            tts = TtsUtil.ConcatTtsText(tts, inputField.LabelText);
            tts = TtsUtil.ConcatTtsText(tts, CommonReosurce.GetTextResource("COM_TV_SID_TEXT_BOX"));
            tts = TtsUtil.ConcatTtsText(tts, inputField.HintText);
            TtsWrapper.Instance.Play(tts);
        }

        /// <summary>
        /// Builds the custom area that fills the popup's custom slot and centres the input field
        /// inside it.
        /// </summary>
        private void RenderCustomLayout(string inputFieldLabelText)
        {
            custom = new Layout(LayoutTypes.Custom);
            custom.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            custom.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            custom.LayoutParam.Align = Aligns.MiddleCenter;

            RenderInputField( inputFieldLabelText );
            custom.Add(inputField);
            custom.UpdateLayout();
        }

        /// <summary>
        /// Uses the number-pad IME with its automatic panel turned off. Text length is capped by a
        /// defined constant, and the hint shows the current zipCode. The three handlers attached
        /// here are detached again in Dispose.
        /// </summary>
        private void RenderInputField(string inputFieldLabelText)
        {
            inputField = new BillingInputFieldStack("C_InputFieldS_01");
            inputField.Name = "inputField";
            inputField.UnitSize = new Tizen.TV.FLUX.UnitSize( OSDDefines.CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_W,
                                                              OSDDefines.CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_H );
            inputField.StateLabelEnabled = true;
            inputField.LabelText = inputFieldLabelText;

            inputField.GetElement("Label").LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            inputField.MaximumLengthOfText = OSDDefines.CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_TEXT_MAX_LEN;
            inputField.HintText = zipCode;
            inputField.ImeType = BillingImeType.eImeNumberPad;
            inputField.StateEnableAutoInputPanel = false;
            inputField.OnInputDoneEvent += InputField_OnInputDoneEvent;
            inputField.OnIMEShowEvent += InputField_OnIMEShowEvent;
            inputField.TextChanged += InputField_TextChanged;
        }
    }
}
