/*
 * Builds and runs the search entry bar: a wide input field whose on-screen keyboard (IME) panel it
 * shows and hides, whose hint text it keeps current, and whose typed text it turns into search
 * requests. RenderView subscribes to the mediator events and builds the field, and DestoryView
 * must be called to remove the same subscriptions and field handlers. Typed text goes through
 * InputPanelTextChanged into a 100 ms single-shot timer, which checks network and terms and then
 * raises COMMONSEARCH_TEXT_CHANGE and fetches suggestions through the view model. Suggestions or
 * recent keywords are packed into a specific-data string and sent to the IME panel. Focus, exit
 * and commit decisions read and write shared flags on StateMachine, which other views also use.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using TinyIoC;
using Tizen.TV.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using LitJson;
using SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Vertical layout that holds only the input field, and relays keyboard and IME panel events to
    /// the shared state and the event mediator.
    /// </summary>
    class EntryView : Layout
    {
        /// <summary>
        /// Horizontal IME panel offset in units, taken from the left edge, or measured back from
        /// the screen width when the OSD is reversed.
        /// </summary>
        private static readonly int IME_LEFT_RIGHT_PADDING = CommonDefine.IME_LEFT_PADDING;
        /// <summary>
        /// Places the IME panel two units below the bottom of the entry area, which is
        /// ENTRY_VIEW_AREA_UNIT_H tall.
        /// </summary>
        private static readonly int IME_TOP_PADDING = CommonDefine.ENTRY_VIEW_AREA_UNIT_H + 2;
        /// <summary>
        /// The same left and right paddings are applied to this layout in the constructor and taken
        /// off the field widths below, so the field fits inside the padded background.
        /// </summary>
        private static readonly int BG_LAYOUT_PADDING_LEFT = 9;
        private static readonly int BG_LAYOUT_PADDING_RIGHT = 2;

        private static readonly int INPUT_FIELD_HEIGHT = 11;
        /// <summary>
        /// With paddings 9 and 2 this gives 240 - 9 - 2 = 229 units, the preferred field width.
        /// </summary>
        private static readonly int INPUT_FIELD_W_MAX = 240 - BG_LAYOUT_PADDING_LEFT - BG_LAYOUT_PADDING_RIGHT;
        /// <summary>
        /// 135 - 9 - 2 = 124 units, the smallest width the field may shrink to.
        /// </summary>
        private static readonly int INPUT_FIELD_W_MIN = 135 - BG_LAYOUT_PADDING_LEFT - BG_LAYOUT_PADDING_RIGHT;
        private static readonly int INPUT_FIELD_ICON_W_H = 7;

        private InputFieldWide inputfield;
        private EntryViewModel entryViewModel;

        /// <summary>
        /// Last non-empty trimmed text that was handled, so repeated TextChanged events with the
        /// same trimmed text do not restart the search timer.
        /// </summary>
        private string preText = "";

        private ViewManager viewManager;

        /// <summary>
        /// Event time of the last Up key press, used to drop Up presses that come less than 300 ms
        /// apart.
        /// </summary>
        private uint lastKeyTime;

        /// <summary>
        /// Created on the first non-empty text change and reused afterwards, and disposed in
        /// DestoryView.
        /// </summary>
        private Timer textChangedTimer;

        private bool isHintTextInit;

        private bool isFirstIn = true;

        /// <summary>
        /// Timestamp string taken when the IME panel is shown; SendKpiEV006 measures the input
        /// session from it and sends nothing while it is empty.
        /// </summary>
        private string kpiEnterTime;
        /// <summary>
        /// Exit reason reported with the next EV006 record; SendKpiEV006 resets it to "na" after
        /// sending.
        /// </summary>
        private string kpiExitMethod = "na";

        private const int IMEShowKeywordCount = 5;

        /// <summary>
        /// Only sets up the background layout; the input field is not created until RenderView
        /// runs.
        /// </summary>
        public EntryView(ViewManager mainview) : base(LayoutTypes.LinearVertical)
        {
            SearchLogger.Log("start");
            viewManager = mainview;
            // use tinyioc
            try
            {
                // If resolving the view model throws, the exception is only logged and
                // entryViewModel stays null.
                entryViewModel = TinyIoCContainers.Instance.Resolve<EntryViewModel>() as EntryViewModel;
            }
            catch(Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }

            this.Name = "entryBg";
            this.UnitSizeHeight = CommonDefine.ENTRY_VIEW_AREA_UNIT_H;

            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Free;
            this.LayoutParam.Align = Aligns.CenterTop;
            this.LayoutParam.Rearrange = RearrangeRules.Center;
            this.LayoutParam.Padding.Right = BG_LAYOUT_PADDING_RIGHT;
            this.LayoutParam.Padding.Left = BG_LAYOUT_PADDING_LEFT;
            SearchLogger.Log("end");
        }

        public void RenderView()
        {
            SearchLogger.Log("RenderView");
            // Every subscription here must be removed with the same handler in DestoryView,
            // otherwise the mediator keeps calling into a disposed view.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, ShowAutoKeywords);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, UpdateDomianHintTextOnInputField);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, UpdateDomianHintTextOnInputField);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, UpdateDomianHintTextOnInputField);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, ClearHistoryKeywords);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, SetFocus);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, HideInputPanel_EventHandler);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL, ShowInputPanel_EventHandler);

            // Built after the subscriptions, so handlers such as SetFocus can run before the field
            // exists and then see a null inputfield.
            CreateEntryView();
        }

        /// <summary>
        /// Tears down in reverse: mediator subscriptions first, then the debounce timer, then the
        /// field handlers and the field, and finally this layout itself.
        /// </summary>
        public void DestoryView()
        {
            SearchLogger.Log("DestoryView start");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_AUTO_KEYWORDS, ShowAutoKeywords);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_CHANGE_LANGUAGE, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_DOMAIN_LIST_UPDATED, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SCREENROTATE_DOMAIN_LIST_UPDATE, UpdateDomianHintTextOnInputField);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_FACTORY_SMARTHUB_RESET, ClearHistoryKeywords);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SET_FOUCS_TO_ENTRY, SetFocus);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, HideInputPanel_EventHandler);
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL, ShowInputPanel_EventHandler);

            // The timer is stopped and its Tick handler detached before disposal so a pending 100
            // ms tick cannot fire on a destroyed view.
            if(textChangedTimer != null)
            {
                textChangedTimer.Stop();
                textChangedTimer.Tick -= TextChangedTimer;
                textChangedTimer.Dispose();
                textChangedTimer = null;
            }
            if(inputfield != null)
            {
                // The IME panel is hidden before the field is detached, so the panel is not left
                // on screen with no owning field.
                inputfield.HideInputPanel();
                inputfield.FocusChanged -= InputFieldFocusChanged;
                inputfield.KeyEvent -= InputFieldKey;
                inputfield.Execute -= Inputfield_Execute;
                inputfield.InputPanelKey -= InputPanelKey;
                inputfield.TextChanged -= InputPanelTextChanged;
                inputfield.MaxLengthReached -= InputPanelMaxLengthReached;
                inputfield.InputPanelSpecificCommandReceived -= InputPanelSpecificCommandReceived;
                inputfield.Unparent();
                inputfield.Dispose();
                inputfield = null;
            }
            this.Unparent();
            this.Dispose();
            SearchLogger.Log("DestoryView end");
        }

        /// <summary>
        /// Returns early while the partial result view is shown, so focus stays where that view put
        /// it.
        /// </summary>
        public void SetFocus(object o = null)
        {
            if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("----- partial view type, do not set focus to entry, return !!! ");
                return;
            }
            FunctionProvider.Instance.PerformanceCheck("INPUTFIELD_SET_FOCUS_START");
            SearchLogger.Log("set focus to entry view");
            FocusManager.Instance.SetCurrentFocusView(inputfield);
            string specificDataStr = "layouttype=1&entrylimit=255&action=clearall_for_voice_commit&caller=" + CommonFunction.GetSearchAllAppName();
            int autoKeywordCount = entryViewModel.autoKeywordCollection.ModelSize;
            SearchLogger.Log("inputfield.Text.Length : " + inputfield.Text.Length);
            SearchLogger.Log("autokeywords count : " + autoKeywordCount);
            SearchLogger.Log("is chinese input : " + TVStatusGetter.Instance.IsChineseKeyboard());

            // Highlight value 4 is chosen only when there is text, there are suggestions and the
            // keyboard is not Chinese; for example text "abc" with 3 suggestions on a non-Chinese
            // keyboard gives "&IMEHighlight=4", and empty text always gives "&IMEHighlight=2".
            if(inputfield.Text.Length > 0 && autoKeywordCount > 0 && !TVStatusGetter.Instance.IsChineseKeyboard())
            {
                specificDataStr = specificDataStr + "&IMEHighlight=4";
            }
            else
            {
                specificDataStr = specificDataStr + "&IMEHighlight=2";
            }

            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            // Clearing these launch flags lets later text changes reach the search timer again,
            // since InputPanelTextChanged returns early while any of them is set.
            StateMachine.EnterPointState.launchFromBixby = false;
            StateMachine.EnterPointState.launchFromVIF = false;
            StateMachine.EnterPointState.isReLaunchFromHidePartial = false;
            FunctionProvider.Instance.PerformanceCheck("INPUTFIELD_SET_FOCUS_END");
        }

        private void CreateEntryView()
        {
            FunctionProvider.Instance.PerformanceCheck("CREATE_INPUT_FIELD_START");
            FunctionProvider.Instance.PerformanceCheck("DRAW_INPUT_FIELD");
            SearchLogger.Log("before new InputFieldWide");
            // Sized in units to 229 by 11, and allowed to shrink to 124 units wide because the
            // width policy is set to Free below.
            inputfield = new InputFieldWide("C_InputFieldW_01")
            {
                Name = "InputFieldW",
                UnitSizeHeight = INPUT_FIELD_HEIGHT,
                UnitSizeWidth = INPUT_FIELD_W_MAX,
                MinimumUnitSize = new UnitSize(INPUT_FIELD_W_MIN, INPUT_FIELD_HEIGHT),
            };

            // Starts with a default hint; RequestCachedDomainHintAsync may replace it a few
            // seconds later with the cached domain hint.
            inputfield.HintText = GetDefaultDomainHintText();
            // Same limit as the entrylimit=255 value sent to the IME panel in the specific-data
            // strings.
            inputfield.MaximumInputtedTextLength = 255;
            inputfield.Focusable = true;
            // The panel is not raised automatically on focus; ShowInputPanel opens it explicitly
            // with a fixed position and alignment.
            inputfield.StateEnableAutoInputPanel = false;
            inputfield.IconUnitSize = new UnitSize(INPUT_FIELD_ICON_W_H,INPUT_FIELD_ICON_W_H);
            inputfield.IconResourceURL = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_HEAD_720P : ResourceManager.ICON_SEARCH_HEAD;
            inputfield.MainInfoAreaItemGap = 3;
            RequestCachedDomainHintAsync();
            // ActionButton is looked up by reflection, so the Search title is set only when the
            // InputFieldWide type in use has that public property, and no compile-time dependency
            // on it is needed.
            var actionButtonProperty = inputfield.GetType().GetProperty("ActionButton", BindingFlags.Public | BindingFlags.Instance);
            if (actionButtonProperty != null)
            {
                SearchLogger.E("support ActionButton ");
                actionButtonProperty.SetValue(inputfield, InputMethod.ActionButtonTitleType.Search);
            }

            SearchLogger.Log("after new InputFieldWide");
            inputfield.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Free;
            inputfield.ThemeColor["HintTextColor"].ColorChip = "CC_Basic150";
            inputfield.ThemeColor["InputTextColor"].ColorChip = "CC_Basic1100";
            inputfield.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(1f, 1f, 1f));
            var mainInfoArea = inputfield.GetElement("MainInfoArea") as Layout;
            if (mainInfoArea != null)
            {
                mainInfoArea.LayoutParam.Padding.Top = 2;
                mainInfoArea.LayoutParam.Padding.Bottom = 2;
            }
            var inputBox = inputfield.GetElement("InputBox") as InputBox;

            if(inputBox != null)
            {
                inputBox.Ellipsis = true;
                // The inner TextField receives keys before the wide field, so its own Right-key
                // handler is hooked here to catch Right presses from detent devices.
                var textField = inputBox?.FindChildByName("TextField") as TextField;
                if(textField != null)
                {
                    SearchLogger.Log("");
                    textField.KeyEvent += TextField_KeyEvent;
                }
            }

            // The plate and icon elements are optional; each is changed only when the field
            // reports it and it has the expected type.
            if(inputfield.GetElement("UIPlate") != null)
            {
                var uiplate = inputfield.GetElement("UIPlate") as UIPlate;
                if(uiplate != null && uiplate != null)
                {
                    uiplate.Hide();
                }
            }

            if(inputfield.GetElement("InputIcon") != null)
            {
                var inputIcon = inputfield.GetElement("InputIcon") as ImageBox;
                if(inputIcon != null && inputIcon != null)
                {
                    inputIcon.ThemeColor["OverlayColor"].ColorChip = "CC_Basic1100";
                }
            }

            inputfield.ThemeColor["CursorColorInternal"].ColorChip = "CC_Basic1100";
            inputfield.AutoCapitalType = InputBox.AutoCapitalTypes.None;
            Add(inputfield);
            // The layout is updated before the handlers are attached, so sizing done while adding
            // the field does not trigger the focus and text handlers below.
            FunctionProvider.Instance.UpdateLayout(this);
            // The Return meta key starts disabled because the field is empty;
            // InputPanelTextChanged enables it once there is non-blank text.
            inputfield.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.ReturnKey);
            inputfield.FocusChanged += InputFieldFocusChanged;
            inputfield.KeyEvent += InputFieldKey;
            inputfield.Execute += Inputfield_Execute;
            inputfield.InputPanelKey += InputPanelKey;
            inputfield.TextChanged += InputPanelTextChanged;
            inputfield.MaxLengthReached += InputPanelMaxLengthReached;
            inputfield.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;
            FunctionProvider.Instance.PerformanceCheck("CREATE_INPUT_FIELD_END");
        }

        /// <summary>
        /// Clears the hardware keyboard flag before reopening the panel, so the system treats the
        /// next input as coming from the on-screen keyboard.
        /// </summary>
        private void Inputfield_Execute(object sender, Component.ExecuteEventArgs e)
        {
            Tizen.TV.System.Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
            ShowInputPanel();
            ThumbInfoToastView.Instance.HideInfo();
        }

        /// <summary>
        /// Handles only Right key-down from a detent device while the field is empty; returning
        /// true consumes the key, and focus moves to the background view only when a full result
        /// view with a best match is shown or the caller is the search-all app.
        /// </summary>
        private bool TextField_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);
            if(e.Key.State == global::Tizen.NUI.Key.StateType.Down
               && e.Key.KeyPressedName == "Right")
            {
                if((FunctionProvider.IsDetentKeyDevice(e))
                   && inputfield.Text == "")
                {
                    if((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
                        && StateMachine.SearchResultViewState.isBestMatchShown)
                       || CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName()) 
                    {
                        SearchLogger.Log("Move focus down to bgView.");
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)true);
                    }
                    return true;
                }
            }
            return false;
        }

        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            SearchLogger.Log("is input box focused : " + isFocused);
            if(isFocused)
            {
                // Only non-search-all callers get the panel raised on focus; for the search-all
                // app focus alone does not open it.
                if(CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                {
                    SearchLogger.Log("auto show ime panel in store.");
                    ShowInputPanel();
                }
                
                // Voice guide text is "<text box label>, " followed by the typed text, or by the
                // hint when the field is empty.
                string tts = SearchTextResources.TextResources.Resources.TV_SID_TEXT_BOX + ", ";
                if(inputfield.Text == "")
                {
                    tts += inputfield.HintText;
                }
                else
                {
                    tts += inputfield.Text;
                }
                SearchLogger.Log("tts:" + tts);
                FunctionProvider.Instance.VoiceGuide(tts); 
                SearchLogger.Log("input box focus in");
            }
            else
            {
                SearchLogger.Log("input box lost focus");
            }
        }

        public void UpdateDomianHintTextOnInputField(object o)
        {
            SearchLogger.Log("language changed or domain is updated for entry view");
            try
            {
                // An empty task followed by a continuation on the UI scheduler moves the hint
                // update onto the UI thread, whichever thread raised the mediator event.
                Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to update domain data...");
                }).ContinueWith(t =>
                {
                    string tmp = SearchTextResources.TextResources.Resources.SID_PLEASE_ENTER_A_KEYWORD;
                    if(CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())//search from TVContainer
                    {
                        // For the search-all app the domain hint comes from the cache, and a
                        // single space is used when the cache is empty so that no default hint
                        // shows.
                        tmp = DomainCollection.GetCachedDomainHintString();
                        if(String.IsNullOrEmpty(tmp))//no any cache, no value
                        {
                            tmp = " ";
                        }
                    }
                    inputfield.HintText = tmp;
                    inputfield.UpdateLayout();
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            catch(Exception e)
            {
                SearchLogger.Log("e.message = " + e.Message);
            }
        }

        /// <summary>
        /// For the search-all app, waits 3 s and then applies the cached domain hint; if none is
        /// cached it waits another 1 s and asks the server for the domain list, which later arrives
        /// through the domain-list-updated event.
        /// </summary>
        private async void RequestCachedDomainHintAsync()
        {
            if(CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
            {
                SearchLogger.Log("Apps Case, not request domain API, return.");
                return;
            }

            SearchLogger.Log("Wait for 3000 ms (Before getting cached data)... start");
            await Task.Delay(3000);
            SearchLogger.Log("Wait for 3000 ms (Before getting cached data)... end.");

            string hint = DomainCollection.GetCachedDomainHintString();
            SearchLogger.Log("Cached Hint: " + hint);
            if(String.IsNullOrEmpty(hint))
            {
                SearchLogger.Log("Wait for 1000 ms (Before request domain)... start");
                await Task.Delay(1000);
                SearchLogger.Log("Wait for 1000 ms (Before request domain)... end.");

                DomainAPI.GetSearchDomains();
            }
            else
            {
                // The continuation runs on the UI scheduler; the null check inside covers the view
                // having been destroyed during the delays.
                await Task.Factory.StartNew(() =>
                {
                    SearchLogger.Log("Starting to update domain data...");
                }).ContinueWith(t =>
                {
                    //falsh when use cached data, and use refreshed string(by request api) if they are difference
                    if(inputfield == null)
                    {
                        return;
                    }
                    inputfield.HintText = hint;
                    inputfield.UpdateLayout();
                }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
        }

        private string GetDefaultDomainHintText()
        {
            string retHint;
            if(CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())//search from TVContainer
            {
                retHint = " ";//avoid default hint to be used, because ime may hide
            }
            else
            {
                retHint = SearchTextResources.TextResources.Resources.SID_PLEASE_ENTER_A_KEYWORD;
            }

            SearchLogger.Log("hint text(this may be updated after getting cache or server data) : " + retHint);
            return retHint;
        }

        public void SetKpiExitMethod(string method)
        {
            kpiExitMethod = method;
        }

        /// <summary>
        /// Sends the input-session duration with the current exit method. Both times are taken with
        /// the same format string, and the difference is divided by 1000 before sending.
        /// </summary>
        public void SendKpiEV006()
        {
            // kpiEnterTime is empty until IMEShowProcess has run once, so a hide before any show
            // sends nothing.
            if(String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0)
            {
                SearchLogger.Log("-----error!!! String.IsNullOrEmpty(kpiEnterTime) || kpiEnterTime.Length <= 0");
                return;
            }
            var interval = TimeMgr.ConvertStringToUTCTime(TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ")) - TimeMgr.ConvertStringToUTCTime(kpiEnterTime);
            //ms -> s
            interval = interval / 1000;
            KpiLogger.Instance.SendKpiEV006(kpiExitMethod, interval.ToString());
            kpiExitMethod = "na";//reset
        }

        //input started
        public void IMEShowProcess()
        {
            SearchLogger.Log("After IME show, do this!!!");

            // Cleared here because only key events set it back to true, whenever a USB keyboard is
            // detected.
            StateMachine.EntryViewState.isUSBKeyboard = false;//this is not enough, because = true is handle in key event only!!!
            FunctionProvider.Instance.PerformanceCheck("IME_PANEL_SHOWN");
            StateMachine.EntryViewState.isIMEShown = true;

            SearchLogger.Log("re-set flags"); 
            kpiEnterTime = TimeMgr.GetCurLocalTimeStr("%Y-%m-%dT%H:%M:%SZ");

            KpiLogger.Instance.SendKpiEV005();

            //this is default value, so must be re-set by launch point
            StateMachine.EnterPointState.enterPoint = "all";

            //when first in, show ime will trigger inputtextchanged event. must handle by the flag
            if(isFirstIn)
            {
                isFirstIn = false;
            }
            ResetIME();

            //for IME1.5
            SetImeKeywords();

            inputfield.HintText = " ";//According to design, there should not be hint in search box when ime is shown
            inputfield.UpdateLayout();
        }

        //input finished
        public void IMEHideProcess()
        {
            SearchLogger.Log("After IME hide, do this!!!");

            SearchLogger.Log("visibility: false / inputfield.Text : " + inputfield.Text);
            StateMachine.EntryViewState.isIMEShown = false;

            UpdateDomianHintTextOnInputField(null);//hide

            if(!StateMachine.EntryViewState.isIMEInputFinish
               && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
               && StateMachine.SearchResultViewState.isBestMatchShown)
            {
                ProcessDone();
            }

            StateMachine.EntryViewState.isIMEInputFinish = true;
        }

        /// <summary>
        /// Fires on each text edit. Blank text resets the query and shows history; otherwise
        /// duplicates and voice, Bixby or relaunch cases are skipped, and the rest restart the 100
        /// ms debounce timer.
        /// </summary>
        private void InputPanelTextChanged(object sender, string keyword)
        {
            SearchLogger.Log("inputed keyword");
            FunctionProvider.Instance.PerformanceCheck("INPUT_KEYWORD");

            // Trimming means "abc" and "abc " count as the same text, so adding a trailing space
            // neither triggers a new search nor counts as empty.
            string currentText = keyword.Trim();
            SearchLogger.Log("current text: [" + currentText + "]");
            if(currentText == "")
            {
                SearchLogger.Log("SET inputKeyword EMPTY!");

                //when edit empty, set curQueryString=""
                StateMachine.EntryViewState.inputKeyword = currentText;
                StateMachine.SearchResultViewState.currentParsingRestID = "";

                if(CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                {
                    // For the search-all app an empty query returns to the landing page and leaves
                    // the IME open; other callers are told of the empty text through
                    // COMMONSEARCH_TEXT_CHANGE.
                    viewManager.ShowLandingPageView(false);//Do not hide IME.
                }
                else
                {
                    JsonData keywordData = new JsonData();
                    keywordData["keyword"] = inputfield.Text;
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, keywordData);
                }
                // Suggestions are cleared before SetImeKeywords so that, with empty text, the
                // panel shows recent keywords.
                entryViewModel.autoKeywordCollection.ClearAll();

                SetImeKeywords();
                inputfield.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.ReturnKey);
                // preText is set to "" so that typing the same text again after clearing still
                // counts as a change.
                preText = currentText;

                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;
                StateMachine.EntryViewState.isIMEInputFinish = false;
                return;
            }
            else
            {
                inputfield.EnableMetaKeyAtInputPanel(true, InputBox.InputPanelMetaKey.ReturnKey);
            }

            if(preText == currentText)
            {
                SearchLogger.Log("preText is same to current text");
                return;
            }

            preText = currentText;

            if(StateMachine.EnterPointState.launchFromVIF || StateMachine.EnterPointState.isReLaunchFromHidePartial)
            {
                SearchLogger.Log("vif launch search or re launch from hide partial view, return");
                return;
            }

            if(StateMachine.EnterPointState.launchFromBixby)
            {
                SearchLogger.Log("bixby launch search, return");
                return;
            }

            if(StateMachine.EntryViewState.isFromVoiceQueryFullscreen)
            {
                SearchLogger.Log("Query is From Voice Fullscreen, return.");
                // The voice fullscreen flag suppresses just one text change and is then cleared.
                StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;
                return;
            }

            if(textChangedTimer == null)
            {
                textChangedTimer = new Timer(100);
                textChangedTimer.Tick += TextChangedTimer;
            }
            // Stop followed by Start restarts the 100 ms wait on each edit, so typing "a", "ab",
            // "abc" less than 100 ms apart produces one tick, which sees "abc".
            textChangedTimer.Stop();
            StateMachine.EntryViewState.isIMEInputFinish = false;
            textChangedTimer.Start();
        }

        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            SearchLogger.Log("---start---");

            // The background is replaced only when one is already set; a view with no background
            // keeps none.
            if(!string.IsNullOrEmpty(BackgroundImage))
            {
                SearchLogger.Log("------");
                BackgroundImage = ResourceManager.GetHeaderBg();
            }
            base.OnHighContrastChanged(sender, e);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Returns true only when the terms value equals 1; any other value tries to show the terms
        /// popup and returns false, even when creating the popup throws.
        /// </summary>
        private bool CheckTermsAndCondition()
        {
            SearchLogger.Log("-----");
            if(FunctionProvider.Instance.GetTermsAndCondition() != 1)
            {
                try
                {
                    PopupManager.Instance.CreatePopup("ask_check_terms_condition", "");
                    return false;
                }
                catch(Exception e)
                {
                    SearchLogger.Log("Catch Exception : " + e);
                    return false;
                }
            }
            else
                return true;
        }

        /// <summary>
        /// Returning false from every path makes the NUI timer fire once per Start. Network state
        /// comes from the connection callback when that callback is registered, and from
        /// FunctionProvider otherwise.
        /// </summary>
        private bool TextChangedTimer(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("start");

            bool bResult = true;
            if(NetworkUtil.Instance.GetIsNetworkChangedCallbackRegistered())
            {
                if(NetworkUtil.Instance.GetCurrentNetworkState() == Tizen.Network.Connection.ConnectionState.Disconnected)
                {
                    bResult = false;
                    SearchLogger.Log("network  error!!!");
                }
            }
            else if(!FunctionProvider.Instance.GetNetworkState())
            {
                bResult = false;
                SearchLogger.Log("network  error!!!");
            }

            if(!bResult)
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                return false;
            }

            if(!CheckTermsAndCondition())
            {
                SearchLogger.Log("smarthub error!!!");
                return false;
            }

            if(inputfield == null)
            {
                SearchLogger.Log("inputfield == null , return");
                return false;
            }

            // The text-change event is raised on every tick, while suggestions are fetched only
            // when the last key did not come from a USB keyboard.
            JsonData keywordData = new JsonData();
            keywordData["keyword"] = inputfield.Text;
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TEXT_CHANGE, keywordData);

            if(!StateMachine.EntryViewState.isUSBKeyboard)
            {
                entryViewModel.Fetch(inputfield.Text);
            }

            return false;
        }

        private void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            SearchLogger.Log("Text Length[" + inputfield.Text.Length + "] Max Text Length [" + currentLength + "]");
            SearchLogger.Log("Exceed the maxmimum text length");
        }

        private void InputPanelSpecificCommandReceived(object sender, string command)
        {
            SearchLogger.Log("Private Command is " + command);

            // This command clears all recent keywords, tells the recent-keyword view about the
            // deletion, and empties both the suggestion list and the IME keyword row.
            if(command == "IME_F34")
            {
                RecentKeywordCollection.Instance.ClearAllKeyword();
                SearchLogger.Log("Clear IME History");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, CommonDefine.HistoryChangeType.Delete);

                entryViewModel.autoKeywordCollection.ClearAll();
                ClearImeKeywords();
            }
            else if(command == "Clear_current_str")
            {
                SearchLogger.Log("pre Auto keywords.Count: " + entryViewModel.autoKeywordCollection.ModelSize);
                // Setting empty text also raises TextChanged, which then runs the empty-text path
                // of InputPanelTextChanged.
                SetKeyword("");//add set keyword("") to clear ime highlight range
            }
            else if(command == "IME_CLEAR_ENTRY")//back in ime
            {
                SearchLogger.Log("need to show history keywords");
                SetImeKeywords();
            }
            else if(command == "IME_KEY_Right" && !FunctionProvider.Instance.IsOSDReversed()
                    || command == "IME_KEY_Left" && FunctionProvider.Instance.IsOSDReversed()
                    || command == "IME_KEY_Down" && StateMachine.EnterPointState.isSeroTV)
            {
                if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE)
                {
                    if(StateMachine.SearchResultViewState.isBestMatchShown)
                    {
                        ProcessDone();
                        return;
                    }
                    else if(StateMachine.SearchResultViewState.isNoResultShown)
                    {
                        SearchLogger.Log("Move focus to no result button.");
                        HideInputPanel();
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)false);
                        return;
                    }
                }
                else
                {
                    // On the landing page focus moves down only after loading has finished; in
                    // other view types the key is ignored here.
                    if((!StateMachine.SearchResultViewState.isLoadingViewShow)
                       && StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.INIT_LANDING_PAGE_VIEW_TYPE)
                    {
                        SearchLogger.Log("Move focus down to landingpage.");
                        HideInputPanel();
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)false);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// After a factory reset the history keyword row is refreshed, but only when the field is
        /// empty, because with text the row shows suggestions instead.
        /// </summary>
        private void ClearHistoryKeywords(object o)
        {
            SearchLogger.Log("");
            if(inputfield.Text == "")
            {
                SetImeKeywords();
            }
        }

        /// <summary>
        /// Handles meta keys from the IME panel. Every key, handled or not, is then passed to
        /// QuickKeyController.
        /// </summary>
        private void InputPanelKey(object sender, string keyName)
        {
            SearchLogger.Log("keyName : " + keyName);
            switch(keyName)
            {
                case "Select":
                    SearchLogger.Log("InputPanel Done metaKey is pressed");
                    // Select commits when a best match is shown, moves to the no-result button
                    // when there are no results, and otherwise leaves focus in the field.
                    if(StateMachine.SearchResultViewState.isBestMatchShown)
                    {
                        SetKpiExitMethod("OK");
                        ProcessDone();
                    }
                    else if(StateMachine.SearchResultViewState.isNoResultShown)
                    {
                        SearchLogger.Log("Move focus to no result button.");
                        HideInputPanel();
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)false);
                    }
                    else
                    {
                        SearchLogger.Log("if there is no result, keep the focus intact");
                    }
                    break;
                case "Cancel":
                    SearchLogger.Log("InputPanel Cancel metaKey is pressed");
                    SetKpiExitMethod("return");
                    if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
                       && StateMachine.SearchResultViewState.isBestMatchShown)
                    {
                        ProcessDone();
                    }
                    // Cancel moves focus out whenever loading is not shown, hiding the panel first
                    // only when it is marked as shown; ProcessDone above may already have hidden
                    // it.
                    if(!StateMachine.SearchResultViewState.isLoadingViewShow)
                    {
                        SearchLogger.Log("Move focus to no result button or landingpage first item.");
                        if(StateMachine.EntryViewState.isIMEShown)
                        {
                            HideInputPanel();
                        }
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)false);
                    }
                    break;
                case "XF86Exit":
                    if(StateMachine.EntryViewState.isIMEShown)
                    {
                        SetKpiExitMethod("exit");
                    }
                    // On Exit the focus handler is detached so that the focus loss during exit
                    // does not run InputFieldFocusChanged.
                    inputfield.FocusChanged -= InputFieldFocusChanged;
                    break;
                case "XF86Search":
                    if(CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        SetKpiExitMethod("na");
                        SearchLogger.Log("receive XF86Search key in inputfield.InputPanelKey,  Window.Instance.KeyEvent cannot receive XF86Search key any more,  need handle it here");
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                    }
                    break;
                default:
                    break;
            }
            // The UTC timestamp is reduced modulo 1,000,000 to fit the uint argument; for example
            // 5123456 becomes 123456.
            QuickKeyController.Instance.ProcessKey(keyName, (uint)((TimeMgr.GetCurUtcTimestamp() % 1000000L)));
        }

        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            SearchLogger.Log("e.Key.DeviceName : " + e.Key.DeviceName);

            // The USB keyboard flag is set again on every key event, so it always reflects the
            // device of the last key.
            if(FunctionProvider.IsUSBKeyboard(e))
            {
                StateMachine.EntryViewState.isUSBKeyboard = true;
            }
            else
            {
                StateMachine.EntryViewState.isUSBKeyboard = false;
            }

            if(e.Key.State == global::Tizen.NUI.Key.StateType.Down)
            {
                switch(e.Key.KeyPressedName)
                {
                    // Left is always consumed, so focus handling elsewhere never sees it while the
                    // field has focus.
                    case "Left":
                        SearchLogger.Log("----- add protection code here to block Left/Right key from IME, to avoid handle by other focusable component's auto focus (inputfield lost focus and IME panel hide)");
                        return true;
                    case "Right":
                        if(FunctionProvider.IsDetentKeyDevice(e))
                        {
                            if((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
                                && StateMachine.SearchResultViewState.isBestMatchShown)
                               || CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                            {
                                SearchLogger.Log("Move focus down to bgView.");
                                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)true);
                            }
                        }
                        else
                        {
                            SearchLogger.Log("----- add protection code here to block Left/Right key from IME, to avoid handle by other focusable component's auto focus (inputfield lost focus and IME panel hide)");
                        }
                        return true;
                    case "Up":
                        // The subtraction is unsigned and lastKeyTime is updated even when a press
                        // is blocked. With presses at 1000, 1200 and 1550 ms the second is blocked
                        // (200 < 300) and the third passes (350), while presses every 100 ms keep
                        // being blocked until there is a 300 ms gap.
                        if(((uint)e.Key.Time - lastKeyTime) >= 300)
                        {
                            lastKeyTime = (uint)e.Key.Time;
                        }
                        else
                        {
                            SearchLogger.Log("Block continue pressed up key : " + ((uint)e.Key.Time - lastKeyTime));
                            lastKeyTime = (uint)e.Key.Time;
                            return true;
                        }
                        break;
                    case "XF86Back":
                        SearchLogger.Log("isIMEShown: " + StateMachine.EntryViewState.isIMEShown);
                        // Back closes a shown panel first. With the panel closed, non-search-all
                        // callers clear the field and results and exit, and the search-all app
                        // leaves the key unconsumed.
                        if(StateMachine.EntryViewState.isIMEShown)
                        {
                            HideInputPanel();
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)false);
                            return true;
                        }
                        else if(CommonFunction.GetCallerID() != CommonFunction.GetSearchAllAppName())
                        {
                            SetKeyword("");//add set keyword("") to clear ime highlight range
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CLEAR_FULL_SEARCH_VIEW_ALL_DATA, null);
                            KpiLogger.Instance.pgExitMethod = "return";
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case "Return":
                        SearchLogger.Log("press enter on R/C");
                        // Enter from a USB keyboard or an IME key commits the search; Enter from
                        // the remote control reopens the on-screen panel.
                        if(StateMachine.EntryViewState.isUSBKeyboard || FunctionProvider.IsIMEKey(e))
                        {
                            StateMachine.EntryViewState.isUSBKeyboard = true;
                            ProcessDone();
                            return true;
                        }
                        Tizen.TV.System.Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
                        ShowInputPanel();
                        return true;
                    default:
                        break;
                }
            }
            // When results are shown, a Return key-up is also handled, with the same
            // commit-or-reopen rule as the key-down case.
            if((StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE
                && StateMachine.SearchResultViewState.isBestMatchShown)
               || StateMachine.SearchResultViewState.isNoResultShown)
            {
                if(e.Key.State == global::Tizen.NUI.Key.StateType.Up
                   && e.Key.KeyPressedName == "Return")
                {
                    SearchLogger.Log("press enter on R/C");
                    SearchLogger.Log("isUSBKeyboard : " + StateMachine.EntryViewState.isUSBKeyboard);
                    if(StateMachine.EntryViewState.isUSBKeyboard || FunctionProvider.IsIMEKey(e))
                    {
                        StateMachine.EntryViewState.isUSBKeyboard = true;
                        ProcessDone();
                        return true;
                    }
                    Tizen.TV.System.Vconf.SetBool(VconfWrapper.BoolKeys.HW_KEYBOARD_INPUT_DETECTED, false);
                    ShowInputPanel();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Commits the query. It checks network and then terms, hides the panel (which also sends
        /// the EV006 KPI), marks input as finished, and moves focus to the results only when a best
        /// match is shown.
        /// </summary>
        private void ProcessDone()
        {
            SearchLogger.Log("begain");
            if(!FunctionProvider.Instance.GetNetworkState())
            {
                PopupManager.Instance.CreatePopup("ask_check_network", "");
                SearchLogger.Log("network  error!!!");
                return;
            }
            if(!CheckTermsAndCondition())
            {
                SearchLogger.Log("-----network or smarthub error!!!");
                return;
            }

            HideInputPanel();
            StateMachine.EntryViewState.isIMEInputFinish = true;

            if(StateMachine.SearchResultViewState.isBestMatchShown)
            {
                //3.Move focus to first result item.
                SearchLogger.Log("Move focus down to first item of search result.");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, (object)false);
            }
            else
            {
                SearchLogger.Log("search results is empty now");
            }
        }

        /// <summary>
        /// Sends the panel setup string: layout type, the 255-character limit, the voice-commit
        /// clear action and the search-all app name as caller.
        /// </summary>
        private void ResetIME()
        {
            string specificDataStr = "layouttype=1&entrylimit=255&action=clearall_for_voice_commit&caller=" + CommonFunction.GetSearchAllAppName();
            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        //getting byte length
        private int GetByteLength(string input)
        {
            return global::System.Text.Encoding.Default.GetByteCount(input);
        }

        private void ClearImeKeywords()
        {
            SearchLogger.Log("ClearImeKeywords");

            if(!StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("ime panel hide , do not show keywords");
                return;
            }
            SearchLogger.Log("inputfield.Text : " + inputfield.Text);
            // An empty autoword value clears the keyword row; nothing is sent while the panel is
            // hidden.
            string specificDataStr = "ignorecaller=1&autoword=";
            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        /// <summary>
        /// Sends up to five keywords to the panel: recent keywords when the field is empty,
        /// otherwise current suggestions, which are skipped on a Chinese keyboard or when the
        /// country code is CN.
        /// </summary>
        private void SetImeKeywords()
        {
            if(!StateMachine.EntryViewState.isIMEShown)
            {
                SearchLogger.Log("ime panel hide , do not show keywords");
                return;
            }
            SearchLogger.Log("inputfield.Text : " + inputfield.Text);
            List<string> keywords = new List<string>();
            if(inputfield.Text == "")
            {
                SearchLogger.Log("keywords is empty, need show history keywords");
                //history keyword
                var tmpHisKeywordList = RecentKeywordCollection.Instance.GetIMEKeywords();
                SearchLogger.Log("His keywords.Count = " + tmpHisKeywordList.Count);
                int max = tmpHisKeywordList.Count > 5 ? 5 : tmpHisKeywordList.Count;
                SearchLogger.Log("keyword_MAXN => " + max);
                for(int j = 0; j < max; j++)
                {
                    SearchLogger.Log("his keyword[" + j + "] " + tmpHisKeywordList[j]);
                    keywords.Add(tmpHisKeywordList[j]);
                }
                SearchLogger.Log("keywords.Count = " + keywords.Count);
            }
            else
            {
                SearchLogger.Log("keywords is not empty, need show auto keywords");

                if(TVStatusGetter.Instance.IsChineseKeyboard())//Chinese keyboard
                {
                    SearchLogger.Log("it is chinese keyboard , do not send auto keyword to ime panel");
                    return;
                }

                if(SystemSettingsWrapper.Instance.GetCountrycode() == "CN")
                {
                    SearchLogger.Log("China TV, do not send specific data to IME.");
                    return;
                }

                List<object> autoKeywords = entryViewModel.autoKeywordCollection.GetDataList();
                int max = autoKeywords.Count > 5 ? 5 : autoKeywords.Count;
                SearchLogger.Log("keyword_MAXN => " + max);
                for(int j = 0; j < max; j++)
                {
                    SearchLogger.Log("auto keyword[" + j + "] " + autoKeywords[j].ToString());
                    keywords.Add(autoKeywords[j].ToString());
                }
            }

            string specificDataStr = "ignorecaller=1&autoword=";
            // Keywords are joined with a two-character separator made of the characters with codes
            // 7 and 6.
            string sep = Convert.ToChar(7).ToString() + Convert.ToChar(6);

            for(int i = 0; i < keywords.Count; i++)
            {
                string tmpKeyword = keywords[i];
                tmpKeyword = Regex.Replace(tmpKeyword, "&quot;", "\"");
                tmpKeyword = Regex.Replace(tmpKeyword, "&", "\u000C");
                tmpKeyword = Regex.Replace(tmpKeyword, "=", "\u000B");
                if(i == 0)
                    specificDataStr += tmpKeyword;
                else
                    specificDataStr = specificDataStr + sep + tmpKeyword;
            }

            SearchLogger.Log("send specificDataStr to ime data : " + specificDataStr);
            // The byte count is only logged and does not limit what is sent.
            SearchLogger.Log("send specificDataStr to ime data length : " + GetByteLength(specificDataStr));

            inputfield.SendSpecificDataToInputPanel(specificDataStr);
        }

        private void ShowAutoKeywords(object o)
        {
            SetImeKeywords();
        }

        /// <summary>
        /// Also sends the EV006 KPI whenever the field exists, so each hide reports the time since
        /// the last IME show together with the current exit method.
        /// </summary>
        public void HideInputPanel()
        {
            SearchLogger.Log("-----start");

            if(inputfield != null)
            {
                inputfield.HideInputPanel();
                SendKpiEV006();
            }

            SearchLogger.Log("-----end");
        }

        public void ShowInputPanel()
        {
            SearchLogger.Log("-----start");

            if(inputfield != null)
            {
                var inputBox = inputfield.GetElement("InputBox") as InputBox;
                if(inputBox != null)
                {
                    // The inner box gets focus before the panel is shown, so the panel attaches to
                    // this field.
                    inputBox.SetFocus();
                }
                inputfield.SendSpecificDataToInputPanel("action=dynamic_ui_search");
                if(FunctionProvider.Instance.IsOSDReversed())
                {//input panel align does not support reverse
                    // A reversed OSD is handled by anchoring the panel's top-right corner at
                    // screen width minus the padding, since the panel alignment does not mirror by
                    // itself.
                    inputfield.ShowInputPanel(DisplayMetrics.Instance.UnitToPixel(CommonDefine.SCREEN_W - IME_LEFT_RIGHT_PADDING), DisplayMetrics.Instance.UnitToPixel(IME_TOP_PADDING), InputMethodContext.InputPanelAlign.TopRight);
                }
                else
                {
                    inputfield.ShowInputPanel(DisplayMetrics.Instance.UnitToPixel(IME_LEFT_RIGHT_PADDING), DisplayMetrics.Instance.UnitToPixel(IME_TOP_PADDING), InputMethodContext.InputPanelAlign.TopLeft);
                }
            }

            SearchLogger.Log("launchFromVIF => " + StateMachine.EnterPointState.launchFromVIF);
            // Opening the panel ends any VIF or voice-fullscreen launch, so later text changes are
            // processed normally.
            StateMachine.EnterPointState.launchFromVIF = false;
            SearchLogger.Log("isFromVoiceQueryFullscreen =>" + StateMachine.EntryViewState.isFromVoiceQueryFullscreen);
            StateMachine.EntryViewState.isFromVoiceQueryFullscreen = false;

            SearchLogger.Log("-----end");
        }

        public void SetKeyword(object keyword)
        {
            if(inputfield != null)
            {
                SearchLogger.Log("-----set inputfield.Text = " + keyword);
                // A keyword that is not a string sets the text to null.
                inputfield.Text = keyword as string;
            }
        }

        public string GetKeyword()
        {
            if(inputfield != null)
            {
                return inputfield.Text;
            }
            // Returns null, not an empty string, when the field does not exist yet or has been
            // destroyed.
            return null;
        }

        private void ShowInputPanel_EventHandler(object o)
        {
            ShowInputPanel();
        }

        private void HideInputPanel_EventHandler(object o)
        {
            HideInputPanel();
        }
    }
}
