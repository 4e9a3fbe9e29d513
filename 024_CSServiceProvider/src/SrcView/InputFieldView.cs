/*
 * Implements a zip-code or location entry field for a settings page, plus the small payload types
 * its popup and keyboard events use. An Enter key or mouse click goes through Mouseclick and then
 * OnInputFieldClick, which picks an input method from the provider display state: a location popup
 * (or a region-list request) for the KR state, and a number pad or text IME for the all-location
 * and no-location states. The number pad, IME and popup each report back through their own
 * handler. Each handler writes the result into CommonData.curSettingViewInfo and tells the page
 * what to do next through PageBackEventCB. The showingOSDStyle field records which overlay is open
 * and blocks new clicks until DestroyImeView or the popup handler sets it back to OSD_HIDDEN.
 */
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using System;
using System.Text.RegularExpressions;
using CSServiceProvider.Model;
using CSServiceProvider.Common;
namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Payload for location-popup events, and also the field's own record of the last entry, with
    /// the event type plus zip code and city name; in this field both strings always receive the
    /// same typed text.
    /// </summary>
    public class InputFieldData
    {
        public InputFieldEventType type;
        public string zipcode;
        public string cityname;
        public InputFieldData()
        {
        }
        public InputFieldData(InputFieldEventType _type)
        {
            this.type = _type;
        }
        public InputFieldData(InputFieldEventType _type, string _zipcode, string _cityname)
        {
            this.type = _type;
            this.zipcode = _zipcode;
            this.cityname = _cityname;
        }
    }

    /// <summary>
    /// This call is for iime event data class
    /// </summary>
    public class OnInputFinishEventArgs : EventArgs
    {
        /// <summary>
        /// This is to identify keyboard is inactive
        /// </summary>
        public bool IsIMEShow { get; set; }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public OnInputFinishEventArgs()
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="isShow">show ime status</param>
        public OnInputFinishEventArgs(bool isShow)
        {
            this.IsIMEShow = isShow;
        }
    }
    /// <summary>
    /// This class is to handle the input field
    /// </summary>

    public class CSSPInputFieldS : InputFieldStack
    {
        /// <summary>
        /// Created by ShowImeView and released by DestroyImeView or explicit Dispose; null means no
        /// IME view is open.
        /// </summary>
        EntryView normalImeView;
        /// <summary>
        /// Created by ShowNumpad and detached and disposed by DestroyImeView.
        /// </summary>
        NumberPadView numberPadView;
        protected LocationSelectPopup locationPopup;
        /// <summary>
        /// Last text that passed the digit-only filter; OnTextChanged restores it when a non-digit
        /// is typed, and the InputFiledText setter keeps it in step with text set from code.
        /// </summary>
        string lastText = "";
        string imeTitle = "";
        /// <summary>
        /// Keyboard type handed to EntryView; the constructor overwrites this default with its type
        /// argument.
        /// </summary>
        InputBox.InputMethodTypes imeType = InputBox.InputMethodTypes.NUMBER;
        public bool DigitOnly { get; set; } = false;
        /// <summary>
        /// Cleared when an IME view opens; InputPanelShowStateChange tears the view down on a panel
        /// hide only while this is true.
        /// </summary>
        bool isSelectDone = false;
        /// <summary>
        /// Stops ShowImeView from creating a second EntryView; mirrors the panel's show state and
        /// is reset by DestroyImeView.
        /// </summary>
        bool isIMEShow = false;
        /// <summary>
        /// Armed when the number pad reports it is showing; Done and Return statuses from the pad
        /// are ignored unless armed, and each one disarms it when handled.
        /// </summary>
        bool isLaunchedByZipCode = false;

        public ActionType actionType = ActionType.EnteredNone;
        public InputFieldData inputFieldData = new InputFieldData();
        /// <summary>
        /// Which overlay is open; OnInputFieldClick does nothing unless this is OSD_HIDDEN.
        /// </summary>
        public FUNCTIONOSD_STATUS showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
        CSServiceProvider.Model.WidgetMouseSupport mouseSupport = null;

        /// <summary>
        /// The page event callback for the set page events.
        /// </summary>
        public event CSServiceProvider.Model.PageEventHandler<Tizen.TV.FLUX.Component.Component, CSServiceProvider.Common.PageEvent> PageBackEventCB;

        /// <summary>
        /// Raised when the input field gets focus.
        /// </summary>
        public event EventHandler<EventArgs> FocusGainedEvent = null;

        /// <summary>
        /// Raised when an entered zip code should be applied.
        /// </summary>
        public event EventHandler<EventArgs> SetCityInfoEvent = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="size">Size</param>
        /// <param name="maxSize">Max size</param>
        /// <param name="minSize">Min size</param>
        /// <param name="text">Text for show</param>
        /// <param name="hintext">hinttext</param>
        /// <param name="type">InputMethodTypes</param>
        /// <param name="style">style type</param>
        public CSSPInputFieldS(UnitSize size, UnitSize maxSize, UnitSize minSize, string text, string hintext, InputBox.InputMethodTypes type = InputBox.InputMethodTypes.NUMBER, string style = "C_InputFieldS_01") : base(style)
        {
            SPLog.Err(string.Empty);
            EnableChangeStateFromFocusedToSelectedAutomatically = true;
            Selected = false;
            Focusable = true;
            StateLabelEnabled = true;
            TTSEnabled = false;
            HintText = hintext;

            // The style's Label element is hidden when it exists; a style without one skips this.
            var label = GetElement("Label") as TextBox;
            if (null != label)
            {
                label.Hide();
            }

            // Assigned before TextChanged is subscribed below, so the initial text does not go
            // through the digit filter or the speech in OnTextChanged.
            Text = text;

            UnitSize = size;
            MaximumUnitSize = maxSize;
            MinimumUnitSize = minSize;

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Minimum;

            KeyEvent += OnKeyEvent;
            TextChanged += OnTextChanged;

            imeType = type;

            // Mouse clicks reach Mouseclick, the same path the Enter key takes in OnKeyEvent.
            mouseSupport = new CSServiceProvider.Model.WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
            mouseSupport.SetMouseEvent(this);
        }

        /// <summary>
        /// Runs on every text change: copies the text into inputFieldData, clears the field while
        /// Disabled, enforces digits while DigitOnly, then speaks the resulting Text. Example:
        /// lastText "12", user types "12a", the pattern fails, Text goes back to "12" and the
        /// method returns before speaking. An empty string matches the pattern, so clearing the
        /// field is accepted and sets lastText to "".
        /// </summary>
        private void OnTextChanged(object obj, string text)
        {
            try
            {
                string curText = text;
                SPLog.Info($"curText = {curText}, Disabled = {Disabled}, DigitOnly = {DigitOnly}");
                inputFieldData.zipcode = curText;
                inputFieldData.cityname = curText;
                SPLog.Err($"strCityZipCode:{inputFieldData.zipcode},strCityName:{inputFieldData.cityname}");
                if (Disabled)
                {
                    Text = "";
                }
                else
                {
                    // Matches only strings made wholly of digits, including the empty string; in
                    // .NET \d also accepts non-ASCII decimal digits.
                    string input = @"^\d*$";
                    Regex regex = new Regex(input);
                    if (DigitOnly)
                    {
                        if (!regex.IsMatch(curText))
                        {
                            SPLog.Err(string.Empty);
                            Text = lastText;
                            return;
                        }
                        else
                        {
                            SPLog.Err(string.Empty);
                            lastText = curText;
                        }
                    }
                }
                // Speaks Text rather than curText, so in the Disabled branch the cleared value is
                // what gets read.
                TtsUtil.Instance.Play(UIUtil.GetTtsTextForZipcode(Text));
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }
        /// <summary>
        /// On explicit disposal, detaches key and mouse handling and removes every subscriber of
        /// the three public events, then disposes any open IME view. base.Dispose runs for both
        /// explicit and implicit disposal.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                mouseSupport.RemoveMouseEvent(this);
                if (null != PageBackEventCB)
                {
                    // GetInvocationList returns a separate array, so removing handlers inside the
                    // loop does not disturb the iteration.
                    Delegate[] ary = PageBackEventCB.GetInvocationList();
                    if (ary != null && ary.Length > 0)
                    {
                        foreach (var item in ary)
                        {
                            PageBackEventCB -= item as CSServiceProvider.Model.PageEventHandler<Tizen.TV.FLUX.Component.Component, CSServiceProvider.Common.PageEvent>;
                        }
                    }
                }
                if (null != FocusGainedEvent)
                {
                    Delegate[] ary = FocusGainedEvent.GetInvocationList();
                    if (ary != null && ary.Length > 0)
                    {
                        foreach (var item in ary)
                        {
                            FocusGainedEvent -= item as EventHandler<EventArgs>;
                        }
                    }
                }
                if (null != SetCityInfoEvent)
                {
                    Delegate[] ary = SetCityInfoEvent.GetInvocationList();
                    if (ary != null && ary.Length > 0)
                    {
                        foreach (var item in ary)
                        {
                            SetCityInfoEvent -= item as EventHandler<EventArgs>;
                        }
                    }
                }

                if (null != normalImeView)
                {
                    normalImeView.Dispose();
                    normalImeView = null;
                }
            }
            base.Dispose(type);
        }

        public override void OnFocusGained()
        {
            SPLog.Err("InputField get focus.");

            base.OnFocusGained();
            // Raised after the base handling, with null event arguments.
            FocusGainedEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Switches the field to digit-only, clears it and renders a new number pad against this
        /// field. The pad's results arrive in NumberPad_InputBack. Clearing goes through
        /// OnTextChanged, where "" passes the filter and resets lastText.
        /// </summary>
        public void ShowNumpad()
        {
            SPLog.Err("ShowNumpad");

            DigitOnly = true;
            showingOSDStyle = FUNCTIONOSD_STATUS.NUMPAD_SHOW;
            EnableChangeStateFromFocusedToSelectedAutomatically = true;

            Text = "";

            numberPadView = new NumberPadView();

            numberPadView.InputBackEvent += NumberPad_InputBack;
            numberPadView.RenderView(this);
        }

        /// <summary>
        /// DigitOnly is turned off before clearing so later letters are not filtered. An EntryView
        /// is built only when isIMEShow is false, so repeated calls just reset showingOSDStyle and
        /// the focus-to-selected flag. Its results come back through HandleImeEvent,
        /// Normal_SelectCancel and InputPanelShowStateChange.
        /// </summary>
        public void ShowImeView()
        {
            SPLog.Err($"isIMEShow = {isIMEShow}");
            DigitOnly = false;
            Text = "";
            if (isIMEShow == false)
            {
                normalImeView = new EntryView(imeType);
                normalImeView.SelectCancelAndPressReturnKeyEvent += Normal_SelectCancel;
                normalImeView.InputPanelShowStateChangeEvent += InputPanelShowStateChange;
                normalImeView.ImeEntryViewEventHandler += HandleImeEvent;

                normalImeView.RenderView();

                isSelectDone = false;
                NeedToShowIME = false;
                isIMEShow = true;
            }

            showingOSDStyle = FUNCTIONOSD_STATUS.IME_SHOW;
            EnableChangeStateFromFocusedToSelectedAutomatically = true;
        }

        /// <summary>
        /// on country click show popup on screen
        /// </summary>
        public void LaunchLocationPopup()
        {
            SPLog.Start();

            FocusManager.Instance.ClearFocus();

            // Each call builds a new popup; the user's choice returns through popupKeyEvent to
            // HandleLocationPopupEvent.
            locationPopup = new LocationSelectPopup("P_PopupLargeRight_01");

            locationPopup.MessageText = CSSPTextResources.TextResources.Resources.TV_SID_SELECT_YOUR_LOCATION_POINT;
            var info = new PopupInfor(CSSPTextResources.TextResources.Resources.SID_LOCATION, CSSPTextResources.TextResources.Resources.TV_SID_SELECT_YOUR_LOCATION_POINT, CSSPTextResources.TextResources.Resources.SID_CANCEL);
            locationPopup.popupKeyEvent += HandleLocationPopupEvent;
            locationPopup.Create(info);

            // From here on, OnInputFieldClick ignores clicks until HandleLocationPopupEvent hides
            // the popup.
            showingOSDStyle = FUNCTIONOSD_STATUS.LOCATION_POPUP_SHOW;
        }

        /// <summary>
        /// Detaches and disposes whichever of the IME view and number pad exist, then resets
        /// isIMEShow, showingOSDStyle and the automatic focus-to-selected switch. With both views
        /// null, a call only resets these flags. It does not close the location popup.
        /// </summary>
        public void DestroyImeView()
        {
            SPLog.Err("DestroyImeView");

            if (normalImeView != null)
            {
                normalImeView.SelectCancelAndPressReturnKeyEvent -= Normal_SelectCancel;
                normalImeView.InputPanelShowStateChangeEvent -= InputPanelShowStateChange;
                normalImeView.ImeEntryViewEventHandler -= HandleImeEvent;

                normalImeView.Dispose();
                normalImeView = null;
            }
            if (numberPadView != null)
            {
                numberPadView.InputBackEvent -= NumberPad_InputBack;
                numberPadView.Dispose();
                numberPadView = null;
            }

            isIMEShow = false;
            showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
            EnableChangeStateFromFocusedToSelectedAutomatically = false;
        }
        /// <summary>
        /// The setter also updates lastText, so the digit filter falls back to text set from code.
        /// Example: setting "54321" and then typing "54321x" reverts to "54321".
        /// </summary>
        public string InputFiledText
        {
            get => base.Text;
            set
            {
                lastText = value;
                base.Text = value;
            }
        }
        /// <summary>
        /// ShowImeView clears this whenever it opens a new IME view.
        /// </summary>
        public bool NeedToShowIME { get; set; }
        public string ImeTitle { get => imeTitle; set => imeTitle = value; }

        public void SetText(string text, string hintext)
        {
            SPLog.Start($"text:{text},hintext:{hintext}");
            Text = text;
            HintText = hintext;
            SPLog.Start($"text:{Text},hintext:{HintText}");
        }

        /// <summary>
        /// Handles key-down only, after mapping the key name through UIUtil.ReverseKey. Return and
        /// KP_Enter act as a click, and Right and Left are passed to the page as PagePressRightKey
        /// and PagePressLeftKey. These keys return true to consume the event. Other keys, or an
        /// exception, return false.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            try
            {
                if (e.Key.State == Tizen.NUI.Key.StateType.Down)
                {
                    SPLog.Err("keyName: " + e?.Key?.KeyPressedName);
                    string key = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (key == "Return" || key == "KP_Enter")
                    {
                        Mouseclick(this, null);
                        return true;
                    }
                    else if (key == "Right")
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressRightKey);
                        return true;
                    }
                    else if (key == "Left")
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressLeftKey);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Does nothing while any overlay is open. Otherwise it clears text and hint, resets the
        /// current zip-code info to a blank SettingViewInfo, and opens the input that matches the
        /// display state. Display states other than the three tested open nothing, but the page
        /// still receives PageCancelNoFocus.
        /// </summary>
        public void OnInputFieldClick()
        {
            try
            {
                if (showingOSDStyle != FUNCTIONOSD_STATUS.OSD_HIDDEN)
                {
                    SPLog.Err("Needn't response.");

                    return;
                }

                SetText(string.Empty, string.Empty);

                CommonData.curSettingViewInfo.SetZipCodeInfo(new SettingViewInfo());

                DisplayState curDisplayState = SettingDataProvider.GetProviderDisPlayState();

                if (DisplayState.PROVIDER_DISPLAY_KR == curDisplayState)
                {
                    // When the region list is not loaded yet, the field records RequestRegionList
                    // and asks the page to fetch it, instead of opening an empty popup.
                    if (!ApiRequest.Instance.CheckRegionListAvailable())
                    {
                        SPLog.Err("show loading & request data");
                        inputFieldData.type = InputFieldEventType.RequestRegionList;
                        PageBackEventCB?.Invoke(this, PageEvent.PageRequestRegionList);
                    }
                    else
                    {
                        LaunchLocationPopup();
                    }
                }
                else if ((DisplayState.PROVIDER_DISPLAY_ALL_LOC == curDisplayState) ||
                         (DisplayState.PROVIDER_DISPLAY_NO_LOC == curDisplayState))
                {
                    if (SettingDataProvider.IsNumZipCode())
                    {
                        SPLog.Err("ShowNumpad called.");

                        ShowNumpad();
                    }
                    else
                    {
                        ShowImeView();
                    }
                }

                // Sent on every path that passes the overlay guard, including after a region-list
                // request.
                PageBackEventCB?.Invoke(this, PageEvent.PageCancelNoFocus);
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Shared by mouse clicks and Enter. On TheWall products, a masked actionType other than
        /// EnteredNone makes the press apply the entered zip code through SetCityInfoEvent and
        /// reset actionType. Any other case opens the input and adds PressedEnter.
        /// </summary>
        private void Mouseclick(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            SPLog.Err(string.Empty);

            // The mask keeps only the bits actionType shares with EnteredNumber, so a PressedEnter
            // left by an earlier press is dropped unless it overlaps that flag.
            actionType &= ActionType.EnteredNumber;
            if (ProductType.ProductTypeTheWall == FmsUtil.GetProductType() && actionType != ActionType.EnteredNone)
            {
                SPLog.Err("Entered zipcode before.");

                SetCityInfoEvent?.Invoke(this, null);

                actionType = ActionType.EnteredNone;
            }
            else
            {
                SPLog.Err("no enter before.");

                OnInputFieldClick();

                actionType |= ActionType.PressedEnter;
            }
        }

        public void ShowKeyboardAndSelect()
        {
            // Selected is set before the keyboard opens.
            Selected = true;

            ShowImeView();
        }

        /// <summary>
        /// Copies the panel's show state into isIMEShow. Only while isSelectDone is set does a hide
        /// destroy the view, and isSelectDone is then cleared whether or not the panel hid. Null
        /// arguments change nothing.
        /// </summary>
        private void InputPanelShowStateChange(object obj, InputPanelShowStateArgs e)
        {
            SPLog.Start($"{e?.IsIMEShow}");
            if (e != null)
            {
                isIMEShow = e.IsIMEShow;
                if (isSelectDone)
                {
                    if (!isIMEShow)
                    {
                        SPLog.Info("select done IME hide, then try to DestroyImeView");

                        DestroyImeView();
                    }

                    isSelectDone = false;
                }
            }
        }

        /// <summary>
        /// Always closes the IME view first. Done and Empty store the typed text as both city name
        /// and zip code, the empty text included, and advance the page. Cancel restores the zip
        /// info from primarySettingViewInfo and asks for a focus refresh. HideByOthers only clears
        /// focus and sends no page event. Any other type clears focus and refreshes.
        /// </summary>
        public void HandleImeEvent(object obj, ImeEntryViewArgs args)
        {
            DestroyImeView();
            SPLog.Err($"eType = {args.eType},inputText = {args.inputText}");

            SettingViewInfo curSettingViewInfo = CommonData.curSettingViewInfo;
            switch (args.eType)
            {
                case InputFieldEventType.DoneEvent:
                case InputFieldEventType.EmptyEvent:
                    {
                        curSettingViewInfo.bAllLocSelected = false;
                        curSettingViewInfo.strCityName = args.inputText;
                        curSettingViewInfo.strCityZipCode = args.inputText;
                        PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
                        break;
                    }
                case InputFieldEventType.CancelEvent:
                    {
                        FocusManager.Instance.ClearFocus();
                        curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                        break;
                    }
                case InputFieldEventType.HideByOthers:
                    {
                        FocusManager.Instance.ClearFocus();
                        break;
                    }
                default:
                    {
                        FocusManager.Instance.ClearFocus();
                        PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                        break;
                    }
            }
        }
        /// <summary>
        /// Done and Empty both hide the popup, reopen clicks and show the city name in the field.
        /// Only Done stores the new city and zip code and advances the page. Empty restores the
        /// primary info and refreshes focus. HideByOthers hides the popup and sends
        /// PageRefreshNoFocus. Any other type changes nothing, which leaves showingOSDStyle at
        /// LOCATION_POPUP_SHOW.
        /// </summary>
        public void HandleLocationPopupEvent(object source, InputFieldData curData)
        {
            SPLog.Err($"type = {curData.type.ToString()},zipcode = {curData.zipcode},cityname = {curData.cityname}");

            SettingViewInfo curSettingViewInfo = CommonData.curSettingViewInfo;

            switch (curData.type)
            {
                case InputFieldEventType.DoneEvent:
                case InputFieldEventType.EmptyEvent:

                    showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;

                    Text = curData.cityname;
                    locationPopup?.HidePopup();

                    if (curData.type == InputFieldEventType.DoneEvent)
                    {
                        curSettingViewInfo.bAllLocSelected = false;
                        curSettingViewInfo.strCityName = curData.cityname;
                        curSettingViewInfo.strCityZipCode = curData.zipcode;

                        PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
                    }
                    else
                    {
                        curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);
                    }

                    break;

                case InputFieldEventType.HideByOthers:

                    showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                    locationPopup?.HidePopup();
                    PageBackEventCB?.Invoke(this, PageEvent.PageRefreshNoFocus);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Any status other than done-hidden or return-hidden counts as "pad is showing": it arms
        /// isLaunchedByZipCode and sends NumpadOrImeShown. Done and Return are handled once per
        /// arming. An exception is logged and leaves the remaining state as it was at that point.
        /// </summary>
        private void NumberPad_InputBack(object obj, NumPadStatus status)
        {
            try
            {
                SPLog.Err($"status = {status},Text = {this?.Text}");

                SettingViewInfo curSettingViewInfo = CommonData.curSettingViewInfo;
                if (status == NumPadStatus.StatusDoneHidden)
                {
                    if (!isLaunchedByZipCode)
                    {
                        SPLog.Err("not launched by zipcode,do nothing.");
                        return;
                    }
                    isLaunchedByZipCode = false;
                    DestroyImeView();

                    // Example: Text "12345" stores "12345" as zip code and city name with type
                    // DoneEvent. Text "" stores empty strings with type EmptyEvent. Both cases
                    // advance with PageGoNextPageAfterEnter.
                    inputFieldData.zipcode = this.Text.Length == 0 ? string.Empty : this.Text;
                    inputFieldData.cityname = this.Text.Length == 0 ? string.Empty : this.Text;
                    curSettingViewInfo.bAllLocSelected = false;
                    curSettingViewInfo.strCityName = inputFieldData.cityname;
                    curSettingViewInfo.strCityZipCode = inputFieldData.zipcode;
                    if (inputFieldData.zipcode == string.Empty)
                    {
                        inputFieldData.type = InputFieldEventType.EmptyEvent;
                    }
                    else
                    {
                        inputFieldData.type = InputFieldEventType.DoneEvent;
                    }
                    PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);

                }
                else if (status == NumPadStatus.StatusReturnHidden)
                {
                    if (!isLaunchedByZipCode)
                    {
                        SPLog.Err("not launched by zipcode,do nothing.");
                        return;
                    }
                    isLaunchedByZipCode = false;
                    DestroyImeView();
                    FocusManager.Instance.ClearFocus();

                    // Return discards the entry by restoring the primary zip info, unlike Done,
                    // which stores the typed text.
                    curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);

                    PageBackEventCB?.Invoke(this, PageEvent.PageRefreshFocus);

                }
                else
                {
                    SPLog.Err("NumPad is showing.");

                    isLaunchedByZipCode = true;

                    PageBackEventCB?.Invoke(this, PageEvent.NumpadOrImeShown);

                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Closes any IME or pad view and gives focus back to this field, whereas a Cancel in
        /// HandleImeEvent clears focus instead.
        /// </summary>
        private void Normal_SelectCancel(object obj, SelectCancelAndPressReturnKeyEventArgs e)
        {
            SPLog.Start("Normal select cancel ");

            DestroyImeView();

            FocusManager.Instance.SetCurrentFocusView(this);
        }
    }

}
