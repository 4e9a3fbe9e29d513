/*
 * Builds a bottom popup with one or two buttons and either a message or a stack of custom text
 * boxes, over a dimmed backdrop on its own window layer. The constructor subscribes the key and
 * button handlers, adds the layer to the window and builds the UI in Create. Choices are reported
 * through PopupBackEvent: the back key, a click on button 1 or 2, or a timeout. They are reported
 * only while isShowing is true. The owner reacts and calls Hide, which stops the timer, removes
 * the popup from its layer and disposes it. Explicit disposal unsubscribes the handlers and
 * releases the layouts and the layer. Text-to-speech reads the message and the focused button on
 * creation and on each focus change.
 */
using System;
using System.Collections.Generic;
using NUI = Tizen.NUI.BaseComponents;

using NuiPopup = Tizen.TV.FLUX.Component.PopupBottom;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Payload of PopupBackEvent. One instance is reused per popup, so nBtnIdx keeps the last
    /// focused index while eventType is overwritten on each report.
    /// </summary>
    public class PopupBackData
    {
        public PopupBackEventType eventType { get; set; }
        public FocusedBtnIdx nBtnIdx { get; set; }
    };

    public class TextBoxProperty
    {
        public string strText;
        public string strColorPreset;
        public TextBoxProperty()
        {
            strText = string.Empty;
            strColorPreset = string.Empty;
        }
    };

    /// <summary>
    /// Input to Create. A null or empty btnText2 gives a one-button popup, and textBoxList is used
    /// only when message is null or empty.
    /// </summary>
    public class PopupInfor
    {
        public string titleText;
        public string message;
        public List<TextBox> textBoxList;
        public string btnText1;
        public string btnText2;
        public int focusedBtnIdx;
        public PopupInfor(string _titleText, string _message, string _btnText1, string _btnText2 = "", int _focusedBtnIdx = 0, List<TextBox> _textBoxList = null)
        {
            this.titleText = _titleText;
            this.message = _message;
            this.btnText1 = _btnText1;
            this.btnText2 = _btnText2;
            this.focusedBtnIdx = _focusedBtnIdx;
            this.textBoxList = _textBoxList;
        }
    }

    public class CSSPPopup : NuiPopup
    {
        public event CSSPPopupEventHandler<PopupBackData> PopupBackEvent;
        public int PopupButtonCount { get { return ButtonCount; } }
        private Layer layer = null;
        private string categoryButtonText = string.Empty;
        FluxRootLayout rootLayout = null;
        private Timer autoHideTimer = null;
        /// <summary>
        /// Timeout in seconds; 0 makes ResetTimer skip starting the auto-hide timer.
        /// </summary>
        private uint popupTimeoutSec = 0;
        private PopupBackData popupBackData = new PopupBackData();
        /// <summary>
        /// Set true at the end of Create and false in Hide. While it is false, HandleBackEvent
        /// reports nothing, so an exception in Create keeps the popup silent.
        /// </summary>
        private bool isShowing = false;

        private List<TextBox> textBoxList = new List<TextBox>();
        private Layout messageLayout = null;
        private Layout dimLayout = null;

        /// <summary>
        /// Handlers and the layer must exist before Create, which places the root layout on that
        /// layer.
        /// </summary>
        public CSSPPopup(PopupInfor popupInfor, uint timeout, string style = "P_PopupSmallBottom_01") : base(style)
        {
            // subscripe buttons events
            KeyEvent += OnKeyEvent;
            ButtonEvent += OnButtonEvent;

            popupTimeoutSec = timeout;
            // create layer to show
            layer = new Layer();
            Window.Instance.AddLayer(layer);

            // show popup
            Create(popupInfor);
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            CSServiceProvider.Common.SPLog.Info();
            // Only explicit disposal detaches handlers and frees the owned layouts. The layer is
            // removed from the window before it is disposed, and base.Dispose runs in every case.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                //Called by User
                //Release your own managed resources here.
                PopupBackEvent = null;

                // unsubscripe buttons events
                KeyEvent -= OnKeyEvent;
                ButtonEvent -= OnButtonEvent;

                textBoxList?.Clear();
                textBoxList = null;

                messageLayout?.Dispose();
                messageLayout = null;

                dimLayout?.Dispose();
                dimLayout = null;

                rootLayout?.Dispose();
                rootLayout = null;
                //Release all managed resources by explicit type
                if(layer!=null)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            base.Dispose(type);
        }

        public void Hide()
        {
            try
            {
                CSServiceProvider.Common.SPLog.Info("Hide Popup");

                isShowing = false;

                // Stopping the timer first keeps AutoHideTimerCB from firing on a popup that is
                // being torn down.
                TimerUtil.StopTimer(ref autoHideTimer, AutoHideTimerCB);

                //this component could be removed by upper component, skip removing its child here
                layer?.Remove(this);

                //PopupBaseClass dispose need to add child first
                Dispose();
                
            }
            catch (Exception e)
            {
                // Errors during hiding are logged and swallowed.
                CSServiceProvider.Common.SPLog.All(e.ToString());
            }

            return;
        }

        /// <summary>
        /// Returns true, consuming the key, only for a key-down of XF86Back. Any other key, or a
        /// key-up, returns false so other handlers still get it.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            try
            {
                SPLog.Err("KeyName = " + e.Key.KeyPressedName);
                if (e.Key.State == Tizen.NUI.Key.StateType.Down)
                {
                    CSServiceProvider.Common.SPLog.Info(string.Format("OnKeyEvent, key name: {0}", e.Key.KeyPressedName));
                    if (e.Key.KeyPressedName.Equals("XF86Back"))
                    {
                        HandleBackEvent(PopupBackEventType.XF86BackClick);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                CSServiceProvider.Common.SPLog.All(ex.ToString());
            }
            return false;
        }

        private void OnButtonEvent(object o, ButtonEventArgs e)
        {
			try
			{
                SPLog.Err(string.Format("OnClickedEvent, button index: {0}, event type: {1}", e.ButtonIndex, e.EventType.ToString()));
                // Button elements are named from 1, so the zero-based index gets 1 added; for
                // example, index 1 looks up "Button2". An unknown name returns early.
                var clickedButton = GetElement("Button" + (e.ButtonIndex + 1).ToString()) as ButtonBasicText;
                if(clickedButton == null)
                {
                    CSServiceProvider.Common.SPLog.Info("clickedButton is null");
                    return;
                }

                if (e.EventType == EventTypes.ButtonClicked)
                {
                    CSServiceProvider.Common.SPLog.Info(string.Format("ButtonClicked"));

                    // Index 0 reports Button1Click; any other index reports Button2Click.
                    if (e.ButtonIndex == 0)
                        HandleBackEvent(PopupBackEventType.Button1Click);
                    else
                        HandleBackEvent(PopupBackEventType.Button2Click);
                }
                else if (e.EventType == EventTypes.ButtonFocusChanged)
                {
                    popupBackData.nBtnIdx = (FocusedBtnIdx)e.ButtonIndex;

                    // reset timer when focus gained.
                    ResetTimer();
                    CSServiceProvider.Common.SPLog.Info(string.Format("ButtonFocusChanged"));

                    // Reads the button at FocusedButtonIndex, followed by the resource string and
                    // joined with ", ".
                    var textToPlay = GetButtonText(FocusedButtonIndex);
                    textToPlay = TtsUtil.Instance.ConcatTtsText(textToPlay,
                        CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                    TtsUtil.Instance.Play(textToPlay);
                }
            }
			catch (Exception expt)
			{
				CSServiceProvider.Common.SPLog.All(expt.ToString());
			}
        }

        /// <summary>
        /// Builds "message, focused button text, resource string" from an empty start through
        /// ConcatTtsText, then plays it.
        /// </summary>
        private void TtsPlay()
        {
            CSServiceProvider.Common.SPLog.Start();
            string textToPlay = "";
            textToPlay = TtsUtil.Instance.ConcatTtsText(textToPlay, MessageText, ", ");
            textToPlay = TtsUtil.Instance.ConcatTtsText(textToPlay, GetButtonText(FocusedButtonIndex), ", ");
            textToPlay = TtsUtil.Instance.ConcatTtsText(textToPlay, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
            TtsUtil.Instance.Play(textToPlay);        
        }

        private void Create(PopupInfor popupInfor)
        {
            try
            {
                CSServiceProvider.Common.SPLog.Err(string.Format("Show Popup: {0}, {1}, {2}", popupInfor.message, popupInfor.btnText1, popupInfor.btnText2));


                MessageText = popupInfor.message;
                textBoxList = popupInfor.textBoxList;
                // A null or empty second label selects one button; otherwise two buttons get the
                // two labels at indices 0 and 1.
                if (string.IsNullOrEmpty(popupInfor.btnText2))
                {
                    // set one button and text.
                    ButtonCount = 1;
                    SetButtonText(0, popupInfor.btnText1);
                }
                else
                {
                    // set two button and text.
                    ButtonCount = 2;
                    SetButtonText(0, popupInfor.btnText1);
                    SetButtonText(1, popupInfor.btnText2);
                }

                var getMsg = GetElement("Message") as TextBox;
                if (getMsg != null)
                {
                    // Markup is enabled so the message text can carry formatting tags.
                    getMsg.EnableMarkup = true;
                }

                // The root layout fills the layer with a vertical flow. The dim layout is attached
                // to it before the popup itself is added.
                rootLayout = new FluxRootLayout(layer, LayoutTypes.VerticalFlow)
                {
                    LayoutParam = {
                        Align = Aligns.Middle,
                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                        HeightResizePolicy = ResizePolicyTypes.FillParent,
                        ItemGap = 0,
                    }
                };

                dimLayout = new Layout(LayoutTypes.VerticalFlow)
                {
                    Name = "dimLayout",
                    ThemeBackgroundColorChip = "CC_Dim50",
                    UnitSize = new UnitSize(rootLayout.UnitSize.Width, rootLayout.UnitSize.Height),
                };
                // Passed by ref so UIUtil.SetDimSize can size, or replace, the dim layout from the
                // root width.
                UIUtil.SetDimSize(ref dimLayout, rootLayout.UnitSize.Width);
                dimLayout.ParentOrigin = ParentOrigin.Center;
                dimLayout.PivotPoint = PivotPoint.Center;
                dimLayout.PositionUsesPivotPoint = true;
                rootLayout.Attach(dimLayout);

                rootLayout.Add(this);

                // Custom content is used only with no message and a non-null list. The Custom
                // element gets a background and natural height, then receives the text-box stack
                // built by AddSpecialMessage.
                if (string.IsNullOrEmpty(popupInfor.message) && popupInfor.textBoxList != null)
                {
                    var item = GetElement("Custom") as Layout;
                    if (item != null)
                    {
                        item.ThemeBackgroundColorChip = "CC_BG200";
                        item.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
                    }

                    AddSpecialMessage();
                    AddToCustom(messageLayout);
                }

                UpdateLayout();
                //show layout
                layer.Add(rootLayout);

                // fix "Back key can not work when popup show"
                layer.RaiseToTop();
                // The layer takes touch and hover input, so it does not pass through to views
                // underneath.
                layer.SetTouchConsumed(true);
                layer.SetHoverConsumed(true);
                rootLayout.UpdateLayout();

                //fix exit popup cannot be focused when use TTS
                Focusable = false;

                //fix Focus change when popup focus is used
                FocusedButtonIndex = popupInfor.focusedBtnIdx;

                // Speech starts before isShowing is set, so events raised while TTS starts are not
                // reported yet.
                TtsPlay();
                isShowing = true;
            }
            catch (Exception e)
            {
                CSServiceProvider.Common.SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Public, so the owner can raise an outcome directly. Subscribers receive the shared
        /// popupBackData with the new eventType.
        /// </summary>
        public void HandleBackEvent(PopupBackEventType eventType)
        {
            CSServiceProvider.Common.SPLog.Err($"isShowing = {isShowing}");
            if (isShowing)
            {
                popupBackData.eventType = eventType;
                PopupBackEvent?.Invoke(this, popupBackData);
            }
        }

        /// <summary>
        /// Stops the timer and reports PopupTimeout. Returning false also tells the NUI timer not
        /// to tick again.
        /// </summary>
        private bool AutoHideTimerCB(object source, System.EventArgs e)
        {
            try
            {
                CSServiceProvider.Common.SPLog.Err("");
                TimerUtil.StopTimer(ref autoHideTimer, AutoHideTimerCB);
                HandleBackEvent(PopupBackEventType.PopupTimeout);
            }
            catch (Exception expt)
            {
                CSServiceProvider.Common.SPLog.All(expt.ToString());
            }
            return false;
        }

        /// <summary>
        /// Called on each button focus change. With a nonzero timeout it restarts the countdown
        /// through the ref timer field.
        /// </summary>
        private void ResetTimer()
        {
            try
            {

                CSServiceProvider.Common.SPLog.Err("");
                if (popupTimeoutSec != 0)
                {
                    TimerUtil.StartTimer(ref autoHideTimer, popupTimeoutSec, AutoHideTimerCB);
                }
            }
            catch (Exception expt)
            {
                CSServiceProvider.Common.SPLog.All(expt.ToString());
            }
        }

        public void AddSpecialMessage()
        {
            try
            {
                CSServiceProvider.Common.SPLog.Err("");
                // Width is fixed at 109 units and height grows naturally from 40 to 101 units.
                // Clipping to the bounding box hides text boxes past the maximum.
                messageLayout = new FluxLayout(LayoutTypes.VerticalFlow)
                {
                    BackgroundColor = new Tizen.NUI.Color(0, 0, 0, 0),
                    ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox,
                    UnitSize = new UnitSize(109, 40),
                    MaximumUnitSize = new UnitSize(109, 101),
                    MinimumUnitSize = new UnitSize(109, 40),
                    LayoutParam =
                    {
                        Rearrange = RearrangeRules.CenterWhenFiting,
                        Align = Aligns.Left,
                        WidthResizePolicy = ResizePolicyTypes.FillParent,
                        HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                        ItemGap = 0,
                    }
                };
                // A null textBoxList throws here, and the exception is caught and logged. Create
                // calls this only when the list is non-null.
                for (int i = 0; i < textBoxList.Count; i++)
                {
                    messageLayout.Add(textBoxList[i]);
                }
                messageLayout.UpdateLayout();
            }
            catch (Exception expt)
            {
                CSServiceProvider.Common.SPLog.All(expt.ToString());
            }
        }

        /// <summary>
        /// Relays out the root, then moves focus to the button at FocusedButtonIndex, using the
        /// same 1-based naming as OnButtonEvent.
        /// </summary>
        public void RefreshFocus()
        {
            CSServiceProvider.Common.SPLog.Info("refresh focus.");

            rootLayout.UpdateLayout();

            var popupButton = GetElement("Button" + (FocusedButtonIndex + 1).ToString()) as ButtonBasicText;

            FocusManager.Instance.SetCurrentFocusView(popupButton);
        }
    }
}
