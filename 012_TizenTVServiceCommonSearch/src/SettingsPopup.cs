/*
 * Builds, shows and tears down a bottom popup with three on/off switches that control whether
 * recent searches are saved at all, for apps, and for contents. Each switch sits inside a
 * single-line text tile. ShowPopup creates the popup, tiles, switches and dividers, seeds each
 * switch from the RecentSearchSelectionCollection singleton, wires the event handlers and adds the
 * popup to the given root layout. HidePopup removes those handlers, disposes every view and then
 * calls the hide callback. Key and execute handlers on the tiles change the switches' Checked
 * values, and the switch handlers persist the new state and, when text-to-speech is supported,
 * speak it. The bFirstFocused flag is shared by the tile-focus and button-focus handlers, so only
 * the first spoken announcement after showing includes the popup title and message.
 */
using LitJson;
using System;
using System.Text;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.PopupBase;
using static Tizen.TV.FLUX.Component.RootLayout;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Popup Menu for page.
    /// </summary>
    internal class SettingsPopup : PopupBaseView
    {
        /// <summary>
        /// 최근검색창 노출설정 팝업Area.
        /// </summary>
        private PopupBottom settingPopup;
        /// <summary>
        /// 최근검색창 노출 텍스트타일.
        /// </summary>
        private TextTileSingleLine recentSelectionTile;
        /// <summary>
        /// 최근검색창 노출 설정 스위치.
        /// </summary>
        private Switch recentSelectionSwitch;
        /// <summary>
        /// 구분선.
        /// </summary>
        private Divider dividerH;
        /// <summary>
        /// 앱 최근검색창 노출 텍스트타일.
        /// </summary>
        private TextTileSingleLine recentSelectionAppsTile;
        /// <summary>
        /// 최근검색창 앱 노출 설정 스위치.
        /// </summary>
        private Switch recentSelectionAppsSwitch;
        /// <summary>
        /// 구분선.
        /// </summary>
        private Divider dividerH1;
        /// <summary>
        /// 컨텐츠 최근검색창 노출 텍스트타일.
        /// </summary>
        private TextTileSingleLine recentSelectionContentsTile;
        /// <summary>
        /// 최근검색창 컨텐츠 노출 설정 스위치.
        /// </summary>
        private Switch recentSelectionContentsSwitch;
        /// <summary>
        /// RootLayout.
        /// </summary>
        private RootLayout bgView;
        /// <summary>
        /// 포그라운드 진입 여부.
        /// </summary>
        private bool bFirstFocused = true;
        /// <summary>
        /// Construct.
        /// </summary>
        public SettingsPopup()
        {
        }

        /// <summary>
        /// 최근검색어 리스트 체크박스 상태변경 시 발생하는 이벤트(최근 검색어 설정 on/off).
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void RecentSelectionSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState:" + e.CheckState.ToString());

            //off -> on
            if (e.CheckState)
            {
                // A true CheckState means the switch is now on, so saving of recent searches is
                // turned on in the shared collection singleton that ShowPopup also reads to seed
                // this switch.
                RecentSearchSelectionCollection.Instance.EnableSaveRecentSearchSelection();

                //KPI Logging.
                KpiLogger.Instance.SendKpiEV003(string.Empty, "RecentSelection_Enable", 1, string.Empty, "na", "na", "na", "n", "RecentSelectionState", "RecentSelectionState", "1/2", "na", "1/1", "toggle", false);
                // Speech is produced only when the system reports TTS support, and it says only
                // the localized "on" word, because the tile name was already spoken when the tile
                // gained focus.
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }
            }
            //On -> Off
            else
            {
                // A false CheckState turns saving off in the same collection, mirroring the enable
                // branch, including the KPI event sent with a "Disabled" label.
                RecentSearchSelectionCollection.Instance.DisableSaveRecentSearchSelection();

                //KPI Logging.
                KpiLogger.Instance.SendKpiEV003(string.Empty, "RecentSelection_Disabled", 1, string.Empty, "na", "na", "na", "n", "RecentSelectionState", "RecentSelectionState", "1/2", "na", "1/1", "toggle", false);
                // As in the on branch, only the localized "off" word is spoken, and only with TTS
                // support.
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }
            }
        }

        /// <summary>
        /// 앱 최근검색어 리스트 체크박스 상태변경 시 발생하는 이벤트.(앱 최근 검색어 설정 on/off).
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void RecentSelectionAppsSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState:" + e.CheckState.ToString());

            //Off -> on
            if (e.CheckState)
            {
                // Same on/off pattern as the main switch but scoped to apps, and no KPI event is
                // sent for this switch.
                RecentSearchSelectionCollection.Instance.EnableSaveRecentSearchSelectionApps();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }



            }
            //on -> off
            else
            {
                // Turning the apps switch off disables only the apps part of saving; the main and
                // contents switches are not touched here.
                RecentSearchSelectionCollection.Instance.DisableSaveRecentSearchSelectionApps();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }

            }

        }

        /// <summary>
        /// 컨텐츠 최근검색어 리스트 체크박스 상태변경 시 발생하는 이벤트. (컨텐츠 최근 검색어 설정 on/off).
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">e.</param>
        private void RecentSelectionContentsSwitch_StateChangeEvent(object sender, Selection.StateChangeEventArgs e)
        {
            SearchLogger.Log("e.CheckState:" + e.CheckState.ToString());

            //Off -> on
            if (e.CheckState)
            {
                // Contents counterpart of the apps handler: it enables the contents part of
                // saving, with no KPI event.
                RecentSearchSelectionCollection.Instance.EnableSaveRecentSearchSelectionContents();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }

            }
            //On -> Off
            else
            {
                // Disables only the contents part of saving, leaving the other two switches as
                // they are.
                RecentSearchSelectionCollection.Instance.DisableSaveRecentSearchSelectionContents();

                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }
            }
        }

        /// <summary>
        /// 텍스트 타일 포커스시 발생하는 이벤트.
        /// </summary>
        /// <param name="source">source.</param>
        /// <param name="e">e.</param>
        private void TextTile_FcousGained(object source, EventArgs e)
        {
            // The handler is shared by all three tiles, so the sender is matched by type and then
            // compared against the stored tile fields below.
            if (source is TextTileSingleLine textTile)
            {
                SearchLogger.Log("----- focus in TextTileSingleLine's Name: " + textTile.MainText);

                // Only tiles with a visible image box get the overlay. The apps and contents tiles
                // show a dot image, but the main tile hides its image box, so this branch never
                // runs for it.
                if (textTile.ImageBoxVisibility)
                {
                    if (textTile.GetElement(ElementType.MainImage.ToString()) is ImageBox imgMain)
                    {
                        // The dot image is tinted black while focused, and TextTile_FocusLost
                        // switches the overlay back off.
                        imgMain.UseOverlayColor = true;
                        imgMain.OverlayColor = Tizen.NUI.Color.Black;
                    }
                }

                StringBuilder sb = new StringBuilder();

                // The first focus after ShowPopup, on a tile or on the Close button, prefixes the
                // popup title and message, with newlines replaced by spaces. The flag is then
                // cleared so later focus moves only read the tile.
                if (bFirstFocused)
                {
                    sb.Append(settingPopup.TitleText)
                        .Append(", ")
                        .Append(settingPopup.MessageText.Replace("\n", " "))
                        .Append(" ");
                    bFirstFocused = false;
                }


                // For example, focusing the apps tile builds "<apps label>, " followed by the on
                // or off word chosen below.
                sb.Append(textTile.MainText + ", ");

                // The spoken state comes from the switch paired with the focused tile. Any tile
                // not matched here, or whose switch is unchecked, is read as "off".
                if ((textTile == recentSelectionTile && recentSelectionSwitch.Checked) ||
                    (textTile == recentSelectionAppsTile && recentSelectionAppsSwitch.Checked) ||
                    (textTile == recentSelectionContentsTile && recentSelectionContentsSwitch.Checked))
                {
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_ON_FEMALEID);
                }
                else
                {
                    sb.Append(SearchTextResources.TextResources.Resources.COM_SID_SECURITY_OFF_FEMALEID);
                }

                FunctionProvider.Instance.VoiceGuide(sb.ToString());
            }
        }

        /// <summary>
        /// 텍스트 타일 포커스 소실시 발생하는 이벤트.
        /// </summary>
        /// <param name="source">source.</param>
        /// <param name="e">e.</param>
        private void TextTile_FocusLost(object source, EventArgs e)
        {
            // Only the overlay is undone on focus loss. Nothing is spoken, and bFirstFocused is
            // left unchanged.
            if (source is TextTileSingleLine textTile)
            {
                SearchLogger.Log("----- focus lost TextTileSingleLine's Name: " + textTile.MainText);

                if (textTile.ImageBoxVisibility)
                {
                    if (textTile.GetElement(ElementType.MainImage.ToString()) is ImageBox imgMain)
                    {
                        imgMain.UseOverlayColor = false;
                    }
                }
            }
        }

        /// <summary>
        /// 텍스트 타일 키 이벤트.
        /// </summary>
        /// <param name="source">source.</param>
        /// <param name="e">e.</param>
        private bool OnTextTileKeyEvent(object source, View.KeyEventArgs e)
        {
            // Key-up and other states return false, leaving the event unconsumed so the framework
            // can still handle it.
            if (e.Key.State != Tizen.NUI.Key.StateType.Down)
            {
                return false;
            }

            // Only Return is handled, so arrow keys return false and normal focus navigation
            // between the tiles and the Close button keeps working.
            if (e.Key.KeyPressedName != "Return")
            {
                return false;
            }

            if (source is TextTileSingleLine textTile)
            {
                // Tiles are matched by view ID. Toggling the main switch copies its new value to
                // both sub switches, so turning it off turns apps and contents off as well, and
                // turning it on turns both on.
                if (textTile.ID == recentSelectionTile.ID)
                {
                    recentSelectionSwitch.Checked = !recentSelectionSwitch.Checked;
                    recentSelectionAppsSwitch.Checked = recentSelectionSwitch.Checked;
                    recentSelectionContentsSwitch.Checked = recentSelectionSwitch.Checked;

                }
                else if (textTile.ID == recentSelectionAppsTile.ID)
                {
                    // The apps tile toggles its own switch and forces the main switch on if it was
                    // off. If apps and contents both end up off, the main switch is turned off
                    // again. For example, with all three off, one press gives apps on and main on,
                    // and a second press gives apps off and, because contents is off, main off.
                    recentSelectionAppsSwitch.Checked = !recentSelectionAppsSwitch.Checked;
                    if (recentSelectionSwitch.Checked == false)
                    {
                        recentSelectionSwitch.Checked = true;
                    }

                    if (recentSelectionAppsSwitch.Checked == false && recentSelectionContentsSwitch.Checked == false)
                    {
                        recentSelectionSwitch.Checked = false;
                    }
                }
                else if (textTile.ID == recentSelectionContentsTile.ID)
                {
                    // Same rule as the apps branch, applied to the contents switch, keeping the
                    // main switch on exactly while at least one sub switch is on after the press.
                    recentSelectionContentsSwitch.Checked = !recentSelectionContentsSwitch.Checked;
                    if (recentSelectionSwitch.Checked == false)
                    {
                        recentSelectionSwitch.Checked = true;
                    }

                    if (recentSelectionAppsSwitch.Checked == false && recentSelectionContentsSwitch.Checked == false)
                    {
                        recentSelectionSwitch.Checked = false;
                    }
                }
            }

            // Any Return key-down reaching this handler is reported as consumed, even when the
            // source did not match a tile.
            return true;
        }

        /// <summary>
        /// Execute applies simpler rules than the Return key handler. The main tile only flips its
        /// own switch without syncing the sub switches, and a sub switch becomes on only if the
        /// main switch is on and the sub switch was off; otherwise it becomes off. For example,
        /// with main off and apps on, executing the apps tile sets apps off.
        /// </summary>
        private void OnRecentTile_Execute(object sender, Component.ExecuteEventArgs e)
        {
            // The null-conditional keeps the log line from throwing when sender is null.
            SearchLogger.Log(" " + sender?.ToString());

            if (sender is TextTileSingleLine textTile)
            {

                if (textTile.ID == recentSelectionTile.ID)
                {
                    recentSelectionSwitch.Checked = !recentSelectionSwitch.Checked;
                }
                else if (textTile.ID == recentSelectionAppsTile.ID)
                {
                    recentSelectionAppsSwitch.Checked = (recentSelectionSwitch.Checked == true) && (recentSelectionAppsSwitch.Checked == false) ? true : false;
                }
                else if (textTile.ID == recentSelectionContentsTile.ID)
                {
                    recentSelectionContentsSwitch.Checked = (recentSelectionSwitch.Checked == true) && (recentSelectionContentsSwitch.Checked == false) ? true : false;
                }
            }
        }

        /// <summary>
        /// 최근검색창 설정 팝업 표출.
        /// </summary>
        /// <param name="data">데이터.</param>
        /// <param name="rootLayout">RootLayout.</param>
        /// <param name="callback">팝업 Hide시 호출 Callback.</param>
        public override void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
            // Both are kept for HidePopup: the root layout receives the popup below, and the
            // callback is invoked after teardown.
            this.bgView = rootLayout;
            this.hidecallback = callback;


            // The popup has a single button, wired below as Close, and a custom content area 41
            // units high that holds the tiles and dividers.
            settingPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(121, 96),
                Name = "Settings",
                TitleText = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_PRIVACY_SETTINGS,
                MessageText = SearchTextResources.TextResources.Resources.TV_SID_NO_GT_ABBR_CDSEP_ENABLE_OR_DISABLE_THE_PRIVACY_SETTINGS_THE_SEARCH_HISTORY_WILL_BE_DELETED_WHEN_DISABLED,
                ButtonCount = 1,
                CustomHeight = 41,
            };

            // The button handler closes on click and speaks on focus. HidePopup removes this
            // subscription before disposing the popup.
            settingPopup.ButtonEvent += SettingPopup_ButtonEvent;
            settingPopup.SetButtonText(0, SearchTextResources.TextResources.Resources.COM_IDS_BTN_CLOSE);



            // The custom area is top-aligned so the stacked tiles start directly under the
            // message.
            if (settingPopup.GetElement("Custom") is Layout customLayout && customLayout != null)
            {
                customLayout.LayoutParam.Align = Aligns.TopCenter;

            }



            //최근검색창 노출 여부 텍스트타일
            recentSelectionTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainText = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CDAUG_SHOW_RECENT_SEARCHES,
            };

            // The main tile has no image box, so the focus overlay logic in the focus handlers
            // does not apply to it.
            recentSelectionTile.ImageBoxVisibility = false;
            recentSelectionTile.UnitSize = new UnitSize(99, 10);


            //최근검색창 노출 설정 Switch.
            recentSelectionSwitch = new Switch("C_Switch_01")
            {
                Checked = RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionSate(),
            };
            // Checked is seeded from the collection in the initializer, before StateChangeEvent is
            // subscribed, so the initial value never reaches the handler that persists state and
            // speaks.
            recentSelectionSwitch.UnitSize = new UnitSize(8, 5);



            //포커스 이미지 활성화 방지.
            recentSelectionSwitch.Stop(FrameImageBox.EndActions.StopFinal);


            // Subscribed only after seeding, so from here on every change to Checked made by the
            // tile handlers flows through this handler.
            recentSelectionSwitch.StateChangeEvent += RecentSelectionSwitch_StateChangeEvent;

            //최근검색창 노출 여부 텍스트타일 component Area에 switch view 추가.
            recentSelectionTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            // The component area is sized 8x5 to match the switch, which is placed inside the tile
            // so the tile and switch form one focusable row.
            recentSelectionTile.GetElement(ElementType.ComponentArea.ToString()).Add(recentSelectionSwitch);

            // The sub text element is hidden so the tile shows only its main text and the switch.
            recentSelectionTile.GetElement(ElementType.SubText1.ToString()).Hide();
            recentSelectionTile.UpdateLayout();

            // Unlike the other two tiles, this tile gets no FocusLost handler, matching its hidden
            // image box, and HidePopup removes none for it.
            recentSelectionTile.KeyEvent += OnTextTileKeyEvent;
            recentSelectionTile.FocusGained += new EventHandler(this.TextTile_FcousGained);
            recentSelectionTile.Execute += this.OnRecentTile_Execute;

            // Items are added in this order: main tile, divider, apps tile, divider, contents
            // tile, which sets their top-to-bottom order in the custom area.
            settingPopup.AddToCustom(recentSelectionTile);

            // The divider is not focusable, so it cannot take focus between the tiles.
            dividerH = new Divider("DividerH")
            {
                UnitSizeHeight = 1,
                UnitSizeWidth = 99,
                Focusable = false
            };

            dividerH.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            dividerH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;

            settingPopup.AddToCustom(dividerH);



            //앱 최근검색창 노출 여부 텍스트타일
            recentSelectionAppsTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainImageResourceURL = ResourceManager.SEARCH_ICON_DOT,
                MainText = SearchTextResources.TextResources.Resources.TV_SID_SEARCH_APPS,
                ImageBoxVisibility = true,
            };


            // Same 99x10 tile size as the main tile, so the rows line up.
            recentSelectionAppsTile.UnitSize = new UnitSize(99, 10);


            //앱 최근검색창 노출 설정 Switch.
            recentSelectionAppsSwitch = new Switch("C_Switch_01")
            {
                Checked = RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionApps()
            };
            // The apps switch is seeded from the apps-specific setting, independent of the main
            // switch's stored value.
            recentSelectionAppsSwitch.UnitSize = new UnitSize(8, 5);



            //포커스 이미지 활성화 방지.
            recentSelectionAppsSwitch.Stop(FrameImageBox.EndActions.StopFinal);


            // As with the main switch, the handler is attached only after the initial Checked
            // value is set.
            recentSelectionAppsSwitch.StateChangeEvent += RecentSelectionAppsSwitch_StateChangeEvent;

            //앱 최근검색창 노출 여부 텍스트타일 component Area에 switch view 추가.
            recentSelectionAppsTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            // The apps switch goes into the apps tile's component area, sized 8x5 like the main
            // tile's.
            recentSelectionAppsTile.GetElement(ElementType.ComponentArea.ToString()).Add(recentSelectionAppsSwitch);

            recentSelectionAppsTile.GetElement(ElementType.SubText1.ToString()).Hide();

            recentSelectionAppsTile.UpdateLayout();
            // This tile gets all four handlers, including FocusLost for its dot image overlay, and
            // HidePopup removes each of them.
            recentSelectionAppsTile.Execute += this.OnRecentTile_Execute;
            recentSelectionAppsTile.KeyEvent += OnTextTileKeyEvent;
            recentSelectionAppsTile.FocusGained += new EventHandler(this.TextTile_FcousGained);
            recentSelectionAppsTile.FocusLost += this.TextTile_FocusLost;

            settingPopup.AddToCustom(recentSelectionAppsTile);

            // A second divider separates the apps and contents rows.
            dividerH1 = new Divider("DividerH")
            {
                UnitSizeHeight = 1,
                UnitSizeWidth = 99,
                Focusable = false
            };

            dividerH1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            dividerH1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;

            settingPopup.AddToCustom(dividerH1);



            //컨텐츠 최근검색창 노출 여부 텍스트타일
            recentSelectionContentsTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                MainImageResourceURL = ResourceManager.SEARCH_ICON_DOT,
                MainText = SearchTextResources.TextResources.Resources.COM_TV_SID_CONTENT,
                ImageBoxVisibility = true,
            };


            recentSelectionContentsTile.UnitSize = new UnitSize(99, 10);


            //컨텐츠 최근검색창 노출 설정 Switch.
            recentSelectionContentsSwitch = new Switch("C_Switch_01")
            {
                Checked = RecentSearchSelectionCollection.Instance.GetRecentSearchSelectionContents()
            };
            recentSelectionContentsSwitch.UnitSize = new UnitSize(8, 5);



            //포커스 이미지 활성화 방지.
            recentSelectionContentsSwitch.Stop(FrameImageBox.EndActions.StopFinal);


            // Attached after seeding, so the stored initial value does not trigger a save or
            // speech.
            recentSelectionContentsSwitch.StateChangeEvent += RecentSelectionContentsSwitch_StateChangeEvent;

            //컨텐츠 최근검색창 노출 여부 텍스트타일 component Area에 switch view 추가.
            recentSelectionContentsTile.ComponentAreaUnitSize = new UnitSize(8, 5);
            // The contents switch goes into the contents tile's component area, like the other two
            // switches.
            recentSelectionContentsTile.GetElement(ElementType.ComponentArea.ToString()).Add(recentSelectionContentsSwitch);

            recentSelectionContentsTile.GetElement(ElementType.SubText1.ToString()).Hide();

            recentSelectionContentsTile.UpdateLayout();
            // Same handler set as the apps tile, and HidePopup removes all four.
            recentSelectionContentsTile.Execute += this.OnRecentTile_Execute;
            recentSelectionContentsTile.KeyEvent += OnTextTileKeyEvent;
            recentSelectionContentsTile.FocusGained += new EventHandler(this.TextTile_FcousGained);
            recentSelectionContentsTile.FocusLost += this.TextTile_FocusLost;

            settingPopup.AddToCustom(recentSelectionContentsTile);

            // The popup is attached to the root layout given by the caller, then the popup and the
            // root are laid out again so the new children get sizes.
            bgView.Add(settingPopup);
            FunctionProvider.Instance.UpdateLayout(settingPopup);
            FunctionProvider.Instance.UpdateLayout(bgView);

            //메뉴 팝업 최상단 노출.
            bgView.RaiseToTop();
            // Initial focus is placed on the Close button, at index 0 and the only button.
            settingPopup.FocusedButtonIndex = 0;
        }

        private void SettingPopup_ButtonEvent(object sender, ButtonEventArgs e)
        {
            SearchLogger.Log(" " + e.EventType.ToString());
            // The sender may not be a PopupBase, so the cast can yield null, which is why
            // GetButtonText is called with a null-conditional below.
            var buttonEntry = sender as PopupBase;

            if (e.EventType == EventTypes.ButtonClick)
            {
                // Index 0 is the only button, so a click on it closes the popup through HidePopup.
                if (e.ButtonIndex == 0)
                {
                    HidePopup();
                }
            }
            else if (e.EventType == EventTypes.ButtonFocused)
            {
                // Button focus is spoken only with TTS support. The first focus adds the title and
                // message just as the tile focus handler does, and the button text is followed by
                // the localized "button" word.
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    StringBuilder sb = new StringBuilder();

                    if (bFirstFocused)
                    {
                        sb.Append(settingPopup.TitleText)
                            .Append(", ")
                            .Append(settingPopup.MessageText?.Replace("\n", " "))
                            .Append(" ");
                        bFirstFocused = false;
                    }

                    sb.Append(buttonEntry?.GetButtonText(0))
                        .Append(", ")
                        .Append(SearchTextResources.TextResources.Resources.COM_TV_SID_BUTTON);
                    FunctionProvider.Instance.VoiceGuide(sb.ToString());
                }
            }
        }

        /// <summary>
        /// 최근검색창 설정 팝업 닫기.
        /// </summary>
        public override void HidePopup()
        {

            // HidePopup assumes ShowPopup has run, since these fields are used without null
            // checks. Each view's handlers are removed before it is unparented and disposed, so
            // disposal cannot call back into this class.
            recentSelectionAppsSwitch.StateChangeEvent -= RecentSelectionAppsSwitch_StateChangeEvent;
            recentSelectionAppsSwitch.Unparent();
            recentSelectionAppsSwitch.Dispose();

            // The dividers use null-conditionals, unlike the tiles and switches.
            dividerH1?.Unparent();
            dividerH1?.Dispose();

            recentSelectionAppsTile.KeyEvent -= OnTextTileKeyEvent;
            recentSelectionAppsTile.FocusGained -= this.TextTile_FcousGained;
            recentSelectionAppsTile.FocusLost -= this.TextTile_FocusLost;
            recentSelectionAppsTile.Execute -= this.OnRecentTile_Execute;
            // Each switch is disposed before the tile whose component area held it.
            recentSelectionAppsTile.Unparent();
            recentSelectionAppsTile.Dispose();

            recentSelectionContentsSwitch.StateChangeEvent -= RecentSelectionContentsSwitch_StateChangeEvent;
            recentSelectionContentsSwitch.Unparent();
            recentSelectionContentsSwitch.Dispose();

            recentSelectionContentsTile.KeyEvent -= OnTextTileKeyEvent;
            recentSelectionContentsTile.FocusGained -= this.TextTile_FcousGained;
            recentSelectionContentsTile.FocusLost -= this.TextTile_FocusLost;
            recentSelectionContentsTile.Execute -= this.OnRecentTile_Execute;
            recentSelectionContentsTile.Unparent();
            recentSelectionContentsTile.Dispose();

            recentSelectionSwitch.StateChangeEvent -= RecentSelectionSwitch_StateChangeEvent;
            recentSelectionSwitch.Unparent();
            recentSelectionSwitch.Dispose();

            dividerH?.Unparent();
            dividerH?.Dispose();

            // The main tile has no FocusLost subscription to remove, matching ShowPopup.
            recentSelectionTile.KeyEvent -= OnTextTileKeyEvent;
            recentSelectionTile.FocusGained -= this.TextTile_FcousGained;
            recentSelectionTile.Execute -= this.OnRecentTile_Execute;
            recentSelectionTile.Unparent();
            recentSelectionTile.Dispose();

            // The popup itself is unsubscribed and disposed last, after all the views placed in
            // its custom area.
            settingPopup.ButtonEvent -= SettingPopup_ButtonEvent;

            settingPopup.Unparent();
            settingPopup.Dispose();

            // The callback runs only after all views are disposed, and the flag is reset so the
            // next ShowPopup again speaks the title and message on first focus.
            hidecallback?.Invoke();
            this.bFirstFocused = true;

        }


    }
}
