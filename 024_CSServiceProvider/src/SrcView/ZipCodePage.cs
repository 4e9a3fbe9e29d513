/*
 * Runs the zip code step of the service provider setup wizard: the viewer types a zip code or
 * ticks all locations, the page checks it against the server, and the wizard moves on. WhetherSkip
 * resets the per-entry state and OnPrepare builds the title. OnShow then renders the body at once,
 * or shows a loading screen and polls once a second in TimerDelaySwitchCB until network, access
 * token and support settings are ready. PreparingData loads any saved location and either verifies
 * it (UpdateSavedProvider, then ProviderListRequestCB) or opens the numpad. Input field, checkbox,
 * button and popup events all meet in PageBackEventCB. It flips the button between Later and Next
 * through UpdateDynamicText, sends server requests, or calls ProcessNextStep, which records a
 * status string and KPI logs before SwitchPage. CommonData.curSettingViewInfo, zipCodeStatus,
 * focusedView and bIsFirstEnter are shared across these paths.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSServiceProvider.MobileOOBE;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Wizard;
using Tizen.TV.Service.Wizard.Activity;

namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Wizard page for the zip code step. Members it uses but does not declare here, such as
    /// focusedView, bIsFirstEnter, pageWaitingSec, delaySwitchType and PageTemplate, are inherited,
    /// so their lifetimes span the base class's callbacks as well as this one's.
    /// </summary>
    internal class ZipCodePage : SPBasePage
    {
        /// <summary>
        /// Identity and layout values the wizard queries. ActivityId and PageName are set from the
        /// constructor arguments.
        /// </summary>
        public override string ActivityId { get; set; }
        public override string PageName { get; set; }
        public override Layout PageLayout { get; set; }

        /// <summary>
        /// Layout tree built by RenderBodyPart under the template's BODY area. Its depth depends on
        /// the provider display state, and each render replaces these references with new layouts.
        /// </summary>
        private Layout bodyLayout = null;
        private Layout layout_1_3 = null;
        private Layout layout_1_3_1 = null;
        private Layout layout_1_3_2 = null;
        private Layout layout_1_3_2_1 = null;
        private Layout inputAreaLayout = null;
        /// <summary>
        /// Scratch style reused for successive CreateLayout calls. After a render it holds only the
        /// style of the example row.
        /// </summary>
        private LayoutStyle layoutStyle;
        private Layout exampleLayout = null;

        private Layout buttonsLayout = null;
        private Layout checkBoxLayout = null;

        /// <summary>
        /// The single action button in the BUTTONS area. Its text, either Later or Next, also
        /// serves as state: UpdateDynamicText picks the top-right arrow from it, and SetPageFocus
        /// picks the focus target from it.
        /// </summary>
        private ButtonBasicText basicButton = null;

        private TextBox example = null;
        /// <summary>
        /// Exists only in the all-locations display state and is null otherwise. PageBackEventCB
        /// and SkipNext test it for null to decide whether the checkbox is part of focus
        /// navigation.
        /// </summary>
        private CSSPCheckBox allLocationbox = null;
        private CSSPInputFieldS csspInputFieldS = null;
        /// <summary>
        /// Tracks the zip check. GetLocalData sets EMPTY when no configuration is saved, and
        /// UpdateSavedProvider sets CHECKING while a saved zip is being verified. NORMAL means the
        /// zip was accepted or was sent after manual entry, and INVALID means verification failed.
        /// ProviderListRequestCB branches on whether the status was CHECKING.
        /// </summary>
        private ZipCodeStatus zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_EMPTY;
        /// <summary>
        /// Makes PageBackEventCB force the numpad open only once per entry when the numpad or IME
        /// appears while the field is not selected. WhetherSkip clears it on each entry.
        /// </summary>
        private bool isNumpadShownWithoutFocus = false;
        /// <summary>
        /// Spoken form of the server's sample zip code. UpdateZipCodeText fills it and
        /// GetFirstEnterTTS reads it. WhetherSkip clears it so a sample from an earlier entry is
        /// not spoken again.
        /// </summary>
        private string sampleZipCodeTts = string.Empty;
        /// <summary>
        /// Only stores the layer and identity. Views are built later, in OnPrepare and OnShow,
        /// because OnHide disposes them on every exit.
        /// </summary>
        public ZipCodePage(string activityId, string pageName, Tizen.NUI.Layer contentlayer)
        {
            SPLog.Info("ZipCodePage");
            this.ContentLayer = contentlayer;
            this.ActivityId = activityId;
            this.PageName = pageName;
        }

        /// <summary>
        /// Fills fixed ownership and component labels into the caller's structure. No page state is
        /// touched.
        /// </summary>
        public override void DeveloperInfo(ref DeveloperInfos info)
        {
            SPLog.Info("DeveloperInfo");
            info.Owner = "j.doe";
            info.MainComponent = "TP_OnTV";
            info.SubComponent = "TP_OnTV";
        }

        /// <summary>
        /// Arms bIsFirstShow so the first WhetherSkip after creation can detect an OOBE restart and
        /// allow a longer wait. It also raises the running flag that OnDestroy lowers.
        /// </summary>
        public override void OnCreate()
        {
            SPLog.Info("OnCreate");
            bIsFirstShow = true;
            VconfUtil.SetSpRunningFlag(true);
        }

        public override void OnDestroy()
        {
            SPLog.Info("OnDestroy");
            VconfUtil.SetSpRunningFlag(false);
        }

        /// <summary>
        /// Tears down the button, input field and checkbox on every exit. CreateButton and
        /// RenderBodyPart then build fresh ones on the next entry, because CreateButton only builds
        /// a button when basicButton is null.
        /// </summary>
        public override void OnHide(PageMovingDirections direction)
        {
            SPLog.Info("OnHide");

            try
            {
                CCommonUtil.isOOBERestarted = false;
                focusedView = null;
                // Clears the shared page name only while it still names this page, so a name
                // already set by the next page is kept.
                CCommonUtil.curShowingPageName = CCommonUtil.curShowingPageName == "ZipCodePage" ? string.Empty : CCommonUtil.curShowingPageName;

                RemoveTemplateItem("NECK", titleTextBox);
                RemoveTemplateItem("NECK", subtitle1TextBox);
                RemoveTemplateItem("NECK", subtitle2TextBox);

                // The mouse and key handlers are detached before the button is removed, so the
                // removed button no longer calls back into this page.
                mouseSupport?.RemoveMouseEvent(basicButton);

                if (basicButton != null)
                {
                    basicButton.KeyEvent -= OnButtonKeyEvent;
                }
                RemoveTemplateItem("BUTTONS", basicButton);
                basicButton = null;

                // The IME view is destroyed and the OSD state set to hidden before disposal. After
                // that, any code reading showingOSDStyle before the next render sees a closed
                // keypad.
                if (csspInputFieldS != null)
                {
                    csspInputFieldS.DestroyImeView();
                    csspInputFieldS.showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
                    csspInputFieldS.Dispose();
                    csspInputFieldS = null;
                }
                allLocationbox?.Dispose();
                allLocationbox = null;
                // Hide runs last, after the widgets are released. An exception earlier in the
                // block is logged and skips it.
                Hide();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Mobile setup messages go straight to the shared ZipCodeMobileOOBE instance. This page
        /// keeps no state for them.
        /// </summary>
        public override void OnMessageFromMobile(string message)
        {
            SPLog.Info("OnMessageFromMobile");
            ZipCodeMobileOOBE.Instance.OnMessageFromMobile(message);
        }

        public override void OnMobileConnected(MobileConnectionStatuses status)
        {
            SPLog.Info("OnMobileConnected");
        }

        public override void OnMobileDelaying(string mobileName)
        {
            SPLog.Info("OnMobileDelaying");
        }

        public override void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.MOBILE_UNCONNECTION_CANCEL)
        {
            SPLog.Info("OnMobileUnConnected");
        }

        /// <summary>
        /// When the wizard reports this page as current, its entry animation is over. Any switch
        /// recorded in delaySwitchType while animating is then carried out; NEXT_STEP_INVALID means
        /// none is pending.
        /// </summary>
        public override void OnPageChanged(string curpage, string prevpage)
        {
            CCommonUtil.PrintAppVersion();
            SPLog.Info($"curpage = {curpage},prevpage = {prevpage},delaySwitchType = {this.delaySwitchType},bIsWizardAniFinished = {this.bIsWizardAniFinished}");
            BnrUtil.Instance.Init();
            if (curpage == "ZipCodePage")
            {
                bIsWizardAniFinished = true;
                if (this.delaySwitchType != NextStepType.NEXT_STEP_INVALID)
                {
                    SwitchPage(delaySwitchType);
                }
            }

        }

        /// <summary>
        /// Answers text queries from other pages. For "req_is_needed_ontv_setting" the reply is
        /// "true" or "false" from CheckToSkip, using the direction last stored by WhetherSkip. For
        /// other messages the reply is left unchanged.
        /// </summary>
        public override void OnPageMessage(string from, string message, ref string reply)
        {
            SPLog.Err($"message: " + message);
            if (message == "request_to_skip_ug")
            {
                SPLog.Err($"request to skip");
            }
            else if (message == "req_is_needed_ontv_setting")
            {
                bool result = ZipCodePageUtil.CheckToSkip(pageDirection);
                reply = result ? "true" : "false";
                SPLog.Err($"reply:{result}");
            }
            else if (message == "bnr_service_ready")
            {
                BnrUtil.Instance.Init();
            }

        }

        public override void OnPagePassed(List<string> passedpage, PageMovingDirections direction)
        {
            SPLog.Info($"OnPagePassed");
        }

        /// <summary>
        /// Runs before OnShow. The UTC start time feeds the PG024 KPI log sent in ProcessNextStep
        /// and TimerDelaySwitchCB. The step numbers are cached as strings for the first-entry
        /// speech. bIsWizardAniFinished stays false until OnPageChanged reports this page.
        /// </summary>
        public override void OnPrepare(PageMovingDirections direction)
        {
            SPLog.Info("OnPrepare");

            HideIndicatorAndArrow();
            KpiData.Instance.startPageTime = System.DateTime.UtcNow;
            currentStepNum = WizardData.GetCurrentStepNum().ToString();
            totalStepCount = WizardData.GetTotalStepCount().ToString();
            SPLog.Err($"totalStepCount = {totalStepCount},currentStepNum={currentStepNum}");

            CCommonUtil.curShowingPageName = "ZipCodePage";
            bIsWizardAniFinished = false;
            CreateTemplate();
        }

        /// <summary>
        /// Rendering waits unless auto setup or an EWBS country applies, or network, token and
        /// support are all ready. Example: no auto setup, not EWBS, network down gives true for
        /// both clauses, so the loading screen shows and TimerDelaySwitchCB polls every 1000 ms.
        /// With network, token and support all true, the second clause is false and the body
        /// renders now.
        /// </summary>
        public override void OnShow(PageMovingDirections direction)
        {
            SPLog.Info("OnShow");
            if (!(BnrUtil.Instance.GetAutoSetupFlag() || EwbsUtil.CheckIfEWBSCountry())
                 && !(CCommonUtil.IsNetworkEabled() && VconfUtil.CheckATokenAvailable() && VconfUtil.CheckSupportSetting()))
            {
                PlayFullScreenLoading();
                TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
            }
            else
            {
                RenderBodyPart();
                // The button starts as Later. PreparingData and the server callbacks switch it to
                // Next once a location is known.
                CreateButton(CSSPTextResources.TextResources.Resources.SID_LATER);
                PreparingData();
            }
        }

        /// <summary>
        /// A step change on the mobile side only reinitialises BnrUtil. Page state is left alone.
        /// </summary>
        public override void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction)
        {
            SPLog.Info("OnStepChangedForMobile");
            CCommonUtil.PrintAppVersion();
            SPLog.Info($"curStep = {curStep},preStep = {preStep}");
            BnrUtil.Instance.Init();
        }

        /// <summary>
        /// Both the page itself and its right arrow count as next and go through SkipNext's check;
        /// the left arrow goes back. Other components are ignored.
        /// </summary>
        public override void OnWizardObjectClick(Components obj)
        {
            SPLog.Info("OnWizardObjectClick");
            if (Components.Page == obj || Components.PageRight == obj)  // next button
            {
                SkipNext();
            }
            else if (Components.PageLeft == obj)
            {
                SwitchPage(NextStepType.NEXT_STEP_BACK);
            }
        }

        public override bool WhetherActivity()
        {
            SPLog.Info("WhetherActivity");
            return true;
        }

        public override bool WhetherActivityForMobile()
        {
            SPLog.Err("WhetherActivityForMobile");
            return true;
        }

        /// <summary>
        /// The wizard calls this on every attempt to enter, so it resets all per-entry state before
        /// deciding. The poll limit is 12 seconds, or 32 seconds on the first show after an OOBE
        /// restart. bIsFirstShow is cleared so the longer limit applies once per page creation. The
        /// skip decision itself comes from CheckToSkip with this direction.
        /// </summary>
        public override bool WhetherSkip(PageMovingDirections direction)
        {
            SPLog.Info("WhetherSkip");
            sampleZipCodeTts = string.Empty;
            isNumpadShownWithoutFocus = false;
            bIsFirstEnter = true;
            pageDirection = direction;
            pageWaitingSec = 0;
            pageWaitingSecMax = 12;
            bIsWizardAniFinished = true;
            delaySwitchType = NextStepType.NEXT_STEP_INVALID;
            if (bIsFirstShow && WizardData.IsOOBERestarted())
            {
                SPLog.Info("OOBE restart case.");
                bIsFirstShow = false;
                CCommonUtil.isOOBERestarted = true;
                pageWaitingSecMax = 32;
            }
            return ZipCodePageUtil.CheckToSkip(pageDirection);
        }

        /// <summary>
        /// Mobile variant. It gives the same skip decision but resets none of the page state.
        /// </summary>
        public override bool WhetherSkipForMobile(PageMovingDirections direction)
        {
            SPLog.Info("WhetherSkipForMobile");
            return ZipCodePageUtil.CheckToSkip(direction);
        }

        /// <summary>
        /// On focus return, a visible common popup keeps focus and a visible loading screen blocks
        /// any change. Otherwise the template is refreshed and the last focused view restored; if
        /// none was recorded, SetPageFocus picks one.
        /// </summary>
        protected override void SetFocusWhenFocusIn()
        {
            try
            {
                SPLog.Start();

                if (PopupMgr.Instance.commonPopup?.Visibility ?? false)
                {
                    PopupMgr.Instance.commonPopup.RefreshFocus();
                    return;
                }
                if (fullScreenLoading?.Visibility ?? false)
                {
                    SPLog.Err("Loading is showing,do nothing.");
                    return;
                }

                PageTemplate?.Update();
                PageTemplate?.Show();

                if (focusedView != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(focusedView);
                }
                else
                {
                    SetPageFocus();
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// On focus loss, the common popup, the location popup and the IME are all closed with
        /// HideByOthers before focus is cleared. Nothing from this page stays on screen while
        /// another owner has focus.
        /// </summary>
        protected override void HidePopupIfFocusOut()
        {
            try
            {
                SPLog.Start();
                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                csspInputFieldS?.HandleLocationPopupEvent(null, new InputFieldData(InputFieldEventType.HideByOthers, "", ""));
                csspInputFieldS?.HandleImeEvent(null, new ImeEntryViewArgs(InputFieldEventType.HideByOthers, ""));
                FocusManager.Instance.ClearFocus();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Records the outcome before switching. Success writes "only_support_zipcode", terminal
        /// writes "network_disconnect" and skip writes "user_select_skip_zipcode", each after a KPI
        /// 082 event with the current zip and "manual". Exit writes the skip status only when
        /// nothing was chosen. Back and other types write no status, but every type gets the PG024
        /// log and SwitchPage.
        /// </summary>
        protected override void ProcessNextStep(NextStepType eNextType)
        {
            SPLog.Err($"eOptType:{eNextType}");

            if (eNextType == NextStepType.NEXT_STEP_SUCESS || NextStepType.NEXT_STEP_TERMINAL == eNextType || NextStepType.NEXT_STEP_SKIP == eNextType)
            {
                CSSPKPILog.Instance.SendKpiEvent082Log(CommonData.curSettingViewInfo.strCityZipCode, "manual");
                if (eNextType == NextStepType.NEXT_STEP_SUCESS)
                {
                    VconfUtil.SetString("db/provider_setup/status", "only_support_zipcode");
                }
                else if (NextStepType.NEXT_STEP_TERMINAL == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                }
                else
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_zipcode");
                }
            }
            else if (NextStepType.NEXT_STEP_EXIT == eNextType)
            {
                // Example: bAllLocSelected false and zip "" sets the skip status on exit. With zip
                // "12345", or the checkbox set, nothing is written and the stored status keeps its
                // earlier value.
                if (!CommonData.curSettingViewInfo.bAllLocSelected && CommonData.curSettingViewInfo.strCityZipCode == string.Empty)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_zipcode");
                }
            }

            CSSPKPILog.Instance.SendKpiPG024PageLog(eNextType, KpiData.Instance);
            SwitchPage(eNextType);
        }

        /// <summary>
        /// Page-level key handling, for key-down only. Back, Left, Right, More and Color are
        /// consumed. Other keys, key-up events and any exception return false, so they count as
        /// unhandled. ReverseKey maps the pressed name before comparing.
        /// </summary>
        protected override bool OnKeyEvent(System.Object source, View.KeyEventArgs e)
        {
            try
            {
                DisplayState conpan_state = SettingDataProvider.GetProviderDisPlayState();
                SPLog.Err($"keyName: {e.Key.KeyPressedName},keyState: {e.Key.State}");
                if (e.Key.State == Key.StateType.Down)
                {
                    string keyName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    // Back goes through PageBackEventCB so the choice between exit and back lives
                    // in one place.
                    if (keyName == "XF86Back")
                    {
                        PageBackEventCB(null, PageEvent.PagePressReturnKey);
                        return true;
                    }
                    if (keyName == "Left")
                    {
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                    // A null component makes PageBackEventCB take its not-from-checkbox-or-button
                    // branch: focus moves to the checkbox if it exists, otherwise SkipNext runs.
                    if (keyName == "Right")
                    {
                        PageBackEventCB(null, PageEvent.PagePressRightKey);
                        return true;
                    }
                    // More opens the input only in the all-locations or no-location display
                    // states, or for numeric zip codes, and never while the numpad is shown. It is
                    // consumed in every case.
                    if (keyName == "XF86More")
                    {
                        if (csspInputFieldS.showingOSDStyle == FUNCTIONOSD_STATUS.NUMPAD_SHOW)
                        {
                            SPLog.Err("NumPad is showing,forbidden KEY_MORE.");
                            return true;
                        }

                        if (DisplayState.PROVIDER_DISPLAY_ALL_LOC == conpan_state
                            || DisplayState.PROVIDER_DISPLAY_NO_LOC == conpan_state
                            || SettingDataProvider.IsNumZipCode())
                        {
                            csspInputFieldS.OnInputFieldClick();
                        }
                        return true;
                    }
                    if (keyName == "XF86Color")
                    {
                        SPLog.Err("forbidden KEY_COLOR.");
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
        /// Any non-null sender counts as a button press. OnButtonKeyEvent calls this with
        /// basicButton for Enter, so mouse clicks and Enter both end in SkipNext's check.
        /// </summary>
        protected override void Mouseclick(System.Object sender, Component.ExecuteEventArgs e)
        {
            SPLog.Err("");
            if (sender != null)
            {
                SPLog.Err("basicButton clicked");
                SkipNext();
            }
        }

        #region Create TemplateView
        /// <summary>
        /// Builds the StackUp1 template with fixed parameters, then the title area. The subtitle is
        /// computed while the button and input field are still null on each entry;
        /// UpdateDynamicText recomputes it once they exist.
        /// </summary>
        private void CreateTemplate()
        {
            SPLog.Start();
            var deaultParam = new TemplateParam("StackUp1", 10, 28, 49, 13);
            CreateTemplate(deaultParam);
            RenderTitleArea(ZipCodePageUtil.GetTitleText(), ZipCodePageUtil.GetSubTitleText(csspInputFieldS, basicButton));
        }

        /// <summary>
        /// Builds the body for the current display state. For all locations: body row, then a
        /// narrow spacer column and a content column, then an input row holding the field and
        /// checkbox above an example row. Otherwise: body row, then one column holding the input
        /// row and the example row. Each call creates new widgets and overwrites these fields.
        /// </summary>
        private void RenderBodyPart()
        {
            SPLog.Start();
            layout_1_3 = PageTemplate.GetAreaLayout("BODY");
            // The BODY area gets zero padding, so spacing comes only from the nested layouts' own
            // padding.
            layout_1_3.LayoutParam.Padding = LayoutStyle.PaddingOnly(0, 0, 0, 0);

            if (SettingDataProvider.GetProviderDisPlayState() == DisplayState.PROVIDER_DISPLAY_ALL_LOC)
            {
                bodyLayout = CreateLayout(ref layout_1_3,
                    new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.middle, 0, RearrangeRules.Increment, new UnitSize(-1, -1), new UnitSize(-1, -1), new UnitSize(-1, -1), ResizePolicyTypes.NONE, ResizePolicyTypes.NONE, LayoutStyle.PaddingOnly(0, 0, 15, 0)));


                layout_1_3_1 = CreateLayout(ref bodyLayout,
                    new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.middle, 0, RearrangeRules.Increment, new UnitSize(15, 1), new UnitSize(15, 1), new UnitSize(15, 1), ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(0, 0, 0, 0)));


                layout_1_3_2 = CreateLayout(ref bodyLayout,
                    new LayoutStyle(LayoutTypes.VerticalFlow, Aligns.middle, 0, RearrangeRules.Increment, new UnitSize(204, -1), new UnitSize(204, -1), new UnitSize(104, -1), ResizePolicyTypes.KEEP_ASPECT_FIXED_WIDTH, ResizePolicyTypes.NONE, LayoutStyle.PaddingOnly(0, 0, 0, 0)));


                layout_1_3_2_1 = CreateLayout(ref layout_1_3_2,
                    new LayoutStyle(LayoutTypes.VerticalFlow, Aligns.middle, 2, RearrangeRules.Increment, new UnitSize(-1, 17), new UnitSize(-1, 17), new UnitSize(-1, 17), ResizePolicyTypes.NONE, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(0, 0, 0, 0)));


                inputAreaLayout = CreateLayout(ref layout_1_3_2_1,
                    new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.centerX, 4, RearrangeRules.Increment, new UnitSize(160, 10), new UnitSize(160, 10), new UnitSize(104, 10), ResizePolicyTypes.KEEP_ASPECT_FIXED_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(0, 0, 0, 0)));


                layoutStyle = new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.centerX, 0, RearrangeRules.Increment, new UnitSize(160, 5), new UnitSize(160, 10), new UnitSize(104, 5), ResizePolicyTypes.KEEP_ASPECT_FIXED_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(3, 0, 0, 0));
                exampleLayout = CreateLayout(ref layout_1_3_2_1, this.layoutStyle);
            }

            else
            {
                bodyLayout = CreateLayout(ref layout_1_3,
                    new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.middle, 0, RearrangeRules.Increment, new UnitSize(-1, -1), new UnitSize(-1, -1), new UnitSize(-1, -1), ResizePolicyTypes.NONE, ResizePolicyTypes.NONE, LayoutStyle.PaddingOnly(0, 0, 15, 0)));

                layoutStyle = new LayoutStyle(LayoutTypes.VerticalFlow, Aligns.middle, 2, RearrangeRules.Increment, new UnitSize(118, 17), new UnitSize(118, 17), new UnitSize(118, 17), ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(0, 0, 0, 0));
                layout_1_3_1 = CreateLayout(ref bodyLayout, this.layoutStyle);

                layoutStyle = new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.centerX, 0, RearrangeRules.Increment, new UnitSize(118, 10), new UnitSize(118, 10), new UnitSize(118, 10), ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(0, 0, 0, 0));
                inputAreaLayout = CreateLayout(ref layout_1_3_1, this.layoutStyle);

                layoutStyle = new LayoutStyle(LayoutTypes.HorizontalFlow, Aligns.centerX, 0, RearrangeRules.Increment, new UnitSize(112, 5), new UnitSize(112, 5), new UnitSize(112, 5), ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH, LayoutStyle.PaddingOnly(3, 0, 0, 0));
                exampleLayout = CreateLayout(ref layout_1_3_1, this.layoutStyle);
            }
            // The input field is created in both branches. Its back events feed PageBackEventCB,
            // focus triggers spoken feedback, and finished entry triggers the lineup request in
            // SetCityInfoCB.
            csspInputFieldS = new CSSPInputFieldS(new UnitSize(118, 10), new UnitSize(118, 10), new UnitSize(67, 10), "", "", InputBox.InputMethodTypes.NORMAL_NO_AUTOMATIC_HIDE, "C_InputFieldS_01");
            csspInputFieldS.PageBackEventCB += PageBackEventCB;
            csspInputFieldS.FocusGainedEvent += InputFieldFocusedCB;
            csspInputFieldS.SetCityInfoEvent += SetCityInfoCB;

            inputAreaLayout.Add(csspInputFieldS);

            // The display state is read again here. The checkbox is only built for all locations,
            // and it starts checked when bAllLocSelected is already set.
            if (SettingDataProvider.GetProviderDisPlayState() == DisplayState.PROVIDER_DISPLAY_ALL_LOC)
            {
                allLocationbox = new CSSPCheckBox(new UnitSize(38, 8), new UnitSize(38, 8), new UnitSize(33, 8), CSSPTextResources.TextResources.Resources.TV_SID_ALL_LOCATIONS, CommonData.curSettingViewInfo.bAllLocSelected, "C_TextTileSingleLine_01");
                inputAreaLayout.Add(allLocationbox);

                allLocationbox.PageBackEventCB += PageBackEventCB;
            }

            // The example line starts empty. UpdateZipCodeText fills it with the server's sample
            // zip when the PNP mode allows one.
            example = UIUtil.CreateTextBox(new TextBoxInfor(new UnitSize(112, 5), new UnitSize(76, 5), new UnitSize(112, 5), "QuavilorOneUI_400", "CC_Basic160", Constant.T24, string.Empty, ResizePolicyTypes.KEEP_ASPECT_FIXED_WIDTH, ResizePolicyTypes.ALLWAYS_USE_NAVIGATION_WIDTH), "CTextBoxSingleLine01");
            exampleLayout?.Add(example);

            // Layout is recomputed once, after all children are added, so the sizes logged below
            // reflect the finished tree.
            layout_1_3.UpdateLayout();

            SPLog.Err($"layout_1_3.width = {layout_1_3.UnitSizeWidth},layout_1_3.height = {layout_1_3.UnitSizeHeight}");
        }

        #endregion

        #region Event
        /// <summary>
        /// Focusing the field resets the OSD state to hidden and records it as focusedView for
        /// SetFocusWhenFocusIn. The first focus in an entry, on this field or the button, speaks
        /// the full intro, because both share bIsFirstEnter. Later focuses speak the zip's spoken
        /// form, or the hint when empty, but only when the field does not switch to selected on its
        /// own.
        /// </summary>
        private void InputFieldFocusedCB(object source, EventArgs args)
        {
            SPLog.Err($"bIsFirstEnter:{bIsFirstEnter},showingOSDStyle: {csspInputFieldS.showingOSDStyle}");
            csspInputFieldS.showingOSDStyle = FUNCTIONOSD_STATUS.OSD_HIDDEN;
            focusedView = csspInputFieldS;
            if (bIsFirstEnter)
            {
                GetFirstEnterTTS();
                TtsUtil.Instance.Play(firstEnterTTS);
                bIsFirstEnter = false;
            }
            else
            {
                if (!csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically)
                {
                    string readText = "";
                    if (csspInputFieldS.Text != string.Empty)
                    {
                        readText = UIUtil.GetTtsTextForZipcode(csspInputFieldS.Text);
                    }
                    else
                    {
                        readText = csspInputFieldS.HintText;
                    }
                    TtsUtil.Instance.Play(readText);
                }
            }
        }

        /// <summary>
        /// Callback for the region list request PreparingData sends in Korea. On HTTP OK it fills a
        /// recommended zip into curSettingViewInfo; other statuses are only logged, and no view
        /// changes here.
        /// </summary>
        private void VerifyRecommenderRegion()
        {
            try
            {
                SPLog.Start();

                RegionListResponse rr = ApiRequest.Instance.GetRegionListResp();
                SPLog.Err($"e_status={rr?.httpResult?.httpStatus},str_error_code={rr?.err?.code},str_error_msg={rr?.err?.msg}");

                if (HttpStatus.eHttp_OK == rr?.httpResult?.httpStatus)
                {
                    RecommenderUtil.Instance.GetRecommendZipCode(ref CommonData.curSettingViewInfo);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Callback for PageRequestRegionList. The loading screen stops first in every case. With
        /// HTTP OK and at least one region the location popup opens. Otherwise a request-failed
        /// popup shows with the HTTP code, or 404 when no code exists. Example: status OK but an
        /// empty list still takes the failure popup.
        /// </summary>
        private void RegionListRequestCB()
        {
            try
            {
                SPLog.Start();

                StopFullScreenLoading();
                RegionListResponse rr = ApiRequest.Instance.GetRegionListResp();

                // A separate failure popup with code -1 appears when the region list is not marked
                // available.
                if (!ApiRequest.Instance.CheckRegionListAvailable())
                {
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", PageBackEventCB);
                }

                SPLog.Err($"e_status={rr?.httpResult?.httpStatus},str_error_code={rr?.err?.code},str_error_msg={rr?.err?.msg}");
                if (HttpStatus.eHttp_OK == rr?.httpResult?.httpStatus && rr?.regionList?.Count > 0)
                {
                    csspInputFieldS.LaunchLocationPopup();
                }
                else
                {
                    PopupMgr.Instance.ShowRequestFailedPopup(rr?.httpResult?.httpCode ?? 404, rr?.err?.code, PageBackEventCB);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Callback for the lineup request. A missing response or HTTP result shows a failure popup
        /// and stops. On success, a CHECKING status means a saved zip was verified, so the provider
        /// change popup opens and the values are cached. Any other status means a manual entry, so
        /// SelectConfig(false) moves on.
        /// </summary>
        private void ProviderListRequestCB()
        {
            try
            {
                SPLog.Err("zipCodeStatus: " + zipCodeStatus.ToString());

                StopFullScreenLoading();

                LineupResponse rr = ApiRequest.Instance.GetLineupResp();
                if (rr == null || rr.httpResult == null)
                {
                    SPLog.Err($"no lineuplist.");
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", PageBackEventCB);
                    return;
                }
                SPLog.Err($"size= {rr.lineupList?.Count},e_status={rr.httpResult.httpStatus},str_error_code={rr.err?.code},str_error_msg={rr.err?.msg}");

                if (HttpStatus.eHttp_OK == rr.httpResult.httpStatus)
                {
                    if (zipCodeStatus == ZipCodeStatus.ZIP_CODE_IS_CHECKING)
                    {
                        zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT);
                        // isPopupShowing only becomes true when ShowPopup reports the popup shown.
                        // SetPageFocus then leaves focus to the popup until PageBackEventCB clears
                        // the flag.
                        if (PopupMgr.Instance.ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30000, "P_PopupBasicBottom_02"))
                        {
                            isPopupShowing = true;
                        }
                        CommonData.SetCacheMsoConfig(CommonData.curSettingViewInfo);
                        CCommonUtil.SetEnteredZipCodeVconf(CommonData.curSettingViewInfo);
                        CCommonUtil.SetProviderVconf(CommonData.curSettingViewInfo);
                    }
                    else
                    {
                        SelectConfig(false);
                    }
                }
                else
                {
                    // Server messages are lowercased before comparing, so mixed-case variants
                    // match. A missing err or msg gives null and matches none of the three.
                    string errMsg = rr.err?.msg?.ToLowerInvariant();
                    SPLog.Err("failed MSG:" + errMsg);
                    // The rejected zip is dropped from the current settings, so a later next or
                    // skip does not carry it forward.
                    CommonData.curSettingViewInfo.SetZipCodeInfo(new SettingViewInfo());

                    if ("invalid zipcode" == errMsg || "invalid parameter" == errMsg || "data not found" == errMsg)
                    {
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                        PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsInvalid, PageBackEventCB, 30000, "P_PopupSmallBottom_01");
                    }
                    else
                    {
                        // A failed verification of a saved zip marks it INVALID and reopens entry:
                        // the numpad directly when ShowNumberDirect allows it, otherwise Later
                        // with focus. A failure after manual entry only shows the request-failed
                        // popup.
                        if (zipCodeStatus == ZipCodeStatus.ZIP_CODE_IS_CHECKING)
                        {
                            zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_INVALID;
                            if (ZipCodePageUtil.ShowNumberDirect())
                            {
                                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                                FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                                csspInputFieldS.SetText(string.Empty, string.Empty);
                                SPLog.Err("ShowNumpad called.");
                                csspInputFieldS.ShowNumpad();
                            }
                            else
                            {
                                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, true);
                            }
                        }
                        else
                        {
                            PopupMgr.Instance.ShowRequestFailedPopup(rr.httpResult.httpCode, rr.err?.code, PageBackEventCB);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Chooses the button text from the current settings: Next when all locations is set or a
        /// zip or city name is present, Later otherwise. Example: zip "12345" with no city gives
        /// Next; all three empty or false gives Later. bIsSetFocus is passed through to
        /// UpdateDynamicText.
        /// </summary>
        private void RefreshPage(bool bIsSetFocus)
        {
            if (CommonData.curSettingViewInfo.bAllLocSelected
                || !string.IsNullOrEmpty(CommonData.curSettingViewInfo.strCityZipCode)
                || !string.IsNullOrEmpty(CommonData.curSettingViewInfo.strCityName))
            {
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, bIsSetFocus);
            }
            else
            {
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, bIsSetFocus);
            }
        }

        /// <summary>
        /// Central handler for events from the input field, checkbox, button, popups and key
        /// handlers. isPopupShowing is cleared first, since most events arrive as a popup closes.
        /// Events not listed are ignored, and exceptions are logged.
        /// </summary>
        private void PageBackEventCB(Component com, PageEvent eventType)
        {
            try
            {
                SPLog.Err($"eventType:{eventType}");
                isPopupShowing = false;
                switch (eventType)
                {
                    // The numpad or IME appearing closes the common popup. If the field is not
                    // selected, the numpad is forced open once with an empty text, and
                    // isNumpadShownWithoutFocus stops this from repeating in the same entry.
                    case PageEvent.NumpadOrImeShown:
                        if (PopupMgr.Instance.commonPopup?.Visibility ?? false)
                        {
                            PopupMgr.Instance.commonPopup.Hide();
                            PopupMgr.Instance.commonPopup = null;
                        }
                        SPLog.Err($"Selected:{csspInputFieldS.Selected},isNumpadShownWithoutFocus:{isNumpadShownWithoutFocus}");
                        if (!csspInputFieldS.Selected && !isNumpadShownWithoutFocus)
                        {
                            csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                            UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                            FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                            csspInputFieldS.SetText(string.Empty, string.Empty);
                            SPLog.Err("ShowNumpad called.");
                            csspInputFieldS.ShowNumpad();
                            isNumpadShownWithoutFocus = true;
                        }
                        break;
                    // Unchecking all locations clears the stored flag, drops the button back to
                    // Later and keeps focus on the checkbox.
                    case PageEvent.PageCheckBoxUnCheck:
                        CommonData.curSettingViewInfo.bAllLocSelected = false;
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                        ZipCodePageUtil.SetFocus(allLocationbox);
                        break;
                    // The Focus and NoFocus variants differ only in whether UpdateDynamicText
                    // moves focus afterwards.
                    case PageEvent.PageCancelFocus:
                    case PageEvent.PageCancelNoFocus:
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, eventType == PageEvent.PageCancelFocus);
                        break;
                    case PageEvent.PageDoneFocus:
                    case PageEvent.PageDoneNoFocus:
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, eventType == PageEvent.PageDoneFocus);
                        break;
                    // Refresh restores the zip data from primarySettingViewInfo into the current
                    // settings, then recomputes the button text from the restored values.
                    case PageEvent.PageRefreshFocus:
                    case PageEvent.PageRefreshNoFocus:
                        CommonData.curSettingViewInfo.SetZipCodeInfo(CommonData.primarySettingViewInfo);
                        RefreshPage(eventType == PageEvent.PageRefreshFocus);
                        break;
                    // Going next from a popup sets the remote content config to true before the
                    // success step, unlike SelectConfig(false), which passes false.
                    case PageEvent.PageGoNextPage:
                        RefreshPage(false);
                        ZipCodePageUtil.SetRemoteContentConfig(true);
                        ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
                        break;
                    // Enter after typing reuses SetCityInfoCB, which validates the entry and sends
                    // the lineup request.
                    case PageEvent.PageGoNextPageAfterEnter:
                        SetCityInfoCB(this, null);
                        break;
                    // Skip asks for confirmation. SelectConfig(true) shows the skip popup outside
                    // EWBS countries, and in EWBS countries it finishes directly.
                    case PageEvent.PageSkipNextPage:
                        RefreshPage(false);
                        SelectConfig(true);
                        break;
                    case PageEvent.PageGoPrePage:
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        break;
                    // Clears the field and opens the numpad for numeric zip codes, or the text IME
                    // otherwise.
                    case PageEvent.PageShowImeOrNumpad:
                        csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = true;
                        UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, true);
                        csspInputFieldS.SetText(string.Empty, string.Empty);
                        if (SettingDataProvider.IsNumZipCode())
                        {
                            SPLog.Err("ShowNumpad called.");
                            csspInputFieldS.ShowNumpad();
                        }
                        else
                        {
                            csspInputFieldS.ShowImeView();
                        }
                        break;
                    case PageEvent.PageTerminalApp:
                        ProcessNextStep(NextStepType.NEXT_STEP_TERMINAL);
                        break;
                    // The region list is fetched asynchronously behind a loading screen.
                    // RegionListRequestCB stops the loading and opens the location popup.
                    case PageEvent.PageRequestRegionList:
                        PlayFullScreenLoading();
                        SPLog.Err("SendRequest called.");
                        ApiRequest.Instance.SendRequest(ServerApiType.RegionList, RegionListRequestCB, true);
                        break;
                    // Return exits the wizard when it was entered from provider setup or hot plug
                    // settings, and goes back one step otherwise.
                    case PageEvent.PagePressReturnKey:
                        if (SettingActiveData.PROVIDER_SETUP_SETTING == CCommonUtil.wizardEntryMode
                            || SettingActiveData.HOT_PLUG_SETTING == CCommonUtil.wizardEntryMode)
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_EXIT);
                        }
                        else
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        }
                        break;
                    // Right from the checkbox or button tries to proceed. From anywhere else,
                    // including a null component from OnKeyEvent, focus moves to the checkbox when
                    // it exists; without one, the page tries to proceed at once.
                    case PageEvent.PagePressRightKey:
                        if (com == allLocationbox || com == basicButton)
                        {
                            SkipNext();
                        }
                        else
                        {
                            if (allLocationbox != null)
                            {
                                ZipCodePageUtil.SetFocus(allLocationbox);
                                focusedView = allLocationbox;
                            }
                            else
                            {
                                SkipNext();
                            }
                        }
                        break;
                    // Left from the field or button goes back a step. From the checkbox it only
                    // moves focus to the input field.
                    case PageEvent.PagePressLeftKey:
                        if (com == csspInputFieldS || com == basicButton)
                        {
                            ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        }
                        else
                        {
                            FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Builds the first-entry speech in order: step phrase (only when both step strings are
        /// cached), title, subtitle, then the location part. No zip with all locations reads the
        /// checkbox and button. No zip without all locations reads the sample, hint and text box
        /// role. A saved zip reads its spoken form and the button. Exceptions keep whatever text
        /// was built so far.
        /// </summary>
        private void GetFirstEnterTTS()
        {
            SPLog.Start();
            try
            {
                firstEnterTTS = string.Empty;
                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    firstEnterTTS = string.Format(CSSPTextResources.TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum);
                }

                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, titleTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle1TextBox?.Text);

                var settingViewInfo = CommonData.curSettingViewInfo;
                // The saved location is loaded before the branch, so a zip stored outside this
                // page decides which part is spoken.
                CCommonUtil.GetLocationInfor(ref settingViewInfo);
                if (string.IsNullOrEmpty(settingViewInfo.strCityZipCode))
                {
                    if (settingViewInfo.bAllLocSelected)
                    {
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, allLocationbox.MainText);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, basicButton.Text);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                    }
                    else
                    {
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, sampleZipCodeTts);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, csspInputFieldS.HintText);
                        firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.TV_SID_TEXT_BOX);
                    }
                }
                else
                {
                    SPLog.Err($"it has previous configure");
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, UIUtil.GetTtsTextForZipcode(csspInputFieldS.Text));
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.TV_SID_TEXT_BOX);
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, basicButton.Text);
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
            SPLog.End();
        }
        #endregion
        #region Call server
        /// <summary>
        /// EWBS countries skip server preparation entirely: the field does not switch to selected
        /// by itself and the button stays Later. Elsewhere, the saved location is loaded when no
        /// zip is set, Korea also looks up a recommended zip, and PNP mode 3 finishes the page at
        /// once.
        /// </summary>
        private void PreparingData()
        {
            SPLog.Start();
            if (!EwbsUtil.CheckIfEWBSCountry())
            {
                try
                {
                    var settingViewInfo = CommonData.curSettingViewInfo;
                    if (string.IsNullOrEmpty(settingViewInfo.strCityZipCode))
                    {
                        CCommonUtil.GetLocationInfor(ref settingViewInfo);
                        SPLog.Err($"strCityName:{settingViewInfo.strCityName},bAllLocSelected:{settingViewInfo.bAllLocSelected}");
                    }

                    if (VconfUtil.GetCountryCode() == "KR")
                    {
                        SPLog.Err("SendRequest called.");
                        if (csspInputFieldS != null)
                        {
                            csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                        }
                        // The region list is requested only once. When it is already available,
                        // the recommendation runs directly on the cached list.
                        if (!ApiRequest.Instance.CheckRegionListAvailable())
                        {
                            ApiRequest.Instance.SendRequest(ServerApiType.RegionList, VerifyRecommenderRegion, true);
                        }
                        else
                        {
                            RecommenderUtil.Instance.GetRecommendZipCode(ref CommonData.curSettingViewInfo);
                        }
                    }

                    var pnp_mode = SettingDataProvider.GetPnpMode();
                    if (pnp_mode == PnpMode.PNP_LOC_MODE3)
                    {
                        SPLog.Err("pnp_mode equal to 3, just skip the zipcode page directly");
                        SelectConfig(false);
                    }
                    else
                    {
                        GetLocalData(pnp_mode);
                    }
                }
                catch (Exception e)
                {
                    SPLog.Err(e.ToString());
                }
            }
            else
            {
                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER);
            }
        }

        /// <summary>
        /// With a saved pre-configuration, the saved provider is verified. Otherwise the zip and
        /// lineup data are reset in both the current and the primary settings, and entry opens as
        /// the numpad or as Later with focus on the field.
        /// </summary>
        private void GetLocalData(PnpMode mode)
        {
            SPLog.Start();

            CHECK_DATA_SEQUENCE data_seq = ZipCodePageUtil.GetCheckSequence();

            if (CHECK_DATA_SEQUENCE.CHECK_PRE_CONFIGURE == data_seq)
            {
                csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                UpdateSavedProvider();
            }

            else
            {
                zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_EMPTY;
                var settingViewInfo = new SettingViewInfo();
                // The primary copy is reset as well, so a later PageRefresh event restores the
                // empty state, not stale data.
                CommonData.curSettingViewInfo.SetZipCodeInfo(settingViewInfo);
                CommonData.curSettingViewInfo.SetLineUpInfo(settingViewInfo);
                CommonData.primarySettingViewInfo.SetZipCodeInfo(settingViewInfo);
                CommonData.primarySettingViewInfo.SetLineUpInfo(settingViewInfo);

                if (ZipCodePageUtil.ShowNumberDirect())
                {
                    PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER, false);
                    FocusManager.Instance.SetCurrentFocusView(csspInputFieldS);
                    csspInputFieldS.SetText(string.Empty, string.Empty);
                    csspInputFieldS.ShowNumpad();
                }
                else
                {
                    csspInputFieldS.EnableChangeStateFromFocusedToSelectedAutomatically = false;
                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_LATER);
                }
            }
        }

        /// <summary>
        /// Verifies a saved provider. A missing zip or city name is filled from the saved location
        /// first. If no lineup list is cached, a request goes out with status CHECKING and
        /// ProviderListRequestCB handles it. If one is cached, the status becomes NORMAL and the
        /// provider change popup shows without a request.
        /// </summary>
        private void UpdateSavedProvider()
        {
            try
            {
                SPLog.Start();

                SettingViewInfo viewInfo = CommonData.curSettingViewInfo;
                if (viewInfo == null)
                {
                    SPLog.Err($"curViewInfo == null");
                    return;
                }

                if (viewInfo.strCityZipCode == string.Empty || viewInfo.strCityName == string.Empty)
                {
                    SPLog.Err($"refresh zipcode and cityname");
                    CCommonUtil.GetLocationInfor(ref viewInfo);
                }

                // The settings are serialized only to log them as formatted JSON; the result is
                // not used otherwise.
                var jsonString = JsonSerializer.Serialize(viewInfo);
                if (!string.IsNullOrEmpty(jsonString))
                {
                    SPLog.All(JsonNode.Parse(jsonString)?.ToString());
                }

                if (!ApiRequest.Instance.CheckLineupListAvailable()) // if lineuplist has been requested, don't request again
                {
                    PlayFullScreenLoading();
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_CHECKING;
                    // The headend request type is derived from the zip. Clearing the old lineup
                    // response first means the callback reads only this request's answer.
                    ServerApiType serverApiType = SettingDataProvider.UpdateHeadendType(viewInfo.strCityZipCode);
                    SPLog.Err($"SendRequest called.");
                    ApiRequest.Instance.ResetLineupResp();
                    ApiRequest.Instance.SendRequest(serverApiType, ProviderListRequestCB, true, viewInfo.strCityZipCode);
                }
                else
                {
                    zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                    UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT);
                    if (PopupMgr.Instance.ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30000, "P_PopupBasicBottom_02"))
                    {
                        isPopupShowing = true;
                    }
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }
        #endregion

        #region Update view
        /// <summary>
        /// The button is built and wired once per entry, since OnHide drops it. Later calls change
        /// only its text and redo the button area layout.
        /// </summary>
        private void CreateButton(string strBtnText)
        {
            SPLog.Err($"strBtnText: {strBtnText}");
            if (basicButton == null)
            {
                SPLog.Err($"create button.");
                buttonsLayout = PageTemplate.GetAreaLayout("BUTTONS");
                basicButton = new ButtonBasicText("C_ButtonBasicText_01", null)
                {
                    UnitSize = new UnitSize(49, 10),
                    Focusable = true
                };
                basicButton.KeyEvent += OnButtonKeyEvent;
                mouseSupport.SetMouseEvent(basicButton);
                // The focus handler shares bIsFirstEnter with InputFieldFocusedCB, so whichever
                // view gets focus first in an entry speaks the intro. Later focuses read the
                // button text and its role.
                basicButton.FocusGained += (object o, EventArgs e) =>
                {
                    SPLog.Err($"basicButton.FocusGained");
                    focusedView = basicButton;
                    if (bIsFirstEnter)
                    {
                        GetFirstEnterTTS();
                        TtsUtil.Instance.Play(firstEnterTTS);
                        bIsFirstEnter = false;
                    }
                    else
                    {
                        string readText = basicButton.Text;
                        readText = TtsUtil.Instance.ConcatTtsText(readText, CSSPTextResources.TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON);
                        TtsUtil.Instance.Play(readText);
                    }
                };
                buttonsLayout.Add(basicButton);
            }

            basicButton.Text = strBtnText;

            // Layout of the button area is redone on every call, including calls that only change
            // the text.
            buttonsLayout.UpdateLayout();
        }

        /// <summary>
        /// Refreshes all dynamic views. A non-empty text replaces the button text, and an empty one
        /// keeps it. Outside PNP entry, the top-right arrow shows skip while the button reads Later
        /// and next otherwise. Mode PNP_LOC_NONE blanks the field and example and shows the
        /// server-connecting subtitle; other modes update the zip text and subtitle. The template
        /// is then redrawn, and focus moves only when bSetFocus is true.
        /// </summary>
        private void UpdateDynamicText(string strBtnText = "", bool bSetFocus = true)
        {
            try
            {
                if (!string.IsNullOrEmpty(strBtnText) && basicButton != null)
                {
                    basicButton.Text = strBtnText;
                }

                PnpMode pnp_mode = SettingDataProvider.GetPnpMode();
                SPLog.Err($"bSetFocus: {bSetFocus},btnText: {basicButton?.Text}-{strBtnText},PnpMode:{pnp_mode}");

                if (SettingActiveData.PNP_SETTING != CCommonUtil.wizardEntryMode)
                {
                    if (basicButton?.Text != CSSPTextResources.TextResources.Resources.SID_LATER)
                    {
                        ShowRightTopNextButton();
                    }
                    else
                    {
                        ShowRightTopSkipButton();
                    }
                }
                if (pnp_mode == PnpMode.PNP_LOC_NONE)
                {
                    UIUtil.SetTextBoxText(ref subtitle1TextBox, CSSPTextResources.TextResources.Resources.TV_SID_CONNECTING_SERVER_PROVIDRS_LOAD);
                    ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, string.Empty, null);
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                }
                else
                {
                    SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;
                    var jsonString = JsonSerializer.Serialize(settingViewInfo);
                    SPLog.All(JsonNode.Parse(jsonString)?.ToString());
                    if (DisplayState.PROVIDER_DISPLAY_NO_INPUT != SettingDataProvider.GetProviderDisPlayState())
                    {
                        SPLog.Start();
                        UpdateZipCodeText();
                    }
                    UIUtil.SetTextBoxText(ref subtitle1TextBox, ZipCodePageUtil.GetSubTitleText(csspInputFieldS, basicButton));
                }

                allLocationbox?.UpdateAllLocStatus();

                PageTemplate?.Update();
                PageTemplate?.Show();
                if (bSetFocus)
                {
                    SetPageFocus();
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Enter acts as a button click, and Right moves on through PagePressRightKey with the
        /// button as source, which leads to SkipNext. Other keys and key-up events return false.
        /// </summary>
        private bool OnButtonKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            try
            {
                SPLog.Err($"KeyPressedName: {e.Key.KeyPressedName},State: {e.Key.State}");
                if (e.Key.State == Key.StateType.Down)
                {
                    string keyName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (keyName == "Return" || keyName == "KP_Enter")
                    {
                        Mouseclick(basicButton, null);
                        return true;
                    }
                    if (keyName == "Right")
                    {
                        PageBackEventCB(basicButton, PageEvent.PagePressRightKey);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// While CHECKING, only the example is cleared and the field is left as it is. With a zip
        /// and no OSD open, the field shows the zip, or the city name where location cities are
        /// supported. Otherwise, PNP modes 1 and 3 show the server sample. Example: sample "12345"
        /// gives the example label followed by ": 12345", and its spoken form is stored for
        /// GetFirstEnterTTS.
        /// </summary>
        private void UpdateZipCodeText()
        {
            try
            {
                SPLog.Err($"zipCodeStatus = {zipCodeStatus}");
                if (zipCodeStatus == ZipCodeStatus.ZIP_CODE_IS_CHECKING)
                {
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                    return;
                }
                SettingViewInfo curViewInfo = CommonData.curSettingViewInfo;
                ConfigurationResponse rrConfiguration = ApiRequest.Instance.GetConfigurationResp();

                SPLog.Err($"strCityZipCode:{curViewInfo?.strCityZipCode},strCityName:{curViewInfo?.strCityName}");
                if (!string.IsNullOrEmpty(curViewInfo?.strCityZipCode) && csspInputFieldS?.showingOSDStyle == FUNCTIONOSD_STATUS.OSD_HIDDEN)
                {
                    if (!ZipCodePageUtil.IsSupportLocationCity())
                    {
                        ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, curViewInfo?.strCityZipCode);
                    }
                    else
                    {
                        ZipCodePageUtil.SetInputFieldText(ref csspInputFieldS, curViewInfo?.strCityName);
                    }
                    UIUtil.SetTextBoxText(ref example, string.Empty);
                }
                else
                {
                    SPLog.Start();

                    UIUtil.SetTextBoxText(ref example, string.Empty);

                    var pnp_mode = SettingDataProvider.GetPnpMode();
                    bool bSupportSampleZipCode = pnp_mode == PnpMode.PNP_LOC_MODE1
                        || pnp_mode == PnpMode.PNP_LOC_MODE3;
                    if (bSupportSampleZipCode && !string.IsNullOrEmpty(rrConfiguration?.sp_config?.sample_zipcode))
                    {
                        UIUtil.SetTextBoxText(ref example, $"{CSSPTextResources.TextResources.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P}: {rrConfiguration?.sp_config?.sample_zipcode}");
                        sampleZipCodeTts = CSSPTextResources.TextResources.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P + UIUtil.GetTtsTextForZipcode(rrConfiguration?.sp_config?.sample_zipcode);
                    }
                    allLocationbox?.UpdateAllLocStatus();
                    ZipCodePageUtil.SetSampleZipcode(ref csspInputFieldS);
                }
                SPLog.Err($"EnableChangeStateFromFocusedToSelectedAutomatically = {csspInputFieldS?.EnableChangeStateFromFocusedToSelectedAutomatically}");
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }
        /// <summary>
        /// Chooses default focus, but only when no popup, loading screen or OSD is showing. `if
        /// (basicButton)` relies on the button type's conversion to bool. In EWBS countries the
        /// field gets focus when the zip is empty or the button reads Later, and the button
        /// otherwise. Elsewhere the field gets focus when the button reads Later, or when no zip
        /// was ever entered and the zip is empty; otherwise the button does.
        /// </summary>
        private void SetPageFocus()
        {
            SPLog.Start($"isLoadingShowing = {isLoadingShowing},showingOSDStyle = {csspInputFieldS?.showingOSDStyle}");
            var curViewInfo = CommonData.curSettingViewInfo;

            if (!isPopupShowing && !isLoadingShowing && csspInputFieldS?.showingOSDStyle == FUNCTIONOSD_STATUS.OSD_HIDDEN)
            {
                string textButton = CSSPTextResources.TextResources.Resources.SID_LATER;
                if (basicButton)
                {
                    textButton = basicButton.Text;
                }
                if (EwbsUtil.CheckIfEWBSCountry())
                {
                    SPLog.Err($"strCityZipCode:{curViewInfo.strCityZipCode}");
                    if (csspInputFieldS != null &&
                        (curViewInfo.strCityZipCode == string.Empty || textButton == CSSPTextResources.TextResources.Resources.SID_LATER))
                    {
                        SPLog.Err($"InputField SetFocus");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else
                    {
                        if (basicButton)
                        {
                            ZipCodePageUtil.SetFocus(basicButton);
                        }
                    }
                }
                else
                {
                    if (csspInputFieldS != null && textButton == CSSPTextResources.TextResources.Resources.SID_LATER)
                    {
                        SPLog.Err("Set Focus to inputfield");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else if (csspInputFieldS != null && !VconfUtil.CheckEnteredZipcode() && curViewInfo.strCityZipCode == string.Empty)
                    {
                        SPLog.Err("Set Focus to inputfield");
                        ZipCodePageUtil.SetFocus(csspInputFieldS);
                    }
                    else if (basicButton)
                    {
                        SPLog.Err($"Set Focus to button.");
                        ZipCodePageUtil.SetFocus(basicButton);
                    }
                }
            }
            else
            {
                SPLog.Err($"Don't set focus.");
            }
            return;
        }
        #endregion Update view

        #region Waitting timer panel
        /// <summary>
        /// Runs every 1000 ms from OnShow. Returning true keeps polling and false stops it. The
        /// wait ends when the count exceeds pageWaitingSecMax, or when the Configuration bit is no
        /// longer set in serverApiType. Example: with the limit at 12, the 13th tick ends the wait.
        /// </summary>
        bool TimerDelaySwitchCB(System.Object source, System.EventArgs e)
        {
            pageWaitingSec++;

            SPLog.Err($"Aleady waiting {pageWaitingSec} seconds,serverApiType = {ApiRequest.Instance.serverApiType}");
            if (pageWaitingSec > pageWaitingSecMax || (ApiRequest.Instance.serverApiType & ServerApiType.Configuration) == 0)
            {
                // The button is created with empty text here, so it shows no label until a later
                // call sets one.
                CreateButton("");

                StopFullScreenLoading();

                if (!VconfUtil.CheckSupportSetting())
                {
                    // if not support
                    NextStepType eOptType = (pageDirection == PageMovingDirections.Prev) ? NextStepType.NEXT_STEP_BACK : NextStepType.NEXT_STEP_SKIP;

                    CSSPKPILog.Instance.SendKpiPG024PageLog(eOptType, KpiData.Instance);
                    SwitchPage(eOptType);
                }
                else // support
                {
                    // do resource preparing
                    RenderBodyPart();

                    if (!CCommonUtil.IsNetworkEabled()) //network disconnected
                    {
                        // PreparingData runs here only when the popup could not be shown. A shown
                        // popup reports its result through PageBackEventCB.
                        if (!PopupMgr.Instance.ShowPopup(PopupID.PopupIdNetworkError, PageBackEventCB, 30000, "P_PopupSmallBottom_01"))
                        {
                            PreparingData();
                        }
                    }
                    else if (!VconfUtil.CheckATokenAvailable()) // a token fail to get
                    {
                        if (!PopupMgr.Instance.ShowPopup(PopupID.PopupIdATokenNotAvailable, PageBackEventCB, 30000, "P_PopupSmallBottom_01"))
                        {
                            PreparingData();
                        }
                    }
                    else
                    {
                        PreparingData();
                    }
                }
                // The counters are reset so the next entry starts from 0 with the default limit of
                // 12, even after an OOBE restart's 32.
                TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);

                pageWaitingSec = 0;
                pageWaitingSecMax = 12;
                return false;
            }
            else // still not receiced configuration api response
            {
                // A confirmed not-supported setting ends the wait at once, even before
                // configuration arrives.
                if (VconfUtil.CheckNotSupportSetting())
                {
                    NextStepType eOptType = (pageDirection == PageMovingDirections.Prev) ? NextStepType.NEXT_STEP_BACK : NextStepType.NEXT_STEP_SKIP;

                    CSSPKPILog.Instance.SendKpiPG024PageLog(eOptType, KpiData.Instance);
                    SwitchPage(eOptType);
                }
                else
                {
                    //ADD: For OOBE restart case.
                    if (!(CCommonUtil.IsNetworkEabled() && VconfUtil.CheckATokenAvailable()) || !VconfUtil.CheckSupportSetting())
                    {
                        SPLog.Err($"try again...");
                        return true;
                    }
                    RenderBodyPart();
                    CreateButton("");
                    PreparingData();
                }
                StopFullScreenLoading();
                TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);

                pageWaitingSec = 0;
                pageWaitingSecMax = 12;
                return false;
            }
        }
        #endregion
        #region Return back from ApkRemoteControl
        /// <summary>
        /// Finishes the page. EWBS countries store the zip and succeed with remote content config
        /// true. A skip request only shows the confirmation popup and does not move. Otherwise,
        /// remote content config is set to false, a lineup request without callback is sent if none
        /// is cached, and success follows immediately without waiting for its answer.
        /// </summary>
        private void SelectConfig(bool isShowSkipPopup)
        {
            SPLog.Err($"isShowSkipPopup is {isShowSkipPopup}");
            if (EwbsUtil.CheckIfEWBSCountry())
            {
                EwbsUtil.SetEWBSZipCode(CommonData.curSettingViewInfo?.strCityZipCode);
                ZipCodePageUtil.SetRemoteContentConfig(true);
                ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
            }
            else if (isShowSkipPopup)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdSkipSettingProvider, PageBackEventCB, 30000, "P_PopupSmallBottom_01");
            }
            else
            {
                ZipCodePageUtil.SetRemoteContentConfig(isShowSkipPopup);
                if (!ApiRequest.Instance.CheckLineupListAvailable())
                {
                    ServerApiType serverApiType = SettingDataProvider.UpdateHeadendType(CommonData.curSettingViewInfo.strCityZipCode);
                    SPLog.Err($"SendRequest called.");
                    ApiRequest.Instance.ResetLineupResp();
                    ApiRequest.Instance.SendRequest(serverApiType, null, false, CommonData.curSettingViewInfo.strCityZipCode);
                }
                ProcessNextStep(NextStepType.NEXT_STEP_SUCESS);
            }
        }
        #endregion
        #region Call from events
        /// <summary>
        /// Called when entry finishes. EWBS countries store the zip and show Next. An empty zip and
        /// city with all locations off shows the empty-entry popup. Otherwise the lineup request is
        /// sent behind a loading screen.
        /// </summary>
        private void SetCityInfoCB(object source, EventArgs args)
        {
            var curViewInfo = CommonData.curSettingViewInfo;
            SPLog.Err($"strCityZipCode:{curViewInfo.strCityZipCode},strCityName:{curViewInfo.strCityName},bAllLocSelected:{curViewInfo.bAllLocSelected}");
            if (EwbsUtil.CheckIfEWBSCountry())
            {
                EwbsUtil.SetEWBSZipCode(CommonData.curSettingViewInfo.strCityZipCode);
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT);
            }
            else if (curViewInfo.strCityZipCode == string.Empty && curViewInfo.strCityName == string.Empty && !curViewInfo.bAllLocSelected)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsEmpty, PageBackEventCB, 30000, "P_PopupSmallBottom_01");
            }
            else
            {
                ServerApiType serverApiType = SettingDataProvider.UpdateHeadendType(CommonData.curSettingViewInfo.strCityZipCode);
                UpdateDynamicText(CSSPTextResources.TextResources.Resources.SID_NEXT, false);
                PlayFullScreenLoading();
                // NORMAL rather than CHECKING makes a successful answer continue through
                // SelectConfig(false) without the provider change popup.
                zipCodeStatus = ZipCodeStatus.ZIP_CODE_IS_NORMAL;
                ApiRequest.Instance.ResetLineupResp();
                ApiRequest.Instance.SendRequest(serverApiType, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode);
            }
        }

        /// <summary>
        /// Proceeds only when a zip was entered before and either the current zip is non-empty or
        /// the all-locations box is checked; every other case asks for skip confirmation. Example:
        /// entered flag set and zip "12345" gives skip false, so the page finishes. Entered flag
        /// set but zip empty and checkbox off shows the skip popup.
        /// </summary>
        private void SkipNext()
        {
            bool skip = true;
            if (VconfUtil.CheckEnteredZipcode() && (CommonData.curSettingViewInfo.strCityZipCode != string.Empty || (allLocationbox != null && allLocationbox.Checked)))
            {
                skip = false;
            }
            SelectConfig(skip);
        }

        /// <summary>
        /// Logs which view focusedView points to. Nothing is changed.
        /// </summary>
        private void CheckFocusedObj()
        {
            if (focusedView == basicButton)
            {
                SPLog.Err($"basicButton");
            }
            else if (focusedView == allLocationbox)
            {
                SPLog.Err($"allLocationbox");
            }
            else if (focusedView == csspInputFieldS)
            {
                SPLog.Err($"csspInputFieldS");
            }
            else if (focusedView != null)
            {
                SPLog.Err($"Not null");
            }
            else
            {
                SPLog.Err($"null");
            }
        }

        #endregion

    }

}
