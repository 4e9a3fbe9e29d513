/*
 * Builds and runs a singleton app-lock age popup: a bottom popup with a message, a Lock and a
 * Cancel button, and a dropdown that lists the age-lock choices from AppsPPUtils.AgeLockTextArray.
 * Show stores the request parameters and reply callback, asks the base class to build the popup
 * through the CreatePopup and CreateCustomArea overrides, voices the popup, sets bShowing and
 * starts the one-minute timer. Key, list and execute handlers track the chosen item in
 * defaultSelectedIndex and restart the timer on interaction. When the popup reports Hide, the
 * popup is torn down and the reply callback receives the button index and defaultSelectedIndex.
 * AppsTabBRSetLockAgePopupInfo registers a command key and binds its OnShow and OnHide to this
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsTab.Widget;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using View = Tizen.NUI.BaseComponents.View;

using Tizen.TV.DownloadableApplications;

using Tizen.TV.Service.AppsCommon;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /*
     * @class    AppsTabBRSetLockAgePopup
     *  BR PopupBasic with buttonDropdown Widget class
     * @brief    AppsTabBRSetLockAgePopup::AppsTabBRSetLockAgePopup() ==   Create popup
     */
    internal class AppsTabBRSetLockAgePopup : AppsTabPopupEx
    {
        /*
         * @brief Returns single AppsTabBRSetLockAgePopup instance.
         */
        private static AppsTabBRSetLockAgePopup instance = new AppsTabBRSetLockAgePopup();
        /// <summary>
        /// The single instance is created when the type is first used, and the private constructor
        /// keeps other code from making more, so the Info class and every caller share one popup
        /// with one set of fields.
        /// </summary>
        public static AppsTabBRSetLockAgePopup Instance
        {
            get
            {
                return instance;
            }
        }

        private AppsTabBRSetLockAgePopup()
        {
            ATWidgetLogger.Error("");
        }

        /*
         * @brief private view
         */
        private Layout settingLayout;
        /// <summary>
        /// True between a successful Show and the next Destroy; it gates the spoken feedback and
        /// makes Destroy run its teardown only once per showing.
        /// </summary>
        private bool bShowing;

        private ButtonDropDown ageLockDropdownBt;
        /// <summary>
        /// Built in SetAgeLockListOptionData in the same order as AgeLockTextArray, so an item
        /// index from the list also indexes this list and that array.
        /// </summary>
        private List<ListOption.ItemData> dataList;

        /// <summary>
        /// Set when the dropdown list is opened, so that the first focus event afterwards also
        /// speaks the item-count guide before the item text.
        /// </summary>
        bool dropDownBtClick = false;
        /// <summary>
        /// -1 means no list item has been focused yet.
        /// </summary>
        private int focusedItemIndexOnDropDownListOption = -1;
        /// <summary>
        /// The age-lock index to pre-focus and to report in the reply; read from vconf when the
        /// dropdown is created and replaced by the index of any item the user clicks.
        /// </summary>
        private int defaultSelectedIndex = -1;

        /**
        * @brief Create popup.
        *
        * @param [in] param
        * @param [in] callback
        */
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            ATWidgetLogger.Error("");
            // A null callback leaves any earlier _pageCB in place rather than clearing it.
            _param = param;
            if (callback != null)
            {
                _pageCB = callback;
            }

            // If building fails, the exception is only logged; bShowing then stays false and the
            // timer is not started, so Destroy will not tear anything down.
            try
            {
                CreatePopupEx();
                PlayTTS();
                bShowing = true;
                StartTimer(AppsTabWidgetDefine.COMMON_TIMER_INTERVAL_1_MIN);
            }
            catch(Exception e)
            {
                ATWidgetLogger.Error("CW data is not valid, error message is " + e.Message);
            }
        }

        /*
         * @brief Play TTS
         *
         */
        private void PlayTTS()
        {
            ATWidgetLogger.Error("");
            // Reads title, message, current dropdown text and the localized word for button,
            // joined by commas, as one announcement when TTS is on.
            if (AppsPPUtils.Instance.IsTTSOn() && popup != null)
            {
                string title = popup.TitleText;
                string msg = ((PopupToastBase)popup).MessageText;
                string bt = ageLockDropdownBt.Text;

                StringBuilder ttsStr = new StringBuilder();
                ttsStr.Append(title).Append(",").Append(msg).Append(",")
                    .Append(bt).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));

                AppsPPUtils.Instance.TtsPlay(ttsStr.ToString());
            }
        }


        /*
         * @brief Create content.
         *
         */
        override protected void CreatePopup()
        {
            ATWidgetLogger.Error("");
            // The frame is built only once; later calls keep the existing popup and its handlers
            // rather than subscribing them again.
            if (popup == null)
            {
                popup = new PopupBottom("P_PopupBasicBottom_01");
                popup.ButtonEvent += PopupButtonEventHandler;
                popup.KeyEvent += PopupKeyEventHandler;
                popup.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillFrame;                
                ((PopupToastBase)popup).MessageText = AppsLanguageResources.GetText("TV_SID_APPS_CDDEC_YOU_CAN_LOCK_APPS_THAT_REQUIRE_THE_GUIDANCE_OF_A_GUARDIAN");
                popup.ThemeCustomAreaColorChip = ATWidgetCommonDefine.TEXT_COLOR_CHIP_BACKGROUND_200;
                // Skipped without error when dimView is null, in which case the popup is never
                // placed in a parent.
                dimView?.Add(popup);
            }
        }


        /*
         * @brief Create custome area include age lock button
         *
         */
        override protected void CreateCustomArea()
        {
            ATWidgetLogger.Error("");
            try
            {
                popup.UnitSize = new UnitSize(AppsTabWidgetDefine.SET_LOCK_AGE_POPUP_W,
                    AppsTabWidgetDefine.SET_LOCK_AGE_POPUP_H);
 
                popup.TitleText = AppsLanguageResources.GetText("TV_SID_SETTINGS_CBJUL_APP_LOCK_SETTINGS");

                // Index 0 is the Lock button and index 1 is Cancel; SetDisabledSave and the TTS on
                // Click both use these indexes.
                popup.ButtonCount = 2;

                popup.CustomHeight = 18;
                popup.SetButtonText(0, AppsLanguageResources.GetText("SID_LOCK_KR_HOTEL"));
                popup.SetButtonText(1, AppsLanguageResources.GetText("COM_SID_CANCEL"));

                ATWidgetLogger.Error("111");
                // The vertical container is made and attached to the custom area only on the first
                // call; later calls reuse it.
                if (settingLayout == null)
                {
                    settingLayout = new Layout(LayoutTypes.VerticalFlow);
                    settingLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    settingLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    settingLayout.LayoutParam.ItemGap = AppsTabWidgetDefine.ZERO;
                    settingLayout.LayoutParam.Align = Aligns.Center;
                    
                    popup.AddToCustom(settingLayout);
                }

                ATWidgetLogger.Error("settingLayout :" + settingLayout);
                // CreateContent returns the same dropdown button on every call after the first.
                settingLayout.Add(CreateContent());

                popup.UpdateLayout();

                // Focus goes to the dropdown before the handlers are attached, so this first focus
                // change reaches OnFocusGainedDropdownBt only if bShowing is already true.
                SetFocus();
                AddEventListener();
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("error message: " + e.Message);
            }
        }

        /*
         * @brief Create button dropdown
         *
         */
        public ButtonDropDown CreateContent()
        {
            ATWidgetLogger.Error("ageLockDropdownBt :" + ageLockDropdownBt);
            // The button, its list data and the vconf index are set up only once; a second call
            // just returns the existing button.
            if (ageLockDropdownBt == null)
            {
                ageLockDropdownBt = new ButtonDropDown("C_ButtonDropdown_01") {
                    UnitSize = new UnitSize(AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_W,
                        AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_H),
                    MaximumUnitSize = new UnitSize(AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_W,
                        AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_H),                
                    Focusable = true
                };

                ageLockDropdownBt.BackgroundColor = Color.Transparent;
                ageLockDropdownBt.Text = AppsPPUtils.Instance.GetAgeLockText();
                ageLockDropdownBt.Name = "ageLockDropdownBt";

                ageLockDropdownBt.IndicatorDirection = ButtonDropDown.IndicatorDirectionType.Down;
                ageLockDropdownBt.ListOptionType = ButtonDropDown.ListOptionTypes.Default;
                ageLockDropdownBt.ListOptionItemHeight = AppsTabWidgetDefine.SET_LOCK_AGE_DROPDOWN_BT_LIST_ITEM_H;
                // Fewer rows are shown before the list wraps when the system Enlarge setting is
                // on: 3 instead of 4.
                ageLockDropdownBt.ListOptionMaxWrapItemNum =
                    (SystemProperty.Instance.Enlarge ? 3 : 4);

                ((Component)ageLockDropdownBt).ThemeColor["PlaneColorInternal"].ColorPreset =
                    ATWidgetCommonDefine.BACKGROUND_COLOR_PRESET_270;

                ATWidgetLogger.Error("listoption:  " + ageLockDropdownBt.GetListOption());
                // Fills the list before the focus handler is attached and before the vconf index
                // is read, so the index refers to the same item order as dataList.
                SetAgeLockListOptionData();
                ((Component)ageLockDropdownBt).FocusGained += OnFocusGainedDropdownBt;

                defaultSelectedIndex = AppsPPUtils.Instance.GetAgeLockTextIndexInVconf();

                ATWidgetLogger.Error("ageLockDropdownBt :" + ageLockDropdownBt);
            }
           
            return ageLockDropdownBt;
        }

        /*
         * @brief Play TTS when  ageLockDropdownBt got focus
         *
         */
        private void OnFocusGainedDropdownBt(object sender, EventArgs e)
        {
            ATWidgetLogger.Info("bShowing :" + bShowing);
            // Speaks only the dropdown text and the button word; any focus gained before Show sets
            // bShowing (after CreatePopupEx and PlayTTS) or after Destroy clears it stays silent.
            if (bShowing && AppsPPUtils.Instance.IsTTSOn())
            {
                StringBuilder ttsStr = new StringBuilder();
                ttsStr.Append(ageLockDropdownBt.Text).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                AppsPPUtils.Instance.TtsPlay(ttsStr.ToString());
            }
        }

        /**
         * @brief Set the focus
         *
         */
        public void SetFocus()
        {
            FocusManager.Instance.SetCurrentFocusView(ageLockDropdownBt);
        }


        /*
         * @brief Set ListOption Data
         *
         */
        private void SetAgeLockListOptionData()
        {
            if (ageLockDropdownBt != null)
            {
                // A new list replaces the previous one, so repeated calls do not add the items
                // twice.
                dataList = new List<ListOption.ItemData>();

                for (int i = 0; i < AppsPPUtils.Instance.AgeLockTextArray.Length; i++)
                {
                    ListOption.ItemData data = new ListOption.ItemData();

                    // The raw entry "OFF" is shown as a localized Off text; every other entry is
                    // shown exactly as stored in the array.
                    if (AppsPPUtils.Instance.AgeLockTextArray[i] == "OFF")
                    {
                        data.MainText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                    }
                    else
                    {
                        data.MainText = AppsPPUtils.Instance.AgeLockTextArray[i];
                    }

                    ATWidgetLogger.Error("MainText:" + data.MainText);

                    dataList.Add(data);
                }

                // When the button has no list option the data is built but not applied; the null
                // check avoids an exception here.
                ageLockDropdownBt.GetListOption()?.ResetData(dataList);
                ageLockDropdownBt.UpdateLayout();  
            }
        }

        /*
         * @brief Set event listener
         *
         */
        private void AddEventListener()
        {
            if (ageLockDropdownBt != null)
            {
                // Detaches the key, list and execute handlers first so that calling this again
                // does not attach those handlers a second time.
                RemoveEventListener();

                ageLockDropdownBt.KeyEvent += OnDropDownButtonKeyEvent;
                ageLockDropdownBt.ListOptionItemClickEvent += OnListOptionItemClickEvent;

                ATWidgetLogger.Error("listoption:  " + ageLockDropdownBt.GetListOption());
                if (ageLockDropdownBt.GetListOption() != null)
                {
                    ageLockDropdownBt.GetListOption().KeyEvent += OnListOptionKeyEvent;
                    ageLockDropdownBt.GetListOption().ListEvent += OnListEvent;
                    ageLockDropdownBt.GetListOption().ThemeBackgroundPlaneColorChip =
                        ATWidgetCommonDefine.BACKGROUND_COLOR_CHIP_BG_14100;
                }

                // The execute handler lets a touch or pointer click open the list; it is attached
                // only on devices that report touch or mouse pointing, and RemoveEventListener
                // checks the same condition before detaching it.
                if (AppsPPUtils.Instance.IsTouchSupport() || AppsPPUtils.Instance.IsMousePointingSupport())
                {
                    ((Component)ageLockDropdownBt).Execute += OnExecuteEvent;
                }
            }
        }

        /*
         * @brief Remove event listener
         *
         */
        private void RemoveEventListener()
        {
            if (ageLockDropdownBt != null)
            {
                ageLockDropdownBt.KeyEvent -= OnDropDownButtonKeyEvent;

                if (ageLockDropdownBt.GetListOption() != null)
                {
                    ageLockDropdownBt.GetListOption().KeyEvent -= OnListOptionKeyEvent;
                    ageLockDropdownBt.GetListOption().ListEvent -= OnListEvent;
                }

                if (AppsPPUtils.Instance.IsTouchSupport() || AppsPPUtils.Instance.IsMousePointingSupport())
                {
                    ((Component)ageLockDropdownBt).Execute -= OnExecuteEvent;
                }
            }
        }


        /*
         * @brief Handles the Popup Widget Button's events
         * @pre PopupButtonEventHandler must be registered as a popup's button event handler
         * @param[in] sender  PopupBase.ButtonEventArgs's sender
         * @param[in] e  PopupBase.ButtonEventArgs
         */
        override protected void PopupButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            ATWidgetLogger.Error("e.EventType :" + FSLogger.GetEnumName(e.EventType));
            try
            {
                // Click only voices the pressed button; the reply to the caller is sent on Hide,
                // after the popup has been torn down.
                switch (e.EventType)
                {
                    case PopupBase.EventTypes.Click:
                        ATWidgetLogger.Info("e.ButtonIndex : " + e.ButtonIndex);
                        if (popup != null)
                        {
                            // A negative ButtonIndex does not refer to a button, so nothing is
                            // spoken for it.
                            if (e.ButtonIndex >= 0)
                            {
                                ATWidgetLogger.Info("bShowing :" + bShowing);
                                if (bShowing && AppsPPUtils.Instance.IsTTSOn())
                                {
                                    StringBuilder ttsStr = new StringBuilder();
                                    ttsStr.Append(popup?.GetButtonText(e.ButtonIndex)).Append(",").Append(AppsLanguageResources.GetText("TV_SID_BUTTON"));
                                    AppsPPUtils.Instance.TtsPlay(ttsStr.ToString());
                                }
                            }
                        }

                        break;

                    case PopupBase.EventTypes.Hide:

                        // OnHide calls Destroy, so the components are disposed and bShowing is
                        // cleared before the callback runs; defaultSelectedIndex is a plain field
                        // and still holds the last choice.
                        OnHide();

                        var jsonObject = new Dictionary<string, string>();
                        var parentObject = new global::System.Text.Json.Nodes.JsonObject();

                        // Example: pressing Lock after choosing the third list item gives
                        // buttonIdx 0 and defaultSelectedIndex 2, sent as a JSON string under the
                        // key button_clicked.
                        parentObject["buttonIdx"] = e.ButtonIndex;
                        parentObject["defaultSelectedIndex"] = defaultSelectedIndex;

                        jsonObject.Add("button_clicked", parentObject.ToFullString());
                        InvokeReplyCB(jsonObject);

                        break;
                }
            }
            catch (Exception ex)
            {
                ATWidgetLogger.Error("error message :" + ex.Message);
            }
        }

        /*
         * @brief Gets the selected item's index.
         */
        public int GetSelectedIndex()
        {
            // Returns 0 when the dropdown or its list does not exist, the same as when the first
            // item is selected.
            if (ageLockDropdownBt == null || ageLockDropdownBt.GetListOption() == null)
            {
                return 0;
            }

            return ageLockDropdownBt.GetListOption().SelectItemIndex;
        }

        /*
         * @brief Handles the ButtonDropDown Widget's key events
         * @pre OnDropDownButtonKeyEvent must be registered as a button's key event handler
         * @param[in] sender  button's sender
         * @param[in] e ButtonDropDown's View.KeyEventArgs
         * @return a boolean to indicate event's propagation
         */
        private bool OnDropDownButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            ATWidgetLogger.Error("e.Key.KeyPressedName ： " + e.Key.KeyPressedName);
            // Only key-down is handled; a null Key or any other state is passed on by returning
            // false.
            if (e.Key?.State == Key.StateType.Down)
            {
                // Return or keypad Enter restarts the one-minute timer and opens the list, and
                // returns true so the key does not travel further; other keys are left to the
                // popup.
                if (e.Key.KeyPressedName == ATWidgetCommonDefine.Key.Return ||
                    e.Key.KeyPressedName.Equals(ATWidgetCommonDefine.Key.KP_Enter))
                {
                    StartTimer(AppsTabWidgetDefine.COMMON_TIMER_INTERVAL_1_MIN);
                    OnDropDownButtonClick(sender);
                    return true;
                }
            }

            return false;
        }

        /**
         * @brief Clicked dropdown button.
         *
         * @param [in] source
         */
        private void OnDropDownButtonClick(object source)
        {
            ATWidgetLogger.Error("OnDropDownButtonClick");

            // Returns without action when the source is not a ButtonDropDown.
            ButtonDropDown dropDown = source as ButtonDropDown;
            if (dropDown == null)
            {
                return;
            }

            dropDown.ShowListOption();
            // The flag is set after the list is shown, so the focus event that announces the guide
            // must arrive after this line.
            dropDownBtClick = true;

            // Pre-focuses the saved choice when it is a valid index into AgeLockTextArray;
            // otherwise, for example with the initial -1 or an index past the end, the first item
            // gets focus.
            if (defaultSelectedIndex > -1 && defaultSelectedIndex < AppsPPUtils.Instance.AgeLockTextArray.Length)
            {
                dropDown.ListOptionFocusedItemIndex = defaultSelectedIndex;
            }
            else
            {
                dropDown.ListOptionFocusedItemIndex = 0;
            }
        }

        /*
         * @brief When click item and return button pressed, will go back to popup
         *
         */
        private void HideDropdownList()
        {
            ATWidgetLogger.Error("");
            if (ageLockDropdownBt != null)
            {
                ageLockDropdownBt.HideListOption();
                // Focus is moved back to the dropdown button so keys reach the popup again once
                // the list closes.
                FocusManager.Instance.SetCurrentFocusView(ageLockDropdownBt);

                StartTimer(AppsTabWidgetDefine.COMMON_TIMER_INTERVAL_1_MIN);
            }
        }

        /*
         * @brief Handles the ListOption Widget's key events
         * @pre OnListOptionKeyEvent must be registered as a list's key event handler
         * @param[in] sender  listoption's sender
         * @param[in] e ListOption's View.KeyEventArgs
         * @return a boolean to indicate event's propagation
         */
        private bool OnListOptionKeyEvent(object sender, View.KeyEventArgs e)
        {
            ATWidgetLogger.Error("");
            // Every key-down is consumed while the list is open so it does not reach the popup,
            // but only Back closes the list; key-up and a null Key return false.
            if (e.Key?.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == ATWidgetCommonDefine.Key.XF86Back)
                {
                    HideDropdownList();
                }
                return true;
            }

            return false;
        }

        /*
         * @brief Shows the clicked dropdown list item on the button
         * @param[in]  e clicked item's index
         *
         */
        private void OnListOptionItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            try
            {
                ATWidgetLogger.Error("");
                if (ageLockDropdownBt.GetListOption() != null)
                {
                    // Stores the clicked index first, so the reply on Hide reports it even if the
                    // text update or logging below throws.
                    defaultSelectedIndex = e.ItemIndex;
                    ATWidgetLogger.Error("e.ItemIndex : " + e.ItemIndex);
                    // The Off entry sets the localized Off text and skips the analytics event;
                    // every other choice is shown and logged.
                    if (AppsPPUtils.Instance.AgeLockTextArray[e.ItemIndex] == "OFF")
                    {
                        ageLockDropdownBt.Text = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                    }
                    else
                    {
                        ageLockDropdownBt.Text = dataList[defaultSelectedIndex].MainText;                        

                        string ratingString = ageLockDropdownBt.Text;
                        // Drops the last character of the shown text before logging it; an empty
                        // text would make Substring throw, which the catch below only logs.
                        string ratingStr = ratingString.Substring(0, ratingString.Length - 1);

                        // Records whether the user is logged in as y or n next to the age value in
                        // the APPSLOCK_AGE event.
                        string ssoLoginStatus = AppsPPUtils.Instance.IsLogin() ? "y" : "n";

                        var eventData = new global::System.Text.Json.Nodes.JsonObject();
                        eventData["agedata"] = ratingStr;
                        eventData["ssostatus"] = ssoLoginStatus;

                        AppsTabKPILogger.Instance.AddEventLog("APPSLOCK_AGE", eventData);
                    }

                    // Closes the list whether the Off entry or another entry was chosen.
                    HideDropdownList();
                }
            }
            catch (Exception exc)
            {
                ATWidgetLogger.Error("error message : " + exc.Message);
            }
        }

        /*
         * @brief Handles the button's execute events
         * @pre OnExecuteEvent must be registered as a button's execute event handler
         * @param[in] sender  button's sender
         * @param[in] e  Component.ExecuteEventArgs
         */
        private void OnExecuteEvent(object source, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            ATWidgetLogger.Error("OnExecuteEvent");
            // Touch and pointer execute events take the same path as Enter on the button, but
            // without restarting the timer.
            OnDropDownButtonClick(source);
        }

        /*
         * @brief Handles the ListOption Widget List events
         * @pre OnListEvent must be registered as a list's list event handler
         * @param[in] sender  List's sender
         * @param[in] e  ListOption's ListBase.ListEventArgs
         */
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            ATWidgetLogger.Error("");
            // Ignores list events when the dropdown has no list option.
            if (ageLockDropdownBt.GetListOption() == null)
            {
                return;
            }

            switch (e.EventType)
            {
                case ListBase.ListEventType.Focus:

                    // Any focus move inside the list counts as activity and restarts the
                    // one-minute timer.
                    StartTimer(AppsTabWidgetDefine.COMMON_TIMER_INTERVAL_1_MIN);
                    ATWidgetLogger.Error("OnOptionListEvent focus changed from item ：" + e.param[1] + " to item " + e.param[3]);
                    // Acts only when param[2] and param[3] are both non-negative; param[3] is used
                    // as the newly focused item, matching the to-item in the log line above.
                    if (e.param[2] > -1 && e.param[3] > -1)
                    {
                        focusedItemIndexOnDropDownListOption = e.param[3];
                        if (AppsPPUtils.Instance.IsTTSOn())
                        {
                            StringBuilder ttsStr = new StringBuilder();
                            string contentText = "";
                            // The spoken text follows the same rule as the list: Off is localized,
                            // other entries are spoken as stored.
                            if (AppsPPUtils.Instance.AgeLockTextArray[focusedItemIndexOnDropDownListOption] == "OFF")
                            {
                                contentText = AppsLanguageResources.GetText("COM_TV_SID_OFF_UPPER_FEMALEID");
                            }
                            else
                            {
                                contentText = AppsPPUtils.Instance.AgeLockTextArray[focusedItemIndexOnDropDownListOption];
                            }

                            // Only the first focus event after the list opens carries the guide;
                            // the flag is cleared so later moves speak just the item.
                            if (dropDownBtClick)
                            {
                                dropDownBtClick = false;

                                int itemCount = AppsPPUtils.Instance.AgeLockTextArray.Length;

                                // The {0} placeholder in the localized guide is replaced by the
                                // number of age-lock entries, for example 5 when the array has
                                // five entries.
                                string showguide = AppsLanguageResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE")
                                    .Replace("{0}", itemCount.ToString()) + ", ";

                                ttsStr.Append(showguide).Append(contentText);
                            }
                            else
                            {
                                ttsStr.Append(contentText);
                            }

                            AppsPPUtils.Instance.TtsPlay(ttsStr.ToString());
                        }
                    }
                    break;
            }
        }


        /*
         * @brief Handles popup destroy.
         *
         */
        override protected void Destroy()
        {
            ATWidgetLogger.Error("");
            try
            {
                // bShowing makes teardown run once; a second Destroy, such as a second Hide, does
                // nothing until Show succeeds again.
                if (bShowing)
                {
                    bShowing = false;
                    // The timer is stopped and handlers are removed before the components are
                    // disposed, so no handler runs against a disposed dropdown.
                    StopTimer();
                    RemoveEventListener();
                    AppsTabWidgetDefine.ComponentDispose(ref ageLockDropdownBt);
                    AppsTabWidgetDefine.ComponentDispose(ref settingLayout);
                    // The base teardown runs last, after this class has released its own
                    // components.
                    base.Destroy();
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("error message : " + e.Message);
            }
        }

        override public void OnShow() {
            ATWidgetLogger.Error("");
        }

        override public void OnHide() {
            ATWidgetLogger.Error("");
            // Every hide path ends in Destroy, including the Hide event from the popup and the
            // OnHide bound by the Info class.
            Destroy();
        }

        /*
         * @brief set disable or enable for Save button
         * @param[in] state. true or false
         */
        public void SetDisabledSave(bool state)
        {
            // Index 0 is the first of the two buttons set in CreateCustomArea; this throws if
            // called while popup is null.
            popup.DisableButton(0, state);
        }
    }

    /*
     * @class AppsTabBRSetLockAgePopupInfo
     * @brief Command key registration is required.
     */
    public class AppsTabBRSetLockAgePopupInfo : AppsTabWidgetInfo
    {
        /// <summary>
        /// Shared instance returned by GetInstance; its constructor binds the popup singleton's
        /// Show and OnHide to the command.
        /// </summary>
        private static AppsTabBRSetLockAgePopupInfo instance = new AppsTabBRSetLockAgePopupInfo();

        public static AppsTabBRSetLockAgePopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabBRSetLockAgePopupInfo()
        {
            // set command key
            Command = "AppsTabBRSetLockAgePopupInfo";
            // Describes the parameters expected for this command: the key uiJson with a value
            // holding title, comp and number.
            Doxygen = "key: uiJson, value: {title, comp, number}";
            // Each constructed Info object adds these handlers again, so the popup singleton is
            // shown or hidden once per subscribed object.
            OnShow += AppsTabBRSetLockAgePopup.Instance.Show;
            OnHide += AppsTabBRSetLockAgePopup.Instance.OnHide;
        }
    }
}
