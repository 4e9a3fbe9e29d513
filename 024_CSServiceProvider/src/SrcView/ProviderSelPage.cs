/*
 * Drives the wizard step where the user picks a TV service provider from a lineup list that is
 * fetched from a server and filtered for the current source. The wizard first calls WhetherSkip,
 * which runs CheckToSkip through source checks, common conditions, recommendation and server data,
 * and which may store a provider and skip the page. Otherwise OnPrepare builds the template, the
 * text boxes and the list, and OnShow either fills the list at once or polls every second behind a
 * loading screen until the lineup arrives. Selection state lives in selectedIdx and focusedIdx,
 * which the list events, popups and SelectConfig all read and change. Every final outcome goes
 * through ProcessNextStep, which records a status string and KPI logs before switching pages.
 */
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSServiceProvider.MobileOOBE;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.ServiceProvider;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Wizard;
using Tizen.TV.Service.Wizard.Activity;
namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Wizard page that lists the filtered lineup entries. In every check here, the last two
    /// entries of lineupList are kept apart from real providers, so a list of two or fewer entries
    /// counts as having no provider to choose.
    /// </summary>
    internal class ProviderSelPage: SPBasePage
    {
        #region Defined attributes
        public override string ActivityId { get; set; }
        public override string PageName { get; set; }
        public override Layout PageLayout { get; set; }

        /// <summary>
        /// Filtered lineup, read again from Filter.Instance.GetFilterResult at each check. Only
        /// indices below Count - 2 are providers: a count of 5 gives providers at 0, 1 and 2, while
        /// 3 and 4 are the two trailing entries.
        /// </summary>
        private List<LineupInfo> lineupList = new();

        /// <summary>
        /// Replaced by CreateListV on every OnPrepare and detached from its handlers in OnHide, so
        /// it stays null until the first prepare.
        /// </summary>
        private ListV? providerlistV = null;
        /// <summary>
        /// -1 means nothing is chosen. WhetherSkip, WhetherSkipForMobile and the skip popup reset
        /// it, and UpdateProviderListItem may preset it from the primary setting.
        /// </summary>
        private int selectedIdx = -1;
        /// <summary>
        /// Row that gets focus when the page regains it. It follows ItemFocused events, and Update
        /// forces it to selectedIdx.
        /// </summary>
        private int focusedIdx = 0;

        /// <summary>
        /// Created in OnPrepare. UpdateDynamicText writes a zip code or the all-locations label
        /// into it, and GetFirstEnterTTS reads it back for speech.
        /// </summary>
        private TextBox? zipcodeTextBox = null;
        private TextBox? citynameTextBox = null;

        /// <summary>
        /// Replaced with a new bridge each time UpdateProviderListItem runs. SetSelectedStatus, the
        /// focus speech and the item count all read the current bridge, so the list must be filled
        /// before they run.
        /// </summary>
        ListVBridge<SingleLineTextItemData,ProviderListTile> listBridge = null;
        /// <summary>
        /// Set once the wizard reports ZipCodePage as current, and never cleared in this class.
        /// While it is false, an OOBE restart makes this page send its own lineup requests.
        /// </summary>
        private bool bIsZipCodePageShown = false;
        #endregion

        #region Defined constructor
        /// <summary>
        /// Only stores the identity and the layer; the page content is built later in OnPrepare.
        /// </summary>
        public ProviderSelPage(string activityId, string pageName, Layer contentlayer)
        {
            SPLog.Info("ProviderSelPage");
            ContentLayer = contentlayer;
            ActivityId = activityId;
            PageName = pageName;
        }
        #endregion

        #region implemented a virtual function
        public override void DeveloperInfo(ref DeveloperInfos info)
        {
            SPLog.Info("DeveloperInfo");
            info.Owner = "jane.doe";
            info.MainComponent = "TP_OnTV";
            info.SubComponent = "TP_OnTV";
        }

        /// <summary>
        /// bIsFirstShow lets WhetherSkip treat only the first entry after creation as a possible
        /// OOBE restart.
        /// </summary>
        public override void OnCreate()
        {
            SPLog.Info("OnCreate");
            bIsFirstShow = true;
        }

        public override void OnDestroy()
        {
            SPLog.Info("OnCreate");

        }

        /// <summary>
        /// Tears down what OnPrepare built and backs up the setting when moving forward. Exceptions
        /// are logged, so a failure partway leaves the remaining items in place.
        /// </summary>
        public override void OnHide(PageMovingDirections direction)
        {
            SPLog.Info("OnHide");
            try
            {
                CCommonUtil.isOOBERestarted = false;
                focusedView = null;
                // The name is cleared only if it still names this page. ProviderListRequestCB
                // checks it and ignores replies that arrive after the page is gone.
                CCommonUtil.curShowingPageName = (CCommonUtil.curShowingPageName == "ProviderSelPage")?string.Empty: CCommonUtil.curShowingPageName;
                BackupBnrData();
                RemoveTemplateItem("NECK", titleTextBox);
                RemoveTemplateItem("NECK", subtitle1TextBox);
                RemoveTemplateItem("NECK", subtitle2TextBox);
                RemoveTemplateItem("BODY", zipcodeTextBox);
                RemoveTemplateItem("BODY", citynameTextBox);
                if (providerlistV != null)
                {
                    // Handlers are detached before the list is removed, because the next OnPrepare
                    // creates a new ListV that gets its own handlers.
                    providerlistV.KeyEvent -= OnListVKeyEvent;
                    providerlistV.ListEvent -= OnListVEvent;
                    providerlistV.ItemClickEvent -= OnListVItemClickEvent;
                    RemoveTemplateItem("BODY", providerlistV);
                }
                Hide();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        /// <summary>
        /// Hands the raw mobile message to the ProviderMobileOOBE singleton; nothing on this page
        /// reads the message itself.
        /// </summary>
        public override void OnMessageFromMobile(string message)
        {
            SPLog.Info("OnMessageFromMobile");
            ProviderMobileOOBE.Instance.OnMessageFromMobile(message);
        }

        public override void OnMobileConnected(MobileConnectionStatuses status)
        {
            SPLog.Info("OnMobileConnected");
        }

        public override void OnMobileDelaying(string mobileName)
        {
            SPLog.Info("OnMobileDelaying");
        }

        public override void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = 0)
        {
            SPLog.Info("OnMobileUnConnected");
        }

        public override void OnPageChanged(string curpage, string prevpage)
        {
            SPLog.Info($"curpage = {curpage},prevpage = {prevpage},delaySwitchType = {delaySwitchType},bIsWizardAniFinished = {bIsWizardAniFinished}");
            // Seeing ZipCodePage as current marks that the zip code step has been shown. That
            // later stops this page from sending its own requests on an OOBE restart.
            if(curpage == "ZipCodePage")
            {
                bIsZipCodePageShown = true;
            }
            // Once this page is current, the wizard animation counts as finished, and any step
            // still held in delaySwitchType is carried out now.
            if (curpage == "ProviderSelPage")
            {
                bIsWizardAniFinished = true;
                if (delaySwitchType != NextStepType.NEXT_STEP_INVALID)
                {
                    SwitchPage(delaySwitchType);
                }
            }
        }

        public override void OnPageMessage(string from, string message, ref string reply)
        {
            SPLog.Info("OnPageMessage");
        }

        public override void OnPagePassed(List<string> passedpage, PageMovingDirections direction)
        {
            SPLog.Info("OnPagePassed");
        }

        public override void OnPrepare(PageMovingDirections direction)
        {
            // Builds the empty page before it is shown: the step numbers for the first-entry
            // speech, the StackUp1 template, the title area, the zip code and city text boxes and
            // a new list. The list stays empty until Update fills it.
            SPLog.Info("OnPrepare");
            HideIndicatorAndArrow();
            bIsWizardAniFinished = false;
            // The start time is kept for the page KPI log that ProcessNextStep and the skip paths
            // send.
            KpiData.Instance.startPageTime = DateTime.UtcNow;
            // ProviderListRequestCB only acts while this name is set, and OnHide clears it.
            CCommonUtil.curShowingPageName = "ProviderSelPage";
            currentStepNum = WizardData.GetCurrentStepNum().ToString();
            totalStepCount = WizardData.GetTotalStepCount().ToString();
            SPLog.Info("totalStepCount = "+totalStepCount+",currentStepNum="+currentStepNum);
            CreateTemplate(new TemplateParam("StackUp1", 10, 34, 56));
            RenderTitleArea(CSSPTextResources.TextResources.Resources.TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER,CSSPTextResources.TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE);
            Layout? providerSelLayout = PageTemplate.GetAreaLayout("BODY");
            if(providerSelLayout != null)
            {
                zipcodeTextBox = ProviderSelPageUtil.CreateZipCodeTextBox(ref providerSelLayout);
                citynameTextBox = ProviderSelPageUtil.CreateCityNameTextBox(ref providerSelLayout);
                // CreateListV must run before the Add, because it is what assigns providerlistV.
                CreateListV();
                providerSelLayout.Add(providerlistV);
                providerSelLayout.UpdateLayout();
                PageTemplate.Update();
            }
        }

        public override void OnShow(PageMovingDirections direction)
        {
            SPLog.Info("OnShow");
            // While the lineup is not yet available, a full-screen loading screen shows and
            // TimerDelaySwitchCB polls every 1000 ms.
            if (!ApiRequest.Instance.CheckLineupListAvailable())
            {
                PlayFullScreenLoading("");
                TimerUtil.StartTimer(ref pageWaitingTimer, 1000, TimerDelaySwitchCB);
            }
            else
            {
                lineupList = Filter.Instance.GetFilterResult();
                // Two or fewer entries mean there is no provider. Arriving forward leaves with
                // NEXT_STEP_BACK and any other direction with NEXT_STEP_TERMINAL; three or more
                // entries fill the list.
                if (lineupList == null || lineupList.Count <= 2)
                {
                    SwitchPage((direction == PageMovingDirections.Forward) ? NextStepType.NEXT_STEP_BACK : NextStepType.NEXT_STEP_TERMINAL);
                }
                else 
                    Update();
            }
        }
        public override void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction)
        {
            SPLog.Info("OnStepChangedForMobile");
            // Mobile-side counterpart of OnPageChanged for the zip code flag.
            if (curStep == "ZipCodePage")
            {
                bIsZipCodePageShown = true;
            }
        }

        public override void OnWizardObjectClick(Components obj)
        {
            SPLog.Info("OnWizardObjectClick");
            // Red button and Enter confirm the current selection; with nothing selected,
            // SelectConfig opens the skip popup instead. Back leaves the page.
            if (obj == Components.COMP_RED_BUTTON || obj == Components.COMP_ENTER)
            {
                SelectConfig();
            }
            else if (obj == Components.COMP_BACK)
            {
                SwitchPage(NextStepType.NEXT_STEP_BACK);
            }
        }

        public override bool WhetherActivity()
        {
            SPLog.Info("WhetherActivityForMobile");
            return true;
        }

        public override bool WhetherActivityForMobile()
        {
            SPLog.Info("WhetherActivityForMobile");
            return true;
        }

        public override bool WhetherSkip(PageMovingDirections direction)
        {
            // Called before the page is shown. It resets all per-entry state, so an earlier visit
            // leaves no selection, pending switch or wait count behind. pageWaitingSecMax starts
            // at 12, and CheckCommonCondition may raise it to 32 in the restart case.
            SPLog.Info("WhetherSkip");
            bIsWizardAniFinished = true;
            delaySwitchType = NextStepType.NEXT_STEP_INVALID;
            bIsFirstEnter = true;
            pageDirection = direction;
            pageWaitingSec = 0;
            selectedIdx = -1;
            focusedIdx = 0;
            pageWaitingSecMax = 12;
            // The OOBE restart flag is raised only on the first entry after OnCreate, and only
            // while the zip code page has not been seen. CheckToSkip clears it again after its
            // common checks.
            if (!bIsZipCodePageShown && bIsFirstShow && WizardData.IsOOBERestarted())
            {
                SPLog.Info("OOBE restart case.");
                bIsFirstShow = false;
                CCommonUtil.isOOBERestarted = true;
            }
            return CheckToSkip();
        }

        public override bool WhetherSkipForMobile(PageMovingDirections direction)
        {
            // The mobile flow resets only the entry, direction and selection state, keeping the
            // wait limits and the restart flag, then runs the same CheckToSkip.
            SPLog.Info("WhetherSkipForMobile");
            bIsFirstEnter = true;
            pageDirection = direction;
            selectedIdx = -1;
            focusedIdx = 0;
            return CheckToSkip();
        }
        #endregion

        #region Overridden function
        protected override void SetFocusWhenFocusIn()
        {
            try
            {
                SPLog.Start();
                // A visible common popup gets focus first. While the loading screen shows, nothing
                // gets focus; otherwise the list takes it at focusedIdx in group 0.
                if (PopupMgr.Instance.commonPopup?.Visibility ?? false)
                {
                    PopupMgr.Instance.commonPopup.RefreshFocus();
                }
                else if (fullScreenLoading?.Visibility ?? false)
                {
                    SPLog.Err("Loading is showing,do nothing.");
                    return;
                }
                else
                {
                    providerlistV?.SetFocusTo(0, focusedIdx);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        protected override void ProcessNextStep(NextStepType eNextType)
        {
            // Only final outcomes record results: success, terminal, skip and the two special
            // choices. Back writes no status, but the page log further down is sent for every
            // outcome.
            SPLog.Err($"eOptType:{eNextType}");

            if (eNextType == NextStepType.NEXT_STEP_SUCESS || eNextType == NextStepType.NEXT_STEP_TERMINAL ||
                eNextType == NextStepType.NEXT_STEP_SKIP || eNextType == NextStepType.NEXT_STEP_PROVIDER_NOT_LIST ||
                eNextType == NextStepType.NEXT_STEP_HAVE_NO_PROVIDER)
            {
                // KPI event 006 with Y is sent only when a real provider is selected. With 5
                // entries, selectedIdx 2 sends event 006, while 3, 4 or -1 send event 028 instead.
                if (lineupList != null && lineupList.Count > 0 && selectedIdx >= 0 && selectedIdx < lineupList.Count - 2)
                {
                    CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "N");
                }
                else
                {
                    CSSPKPILog.Instance.SendKpiEvent028Log("No service", "skip");
                }
                // Each outcome writes its own status string under db/provider_setup/status; skip
                // falls to the last branch.
                if (eNextType == NextStepType.NEXT_STEP_SUCESS)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                }
                else if (NextStepType.NEXT_STEP_TERMINAL == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "network_disconnect");
                }
                else if (NextStepType.NEXT_STEP_PROVIDER_NOT_LIST == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_provider_not_listed");
                }
                else if (NextStepType.NEXT_STEP_HAVE_NO_PROVIDER == eNextType)
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_have_no_provider");
                }
                else
                {
                    VconfUtil.SetString("db/provider_setup/status", "user_select_skip_provider");
                }
            }
            CSSPKPILog.Instance.SendKpiPG014PageLog(eNextType, KpiData.Instance);
            // The two special choices match no case of SwitchPage, so they go forward as success.
            SwitchPage(eNextType == NextStepType.NEXT_STEP_PROVIDER_NOT_LIST || eNextType == NextStepType.NEXT_STEP_HAVE_NO_PROVIDER ? NextStepType.NEXT_STEP_SUCESS : eNextType);
        }
        #endregion

        #region Private function

        private void SetServicestr()
        {
            SPLog.Start();
            ConfigurationResponse? configCache = ApiRequest.Instance.GetConfigurationResp();
            // Shows the configured service list in the second subtitle through the
            // TV_SID_MIX_SERVICES_PROVIDED format. When service_list is an empty string, the
            // subtitle is left as it was.
            if (configCache?.sp_config.service_list != string.Empty)
            {
                string str = CSSPTextResources.TextResources.Resources.TV_SID_MIX_SERVICES_PROVIDED;
                str = string.Format(str, configCache?.sp_config.service_list);
                SetSubtitle2Text(str);
            }
        }

        private void UpdateDynamicText()
        {//update zipcode、cityname etc.
            try
            {
                // Refreshes everything around the list from curSettingViewInfo, which it also logs
                // as JSON.
                SPLog.Start();
                SettingViewInfo info = CommonData.curSettingViewInfo;
                SPLog.All(JsonNode.Parse(JsonSerializer.Serialize(info))?.ToString());
                // Outside PNP setting, the top-right button says Next only while a real provider
                // is selected and Skip otherwise. With 5 entries, selectedIdx 2 gives Next, and 3
                // or -1 gives Skip.
                if (SettingActiveData.PNP_SETTING != CCommonUtil.wizardEntryMode)
                {//one time setting case
                    if (selectedIdx >= 0 && selectedIdx < (lineupList?.Count - 2))
                    {
                        ShowRightTopNextButton();
                    }
                    else
                    {
                        ShowRightTopSkipButton();
                    }
                }
                // The popup method second_yes switches the subtitle to the select-from-list text
                // and drops the service list line.
                if (info?.strPopupMethod != "second_yes")
                {
                    SetSubtitleText(CSSPTextResources.TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_EXPERIENCE_SERVICE);
                    SetServicestr();
                }
                else
                {
                    SetSubtitleText(CSSPTextResources.TextResources.Resources.TV_SID_SELECT_SERVICE_PROVIDER_LIST);
                }
                // With a zip code, KR shows only the city name. Elsewhere the zip code always
                // shows, and the city shows only when it differs from the zip code, so the same
                // value is never printed twice.
                if (info != null && info.strCityZipCode != string.Empty)
                {
                    if(VconfUtil.GetCountryCodeFromTermsPage() == "KR")
                    {
                        citynameTextBox.Text = info.strCityName;
                    }
                    else
                    {
                        zipcodeTextBox.Text = info.strCityZipCode;
                        if (info.strCityZipCode != info.strCityName)
                        {
                            citynameTextBox.Text = info.strCityName;
                        }
                    }
                }
                else
                {
                    // Without a zip code, the box shows the all-locations label when all locations
                    // were chosen, and stays blank otherwise.
                    if (true == info?.bAllLocSelected)
                    {
                        zipcodeTextBox.Text = CSSPTextResources.TextResources.Resources.TV_SID_ALL_LOCATIONS;
                        citynameTextBox.Text = "";
                    }
                    else
                    {//no need to show zip code
                        zipcodeTextBox.Text = "";
                        citynameTextBox.Text = "";
                    }
                }
                PageTemplate?.Update();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }
        #endregion

        #region ListV event
        /// <summary>
        ///     Create ListV if not exist.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private void CreateListV()
        {
            SPLog.Start();
            try
            {
                // Each call replaces providerlistV with a new list whose rows size between 125 by
                // 40 and 125 by 80 units. The three handlers attached below are the ones OnHide
                // detaches.
                providerlistV = new ListV("P_ListV_01")
                {
                    Name = "providerlistV",
                    UnitSize = new UnitSize(125, 40),
                    MaximumUnitSize = new UnitSize(125, 80),
                    MinimumUnitSize = new UnitSize(125, 40),
                    BackgroundColor = Color.Transparent,
                    PressFeedbackEnabled = true,
                    BounceBackWithFocusMovementEnabled = true,
                    ItemDividerGap = 0,
                    ScrollbarGap = 7,
                    Padding = new Extents(8, 0, 3, 3),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.UseNaturalSize
                    },
                    ExpandingClippingArea = new ListV.ClippingArea { ExpandingType = "Fixed", ClippingUnitArea = new(2, 2, 0, 0) }
                };

                providerlistV.KeyEvent += OnListVKeyEvent;
                providerlistV.ListEvent += OnListVEvent;
                providerlistV.ItemClickEvent += OnListVItemClickEvent;
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void UpdateProviderListItem()
        {
            try
            {
                SPLog.Start();
                // Rebuilds the list data from a fresh filter result, including the two trailing
                // entries, so the shown rows line up with lineupList indices.
                List<LineupInfo>? curLineupList = Filter.Instance.GetFilterResult();
                List<SingleLineTextItemData> data = new();
                SettingViewInfo? primaryInfo = CommonData.primarySettingViewInfo;
                SettingViewInfo info = CommonData.curSettingViewInfo;

                for (int i = 0; i < curLineupList?.Count; i++)
                {
                    // While nothing is selected, the first entry whose display name and headend
                    // city match the primary setting, with the same source type, becomes selected.
                    // Later matches are ignored, because selectedIdx is then no longer negative.
                    if (selectedIdx < 0 && (primaryInfo?.eTvSourceType==info?.eTvSourceType)&&(curLineupList[i].deviceDisplayName == primaryInfo?.strProviderName)&&(curLineupList[i].headendCity==primaryInfo?.strHeadEndCity))
                    {//for popup setting,primaryInfo is null.
                        selectedIdx = i;
                    }
                    data.Add(new SingleLineTextItemData(curLineupList[i].deviceDisplayName, false));
                }
                //init
                listBridge = new ListVBridge<SingleLineTextItemData, ProviderListTile>(data);
                // A new bridge replaces all rows; selection marks are drawn afterwards by Update
                // through SetSelectedStatus.
                providerlistV.SetBridge(listBridge);
                providerlistV.UpdateLayout();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void SetSelectedStatus(bool bIsSelected)
        {
            // Marks or clears the row at selectedIdx on both its loaded view and its data. Nothing
            // happens when the index is outside the bridge, so -1 is ignored.
            SPLog.Err($"bIsSelected = {bIsSelected},focusedIdx={focusedIdx},selectedIdx={selectedIdx}");
            if (bIsSelected)
            {
                if (listBridge.IsValidItemIndex(0,selectedIdx))
                {
                    TextTileSingleLine? view = providerlistV.GetLoadedItemView(0, selectedIdx) as TextTileSingleLine;
                    if (view != null)
                    {
                        // Writing false and then true makes the final assignment always a change
                        // from false, even for a row already marked. The data flag is set as well,
                        // so the state holds when no view for that row is loaded.
                        view.Selected = false;
                        view.Selected = true;
                    }
                    SingleLineTextItemData? data = listBridge.GetData(0, selectedIdx);
                    if(data!= null)
                    {
                        data.isSelected = false;
                        data.isSelected = true;
                    }
                }
            }
            else
            {
                if(listBridge.IsValidItemIndex(0,selectedIdx))
                {
                    TextTileSingleLine? view = providerlistV.GetLoadedItemView(0, selectedIdx) as TextTileSingleLine;
                    if (view != null)
                    {
                        view.Selected = false;
                    }
                    SingleLineTextItemData? data = listBridge.GetData(0, selectedIdx);
                    if (data != null)
                    {
                        data.isSelected = false;
                    }
                    // Clearing also resets the selection to -1; OnListVItemClickEvent relies on
                    // that before it stores the new index.
                    selectedIdx = -1;
                }
            }
        }
        /// <summary>
        ///     Handles the KeyEvent event of the view.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        private bool OnListVKeyEvent(object source, View.KeyEventArgs e)
        {
            SPLog.Start();
            try
            {
                SPLog.Err($"KeyPressedName: {e.Key.KeyPressedName},State: {e.Key.State}");
                // Only key-down is handled. Back and Left leave the page, Right confirms like
                // Enter, and both report the key as handled. Every other key returns false and
                // keeps the list's own handling.
                if (e.Key.State == Key.StateType.Down)
                {
                    string strKayName = UIUtil.ReverseKey(e?.Key?.KeyPressedName);
                    if (strKayName == "XF86Back" || strKayName == "Left")
                    {
                        SwitchPage(NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                    if (strKayName == "Right")
                    {
                        SelectConfig();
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

        private void OnListVEvent(object sender, ListBase.ListEventArgs e)
        {
            try
            {
                SPLog.Start();
                ListV? sendList = sender as ListV;
                if (sendList != null)
                {
                    SPLog.Err($"EventType: {e.EventType}");

                    if (e.EventType == ListBase.ListEventType.ItemSelected)
                    {
                        SPLog.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemClicked)
                    {
                        SPLog.Err($"groupIndex: {e.param[0]}, itemIndex: {e.param[1]}");
                    }
                    else if (e.EventType == ListBase.ListEventType.ItemFocused)
                    {
                        // param[1] is the previously focused item and param[3] the new one. A new
                        // index of -1 keeps the previous one, so focus leaving item 4 with
                        // param[3] at -1 leaves focusedIdx at 4.
                        SPLog.Err($"preFocus itemIndex: {e.param[1]}, curFocus itemIndex: {e.param[3]}");
                        focusedIdx = (e.param[3] == -1) ? e.param[1] : e.param[3];
                        //Tts
                        if (e.param[3] != -1)
                        {
                            if (bIsFirstEnter)
                            {
                                GetFirstEnterTTS();
                                TtsUtil.Instance.Play(firstEnterTTS);
                                bIsFirstEnter = false;
                            }
                            else
                            {
                                string ttsText = listBridge.GetData(0, e.param[3]).singleLineText;
                                TtsUtil.Instance.Play(ttsText);
                            }
                        }

                        // Redraws the selected row after each focus move; selectedIdx itself is
                        // not changed here.
                        SetSelectedStatus(true);
                    }
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

        }

        private void OnListVItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e == null)
            {
                SPLog.Err("e is null");
                return;
            }
            try
            {
                SPLog.Err($"selectedIdx = {e.ItemIndex}");
                ListV? cList = sender as ListV;
                if (cList != null)
                {
                    // A click moves the selection: the old row is cleared first, which also resets
                    // selectedIdx, then the clicked index is stored, marked and confirmed at once
                    // through SelectConfig.
                    SetSelectedStatus(false);
                    selectedIdx = e.ItemIndex;
                    SetSelectedStatus(true);
                    SelectConfig();
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }
        #endregion

        #region Auxiliary function
        private void Update(bool bIfSetFocus=true)
        {
            try
            {
                // Fills the list, then the texts and the template, then restores the selection; it
                // relies on providerlistV created in OnPrepare.
                SPLog.Start();
                UpdateProviderListItem();
                UpdateDynamicText();
                PageTemplate.Update();
                PageTemplate.Show();
                // A known selection also becomes the focus row, so a preselected provider at index
                // 2 gets focus at 2.
                if (selectedIdx >= 0)
                {
                    focusedIdx = selectedIdx;
                    SetSelectedStatus(true);
                }
                // Focus is skipped while the loading screen shows, or when called with false as
                // PageRefreshNoFocus does.
                if(!isLoadingShowing && bIfSetFocus)
                {
                    providerlistV.SetFocusTo(0, focusedIdx);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void GetFirstEnterTTS()
        {
            try
            {
                // Builds the first-entry speech by joining step info, title, both subtitles, zip
                // code, city and a guide text, in that order.
                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    firstEnterTTS = string.Format(CSSPTextResources.TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum);
                }
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, titleTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle1TextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, subtitle2TextBox?.Text);
                // A zip code holding digits goes through GetTtsTextForZipcode, while text without
                // digits, such as the all-locations label, is read as it is.
                if (UIUtil.IsContainDigitalText(zipcodeTextBox?.Text))
                {
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, UIUtil.GetTtsTextForZipcode(zipcodeTextBox?.Text));
                }
                else
                {
                    firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, zipcodeTextBox?.Text);
                }
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, citynameTextBox?.Text);
                firstEnterTTS = TtsUtil.Instance.ConcatTtsText(firstEnterTTS, CSSPTextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE);

                // The {0} placeholder gets the bridge row count, which includes the two trailing
                // entries.
                firstEnterTTS = firstEnterTTS?.Replace("{0}", listBridge.GetTotalCount().ToString());//{0} results total

                SPLog.Err("firstEnterTTS:" + firstEnterTTS);
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void ProviderListRequestCB()
        {
            try
            {
                SPLog.Start();
                // Callback for the lineup request sent by SendRequestWhenCheckSkip and
                // CheckServerData. It does nothing once another page is current, since OnHide
                // clears the name.
                if(CCommonUtil.curShowingPageName!= "ProviderSelPage")
                {
                    SPLog.Err("ProviderSelPage Not showing.");
                    return;
                }
                LineupResponse? lineupCache = ApiRequest.Instance.GetLineupResp();
                // A missing or empty reply stops the loading screen and shows the request-failed
                // popup with code -1; its buttons come back through HandlePageEvent.
                if(lineupCache == null || lineupCache.lineupList == null || lineupCache.lineupList.Count <= 0)
                {
                    SPLog.Err("no lineuplist.");
                    StopFullScreenLoading();
                    UpdateDynamicText();
                    PopupMgr.Instance.ShowRequestFailedPopup(-1, "1015401", HandlePageEvent);
                    return;
                }
                SPLog.Err($"size= {lineupCache?.lineupList?.Count},e_status={lineupCache?.httpResult?.httpStatus},str_error_code={lineupCache?.err?.code},str_error_msg={lineupCache?.err?.msg}");
                if (HttpStatus.eHttp_OK == lineupCache?.httpResult?.httpStatus)
                {
                    SPLog.Err("get success.");
                    
                    lineupList = Filter.Instance.GetFilterResult();
                    // Two or fewer entries end here without stopping the loading screen or
                    // switching pages; only selectedIdx is cleared.
                    if (lineupList == null || lineupList.Count<=2)
                    {
                        SPLog.Err("lineupList == null");
                        selectedIdx = -1;
                        return;
                    }
                    StopFullScreenLoading();
                    Update();
                }
                else
                {
                    SPLog.Err("get failed");
                    //fail: popup & set focus
                    StopFullScreenLoading();
                    // Error text is lowercased before the comparison, so Invalid Zipcode and
                    // invalid zipcode both lead to the invalid zip code popup, shown with the
                    // value 30000. Any other failure shows the request-failed popup with the
                    // returned HTTP code, or 404 when there is none.
                    string? strErrorMsg = lineupCache?.err?.msg?.ToLowerInvariant();
                    SPLog.Err("failed MSG:" + strErrorMsg);
                    if (("invalid zipcode" == strErrorMsg) || ("invalid parameter" == strErrorMsg) || ("data not found" == strErrorMsg))
                    {
                        PopupMgr.Instance.ShowPopup(PopupID.PopupIdZipCodeIsInvalidForProvider, HandlePageEvent,30000,"P_PopupSmallBottom_01");
                    }
                    else
                    {
                        SPLog.Err("");
                        PopupMgr.Instance.ShowRequestFailedPopup(lineupCache?.httpResult?.httpCode != null ? (long)lineupCache?.httpResult?.httpCode : 404L, lineupCache?.err?.code,HandlePageEvent);
                    }
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void SelectConfig()
        {
            SPLog.Err($"selectedIdx = {selectedIdx}");
            // Any index from 0 to Count - 1 goes to SetRemoteContentConfig, including the two
            // trailing entries, and its result decides the next step. -1, or anything past the
            // end, opens PopupIdSkipSettingProviderForProvider.
            if (selectedIdx < 0 || selectedIdx >= lineupList?.Count)
            {
                PopupMgr.Instance.ShowPopup(PopupID.PopupIdSkipSettingProviderForProvider, HandlePageEvent,30000,"P_PopupSmallBottom_01");
            }
            else
            {
                //select service provider
                ProcessNextStep(ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx));
            }
        }

        //timer switch Page.
        private bool TimerDelaySwitchCB(object source, EventArgs e)
        {
            // Runs once per second from OnShow, and pageWaitingSec counts the ticks. With the
            // default limit of 12, the thirteenth tick ends the wait; the restart limit of 32
            // allows about 33 seconds.
            pageWaitingSec++;
            SPLog.Err($"Aleady waiting {pageWaitingSec} seconds,serverApiType = {ApiRequest.Instance.serverApiType}");
            // The wait also ends early when serverApiType has neither lineup flag set. On that
            // final pass, a list of two or fewer entries sends the page log and leaves the page.
            if (pageWaitingSec > pageWaitingSecMax || (ApiRequest.Instance.serverApiType & (ServerApiType.Lineups_AllLocations | ServerApiType.Lineups_Zipcode)) == 0)
            {//API timeout or Don't need more request
                StopFullScreenLoading();
                lineupList = Filter.Instance.GetFilterResult();
                if (lineupList == null || lineupList.Count <= 2)
                {
                    SPLog.Err("lineupList == null");
                    selectedIdx = -1;
                    NextStepType nextType = (pageDirection == PageMovingDirections.Forward) ? NextStepType.NEXT_STEP_BACK : NextStepType.NEXT_STEP_TERMINAL;
                    CSSPKPILog.Instance.SendKpiPG014PageLog(nextType, KpiData.Instance);
                    SwitchPage(nextType);
                    return false;
                }
                else 
                {
                    // Update runs only when CheckServerData returns false; a true result means it
                    // found a reason to skip, so the page is not filled.
                    if(!CheckServerData())
                    {
                        Update();
                    }
                    else
                    {
                        SPLog.Err("will swith to other page automatically.");
                    }
                    TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);
                    pageWaitingSec = 0;
                    pageWaitingSecMax = 12;
                    return false;
                }
            }
            else
            {
                // Before the limit, a list that is still too short returns true and polls again.
                // Once three or more entries exist, the page is filled and the counters go back to
                // 0 and 12 for the next visit.
                lineupList = Filter.Instance.GetFilterResult();
                if (lineupList == null || lineupList.Count <= 2)
                {
                    SPLog.Err("lineupList == null,wait...");
                    selectedIdx = -1;
                    return true;
                }
                else
                {
                    if (!CheckServerData())
                    {
                        Update();
                    }
                    else
                    {
                        SPLog.Err("will swith to other page automatically.");
                    }   
                    StopFullScreenLoading();
                    TimerUtil.StopTimer(ref pageWaitingTimer, TimerDelaySwitchCB);
                    pageWaitingSec = 0;
                    pageWaitingSecMax = 12;
                    return false;
                }
            }
        }

        private bool CheckCommonCondition()
        {
            // Tests skip reasons in a fixed order and stops at the first that applies, so an EWBS
            // country skips even when the menu switch is on. Each skip reason picks a status
            // string.
            bool bIsSkip = false;
            string status = "initialized_value";
            if(EwbsUtil.CheckIfEWBSCountry())
            {
                SPLog.Err("country only support EWBS scene, skip the page");
                // The EWBS case passes a new SettingViewInfo to SetZipCodeInfo on the current
                // setting.
                SettingViewInfo info = new SettingViewInfo();
                CommonData.curSettingViewInfo.SetZipCodeInfo(info);
                status = "only_support_zipcode";

                bIsSkip = true;
            }
            else if (ProviderSelPageUtil.CheckIfMenuSwitchOff())
            {
                SPLog.Err("Service Provider Settings is OFF in menu.");
                status = "only_support_zipcode";
                bIsSkip = true;
            }//Not support MBR(TDTC)
            else if (!FmsUtil.CheckIfSupportMBR() && !FmsUtil.IsLOEWEModel())
            {
                SPLog.Err("don't support MBR, skip the ProviderSelPage");
                status = "zipcode_not_support";
                bIsSkip = true;
            }//Disclaimer Disagree
            else if (!VconfUtil.GetDisclaimerAgree())
            {
                SPLog.Err("dont agree with T&C, skip the ProviderSelPage");
                status = "disclaimer_disagree";
                bIsSkip = true;
            }//No need to show
            else if (!VconfUtil.CheckSupportSetting())
            {
                SPLog.Err("server setting vconf is No, skip the ProviderSelPage");
                status = "zipcode_not_support";
                bIsSkip = true;
            }//No entered zipcode
            else if (!VconfUtil.CheckEnteredZipcode())
            {
                SPLog.Err("it has no entered zipcode, skip the page.");
                status = "user_select_skip_zipcode";
                bIsSkip = true;
            }//oobe restart case.
            else if (CCommonUtil.isOOBERestarted)
            {
                // The OOBE restart branch never skips. While the zip code page has not been seen,
                // it backs up, raises the wait limit to 32 and sends the lineup request itself.
                SPLog.Err("OOBErestart at ProviderSelPage.");
                BackupBnrData();
                bIsSkip = false;
                if (!bIsZipCodePageShown)
                {
                    pageWaitingSecMax = 32;
                    SendRequestWhenCheckSkip();
                }
            }
            else if (!CCommonUtil.IsNetworkEabled())
            {
                SPLog.Err("network disconnect, skip the page.");
                if (SliveProvider.Instance.CheckMsoSourceConnection())
                {
                    SPLog.Err("Reset Slive");
                }
                else
                {
                    SPLog.Err("Keep stored Slive");
                }

                status = "network_disconnect";
                bIsSkip = true;
            }
            else if (!bIsZipCodePageShown && CCommonUtil.isOOBERestarted)
            {
                SPLog.Err("OOBErestart at otherpage.");
                BackupBnrData();
                bIsSkip = false;
                pageWaitingSecMax = 32;
                SendRequestWhenCheckSkip();
            }

            // The status is written only on a forward skip, so going back leaves the stored status
            // as it was.
            if(pageDirection == PageMovingDirections.Forward && bIsSkip)
            {
                VconfUtil.SetString("db/provider_setup/status", status);
            }
            return bIsSkip;
        }

        private void SendRequestWhenCheckSkip()
        {
            // Sends a region list request without a callback, then the lineup request whose reply
            // reaches ProviderListRequestCB.
            ServerApiType type = ServerApiType.Lineups_Zipcode;
            if (CommonData.curSettingViewInfo.bAllLocSelected)
            {
                type = ServerApiType.Lineups_AllLocations;
                // With all locations selected, the stored zip code is cleared first, so the
                // all-locations request carries an empty string and later checks of strCityZipCode
                // see it as empty.
                CommonData.curSettingViewInfo.strCityZipCode = string.Empty;
            }
            SPLog.Err("SendRequest called.");
            ApiRequest.Instance.SendRequest(ServerApiType.RegionList,null,false);
            ApiRequest.Instance.SendRequest(type, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode);

        }

        private bool CheckServerData()
        {
            // Returns true when the page should be skipped. Without a lineup it sends the request
            // and returns false, so the page shows and waits for the reply.
            if (!ApiRequest.Instance.CheckLineupListAvailable())
            {
                ServerApiType type = (CommonData.curSettingViewInfo.bAllLocSelected == true) ? ServerApiType.Lineups_AllLocations : ServerApiType.Lineups_Zipcode;
                SPLog.Err("SendRequest called.");
                ApiRequest.Instance.SendRequest(type, ProviderListRequestCB, true, CommonData.curSettingViewInfo.strCityZipCode);

                return false;
            }

            lineupList = Filter.Instance.GetFilterResult();
            // Two or fewer entries clear the stored provider data and skip with the status
            // no_valid_provider.
            if (lineupList == null || lineupList.Count <= 2)
            {
                SPLog.Err("no valid provider, skip.");
                ProviderSelPageUtil.CleanMsoData();
                VconfUtil.SetString("db/provider_setup/status", "no_valid_provider");
                return true;
            }
            // In auto setup, a provider that matches the restored backup is stored by
            // CheckRestoreData, and the page skips as a valid choice.
            if (BnrUtil.Instance.isAutoSetupMode && CheckRestoreData())
            {
                SPLog.Err("autosetup and value not changed,skip the ProviderSelPage");
                CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, KpiData.Instance);
                VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                return true;
            }
            //only one valid provider
            if (lineupList.Count == 3)
            {
                // Count 3 means one provider at index 0 plus the two trailing entries. Antenna
                // sources in Air or DvbtCable mode still show the page, and every other source
                // skips.
                FilterPara filterInfo = Filter.Instance.filterData;
                if (TvSourceType.eTvSourceAntenna == filterInfo.eSourceType &&
                    (AntennaMode.Air == filterInfo.antennaMode || AntennaMode.DvbtCable == filterInfo.antennaMode))
                {
                    SPLog.Err("show the page even if only 1 valid provdier.");
                    return false;
                }

                SPLog.Err("store data and switch to next page");
                //back: just go back
                if (this.pageDirection == PageMovingDirections.Backward)// back
                {
                    SPLog.Err("just switch to previous page.");
                    CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_BACK, KpiData.Instance);
                }
                else
                {//next: save data direct and skip
                    SPLog.Err("it will save data directly,and then switch to next page");
                    SettingViewInfo info = CommonData.curSettingViewInfo;
                    SettingViewInfo tmpInfo = CommonData.primarySettingViewInfo;

                    // The popup method comes from the primary setting when there is one; otherwise
                    // the current value stays.
                    info.strPopupMethod = tmpInfo?.strPopupMethod ?? info.strPopupMethod;
                    selectedIdx = 0;
                    SliveProvider.Instance.SetFixedMsoData(ref info, selectedIdx);
                    //send kpi
                    
                    CSSPKPILog.Instance.SendKpiEvent006Log("Y",CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                    CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, KpiData.Instance);
                    VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                }

                return true;
            }
            return false;
        }

        private bool CheckRestoreData()
        {
            // Looks for the backed-up provider among real providers only, stopping below Count -
            // 2. Every source, guide and provider field must match, and the first match is stored.
            SPLog.Err("");
            BnrRestoreData backData = BnrUtil.Instance.bnrRestoreData;
            SettingViewInfo info = CommonData.curSettingViewInfo;
            //this value will not change now
            info.strGuideAct = CommonData.GetCacheMsoConfig(LiveContentActivity.HBBTV).strGuideAct;
            info.strPopupMethod = CommonData.GetCacheMsoConfig(LiveContentActivity.HBBTV).strPopupMethod;
            int i = 0;
            for (i = 0; i < lineupList.Count - 2; i++)
            {
                if ((backData.source.etvsource == (int)info.eTvSource)
                    && (backData.source.etvsourcetype == (int)info.eTvSourceType)
                    && (backData.source.antennamode == (int)info.antennaMode)
                    && (backData.source.servicemode == (int)info.serviceMode)
                    && (backData.strGuideAct == info.strGuideAct)
                    && (backData.mso.id == lineupList[i].msoID)
                    && (backData.mso.name == lineupList[i].msoName)
                    && (backData.mso.type == lineupList[i].msoServiceType)
                    && (backData.strHeadend == lineupList[i].headendID)
                    && (backData.strDeviceType == lineupList[i].deviceType)
                    && (backData.strProviderName == lineupList[i].deviceDisplayName)
                    && (backData.strMbrName == lineupList[i].msoMbrName)
                    && (backData.strLineUpID == lineupList[i].lineupID))
                {
                    SPLog.Err($"find same provider,skip directly: {i}");
                    SliveProvider.Instance.SetFixedMsoData(ref info, i);
                    return true;
                }
            }
            return false;
        }

        private bool CheckToSkip()
        {
            // Runs the skip checks in order: a missing TV source, then CheckCommonCondition. Each
            // of them clears the stored provider data and backs up before skipping.
            SPLog.Err($"pageDirection = {pageDirection}");
            if (!Filter.Instance.GetTvSource())
            {
                SPLog.Err("No valid source, skip.");
                ProviderSelPageUtil.CleanMsoData();
                VconfUtil.SetString("db/provider_setup/status", "invalid_source");
                BackupBnrData();
                return true;
            }
            if (CheckCommonCondition())
            {
                SPLog.Err("Need to skip.");
                ProviderSelPageUtil.CleanMsoData();
                BackupBnrData();
                return true;
            }
            SPLog.Err($"isOOBERestarted = {CCommonUtil.isOOBERestarted}");
            // An OOBE restart that got past those checks shows the page, and the flag is cleared
            // here so only this one check sees it.
            if (CCommonUtil.isOOBERestarted)
            {
                CCommonUtil.isOOBERestarted = false;
                return false;
            }

            //Provider with source:Air and RecommendSetup with only one provider suport
            if (SettingActiveData.PROVIDER_RECOMMEND_SETUP == CCommonUtil.wizardEntryMode)
            {
                if (VconfUtil.CheckEnteredZipcode())
                {
                    bool bIsValidScan = false;
                    ServiceProviderCommonDefines.SPACSRecoStatus eStatus = RecommenderUtil.Instance.CheckAIRecommendableForProvider(ref bIsValidScan);
                    if (ServiceProviderCommonDefines.SPACSRecoStatus.SP_NO_RECOMMENDATION != eStatus)
                    {
                        if (bIsValidScan && ServiceProviderCommonDefines.SPACSRecoStatus.SP_SINGLE_RECOMMENDATION == eStatus)
                        {
                            SPLog.Err("SP_SINGLE_RECOMMENDATION,save & skip this page.");
                            // Moving backward with a single recommendation also skips, but stores
                            // nothing and sends only the back page log.
                            if (PageMovingDirections.Backward == pageDirection)
                            {
                                CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_BACK, KpiData.Instance);
                            }
                            else
                            {
                                SPLog.Err("it will save data directly,and then switch to next page");
                                SliveProvider.Instance.SetFixedMsoData(ref CommonData.curSettingViewInfo, 0);
                                BackupBnrData();
                                CSSPKPILog.Instance.SendKpiEvent006Log("Y", CommonData.curSettingViewInfo.strProviderName, CommonData.curSettingViewInfo.strDeviceType, "Y");
                                CSSPKPILog.Instance.SendKpiPG014PageLog(NextStepType.NEXT_STEP_SUCESS, KpiData.Instance);
                                VconfUtil.SetString("db/provider_setup/status", "user_select_valid_provider");
                            }
                            return true;
                        }
                        //Show data when ai recommender
                        SPLog.Err("SP_RECOMMENDATION case,need to show the page.");

                    }
                    else
                    {
                        SPLog.Err("SP_NO_RECOMMENDATION,need to show server data.");
                    }
                }
            }

            //Check valid lineup.
            bool bIsSkip = CheckServerData();
            SPLog.Err($"bIsSkip: {bIsSkip}");
            if (bIsSkip)
            {
                SPLog.Err("Need to skip.");
                BackupBnrData();
            }
            return bIsSkip;
        }

        #endregion

        private void BackupBnrData()
        {
            SPLog.Err($"pageDirection: {pageDirection}");
            // Backs up only when moving forward, so a backward pass keeps the existing backup;
            // OnHide and every skip path call it.
            if (pageDirection == PageMovingDirections.Forward)
            {
                BnrUtil.Instance.Backup();
            }
        }

        #region Common popup event

        private void HandlePageEvent(Component com, PageEvent eventType)
        {
            try
            {
                // Receives the button results of popups shown on this page. Refresh events rebuild
                // the page with or without focus, while terminal and back go through
                // ProcessNextStep.
                SPLog.Err($"eventType:{eventType}");
                //deal with event
                switch (eventType)
                {
                    case PageEvent.PageRefreshFocus:
                        Update();
                        break;
                    case PageEvent.PageRefreshNoFocus:
                        Update(false);
                        break;
                    case PageEvent.PageTerminalApp:
                        ProcessNextStep(NextStepType.NEXT_STEP_TERMINAL);
                        break;
                    case PageEvent.PageSkipNextPage:
                        // Skip clears the selection, passes -1 to SetRemoteContentConfig without
                        // using its result, then finishes with NEXT_STEP_SKIP, which writes
                        // user_select_skip_provider.
                        selectedIdx = -1;
                        focusedIdx = 0;
                        ProviderSelPageUtil.SetRemoteContentConfig(selectedIdx);
                        ProcessNextStep(NextStepType.NEXT_STEP_SKIP);
                        break;
                    case PageEvent.PageGoPrePage:
                        ProcessNextStep(NextStepType.NEXT_STEP_BACK);
                        break;
                    case PageEvent.PageShowImeOrNumpad:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }
        #endregion
    }
}
