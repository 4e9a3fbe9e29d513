/*
 * Shows AI hints as a horizontal list and carries out the hint the user clicks. Initialize
 * subscribes the list's focus and click events, and Terminate removes them and cancels any pending
 * quick-setting wait. A click logs KPI data, then dispatches on the item's AppsItem to a channel
 * change, a quick-settings change, a connected-device default action or a SmartThings launch,
 * several of which end by hiding the app through LifeCycleManager. Quick settings that must wait
 * for confirmation share one timer field with two callbacks, and whichever fires first, the
 * menu-change callback or the 10-second timer, stops the timer and hides the app.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.Kpi;
using QuickLaunch.Accessibility;
using QuickLaunch.Action.AppLaunch;
using QuickLaunch.Common;
using QuickLaunch.Data.KPI;
using QuickLaunch.Data.ActionMap;
using QuickLaunch.LifeCycle;
using QuickLaunch.AIHint.View.Item;
using QuickLaunch.View.AIHint.View;
using QuickLaunch.System.AppLaunch;
using QuickLaunch.Source;
using QuickLaunch.Data.AIHint;
using QuickLaunch.Action.ToastPopup;
using QuickLaunch.Apps.Model;
using Tizen.TV.Service.CoBA.Core;
using CAF = Tizen.TV.ContextAware;
using System.Text.Json;
using QuickLaunch.System;

namespace QuickLaunch.AIHint.View
{
    class AIHintListView : ListH
    {
        public delegate void DelegateOnAIHintListEvent(ListBase.ListEventArgs e);
        /// <summary>
        /// Starts with an empty handler so the event can be raised before anyone subscribes, with
        /// no null check.
        /// </summary>
        public event DelegateOnAIHintListEvent OnAIHintListFocusChanged = (e) =>
        {
            // nothing
        };

        /// <summary>
        /// Fixed separators keep channel-number parsing independent of the device culture.
        /// </summary>
        private global::System.Globalization.NumberFormatInfo formatProvider = new global::System.Globalization.NumberFormatInfo
        {
            NumberGroupSeparator = ",",
            NumberDecimalSeparator = "."
        };

        /// <summary>
        /// Timer for a pending quick-setting wait; null when no wait is active, and
        /// StopQuickSettingTimer resets it to null so the next start creates a new one.
        /// </summary>
        private Timer quicksettingTimer = null;
        public AIHintListView() : base("P_ListH_01")
        {
            // Each item unit is 226 wide and uses the shared AI hint height.
            UnitSize = new UnitSize(226, ViewConstants.AIHintItemHeight);

            // Create ListH
            BounceBackEnabled = false;
            LongPressMotionEnabled = false;
            ClippingOffset = new Extents(0, 0, 300, 300);
            Padding = new Extents((ushort)ViewConstants.PaddingLeft, 0, 0, 0);
            ColumnGap = ViewConstants.AIHintListGap;
        }

        /// <summary>
        /// Must run before clicks and focus changes can reach the handlers; pair it with Terminate
        /// so the handlers are not left attached.
        /// </summary>
        public void Initialize()
        {
            ListEvent += OnAIHintListEvent;

            ItemClickEvent += OnAIHintItemClick;
        }

        public void Terminate()
        {
            ListEvent -= OnAIHintListEvent;

            ItemClickEvent -= OnAIHintItemClick;

            // Also drops a registered setting-wait callback and its timer so neither can hide the
            // app after the list is torn down.
            TerminateQuickSetting();
        }

        private void OnAIHintListEvent(object sender, ListBase.ListEventArgs e)
        {
            OnAIHintListFocusChanged(e);

            // Clamps a negative focus position to 0, so -1 is logged as hint_position 0, while any
            // non-negative position is logged unchanged.
            int position = e.param[3] < 0 ? 0 : e.param[3];

            KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_position", position);
        }

        private void OnAIHintItemClick(object sender, ItemClickEventArgs e)
        {
            Log.E("OnAIHintItemClick ++");
            try
            {
                if (e.ItemView is AIHintItemView item)
                {
                    ActionMapData action = item.GetAction();
                    AppsItemName appsItem = item.GetAppsItem();
                    string value = item.GetValue();
                    string data = item.GetData();
                    string sendData = item.GetSendData();
                    bool isDefault = item.GetIsDefault();
                    // Marks this item as the view the loading indicator belongs to, before a
                    // handler below may call ShowLoading.
                    AIHintLoadingViewManager.GetInstance().SetTargetView(item);
                    KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "selected_hint", item.GetKPIData());
                    KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_type", isDefault ? "default" : "AI");
                    KPIDataLogger.GetInstance().SetData(KPIDataConstants.KPIDataCategory.EV004, "selected_type", (int)KPIDataConstants.KPISelectedType.HORIZONTAL);
                    // The KPI record is sent before the hint runs, so it goes out even when the
                    // hint's action later fails.
                    KPIDataLogger.GetInstance().SendKPIAsync(KPIDataConstants.KPIDataCategory.EV004);

                    // AppsItem values other than these four do nothing beyond the KPI logging.
                    switch (appsItem)
                    {
                        case AppsItemName.ControlUI:
                            ExecuteControlUIHint(value, data);
                            break;

                        case AppsItemName.QuickSettings:
                            ExecuteQuickSettingsHint(action, value, data, isDefault);
                            break;

                        case AppsItemName.ConnectedDevice:
                            ExecuteConnectedDeviceHint(value, data, isDefault);
                            break;

                        case AppsItemName.SmartThings:
                            ExecuteSmartThingsHint(value, sendData, isDefault);
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading the item or running a hint are logged and not rethrown,
                // so a bad hint cannot escape the click event.
                Log.E(ex.ToString());
            }
            Log.E("OnAIHintItemClick --");
        }

        private void ExecuteControlUIHint(string channelNumber, string channelName)
        {
            Log.E($"ChannelName : {channelName}, ChannelNumber : {channelNumber}");
            int number = 0;
            int subChannelNumber = 0;
            try
            {
                // The value holds the channel as "major,minor" or just "major": "7,1" gives number
                // 7 and sub-channel 1, while "11" gives 11 and sub-channel 0.
                if (channelNumber.Contains(","))
                {
                    number = int.Parse(channelNumber.Split(',')[0], formatProvider);
                    subChannelNumber = int.Parse(channelNumber.Split(',')[1], formatProvider);
                }
                else
                {
                    number = int.Parse(channelNumber, formatProvider);
                }
                Log.I($"Channel Change to {number},{subChannelNumber}");

                string sourceType = SourceCheckManager.GetInstance().GetAIHintSource();
                Log.I($"sourceType : {sourceType}");

                // The source string picks how the channel is set: set-top box, live TV, or, for
                // any other value, a switch to the TV source first.
                if (sourceType == "stb")
                {
                    Channel.SetChannelOfSTB(number, subChannelNumber);
                }
                else if (sourceType == "livetv")
                {
                    Channel.SetChannelOfTV(number, subChannelNumber);
                }
                else
                {
                    Channel.SetChannelAfterTVSourceChange(number, subChannelNumber);
                }

            }
            catch (Exception ex)
            {
                Log.E(ex.ToString());
            }

            // Runs after the catch, so the app hides even when parsing or the channel change
            // failed.
            LifeCycleManager.GetInstance().HideApp(ExitReason.ClickHint, true);
        }

        private void TerminateQuickSetting()
        {
            Log.E("TerminateQuickSetting");
            MenuSetting.GetInstance().UnRegisterSettingWaitCallback();

            StopQuickSettingTimer();
        }
        /// <summary>
        /// Called by MenuSetting when the awaited setting changes; it stops the timeout first so
        /// the tick cannot hide the app a second time.
        /// </summary>
        private void OnQuickSettingMenuChanged(ActionMapData action, bool bChanged)
        {
            Log.E($"OnMenuChanged  {bChanged}");

            StopQuickSettingTimer();

            LifeCycleManager.GetInstance().HideApp(ExitReason.ClickHint, true);
        }
        /// <summary>
        /// Timeout path: if 10 seconds pass without a menu change, the callback is unregistered,
        /// the timer stopped and the app hidden anyway.
        /// </summary>
        private bool OnQuickSettingTImerTick(object source, Timer.TickEventArgs e)
        {
            Log.E("OnQuickSettingTImerTick");

            MenuSetting.GetInstance().UnRegisterSettingWaitCallback();

            StopQuickSettingTimer();

            LifeCycleManager.GetInstance().HideApp(ExitReason.ClickHint, true);

            return true;
        }
        private void StartQuickSettingTimer()
        {
            if (quicksettingTimer == null)
            {
                // Interval of 10000 ms, that is 10 seconds.
                quicksettingTimer = new Timer(10000);
            }

            if (quicksettingTimer != null)
            {
                quicksettingTimer.Tick += OnQuickSettingTImerTick;
                quicksettingTimer.Start();
            }
        }

        private void StopQuickSettingTimer()
        {
            if (quicksettingTimer != null)
            {
                quicksettingTimer.Tick -= OnQuickSettingTImerTick;
                // Disposing and nulling the timer means a later StartQuickSettingTimer builds a
                // fresh one.
                quicksettingTimer.Dispose();
                quicksettingTimer = null;
            }
        }

        private void ExecuteQuickSettingsHint(ActionMapData action, string value, string data, bool isDefault)
        {
            Log.E($"Data : {data}, Value : {value}, IsDefault : {isDefault} ");
            // Default hints are run by AIHintDefault with data as the argument; action-map hints
            // need a non-null action, and otherwise nothing happens.
            if (isDefault)
            {
                AIHintDefault.GetInstance().Execute(data);
            }
            else if (action != null)
            {
                Log.E($"API : API : {action.Api} ,  Wait :{action.Wait}");
                // Wait actions start the timeout, show loading and register the change callback
                // before SetItemValue, so the callback is already in place when the value is
                // applied.
                if (action.Wait)
                {
                    StartQuickSettingTimer();
                    AIHintLoadingViewManager.GetInstance().ShowLoading();
                    MenuSetting.GetInstance().RegisterSettingWaitCallback(action, value, OnQuickSettingMenuChanged);
                }

                // Nothing below runs when SetItemValue returns false; for wait actions, the timer
                // or the callback still ends the wait.
                if (MenuSetting.GetInstance().SetItemValue(action, value))
                {
                    // Send Setting Event to CAF
                    SendSettingEventToCAF(action.Id, value);
                    // If setItemValue() process is executed, finish the QuickLaunch App
                    string itemName, itemValue;
                    // Reads the setting back to check that the requested value actually took
                    // effect.
                    MenuSetting.GetInstance().GetItemValue(action.Id, out itemName, out itemValue);
                    // Only non-wait actions whose read-back value equals the requested one finish
                    // here; wait actions are closed by OnQuickSettingMenuChanged or the timeout.
                    if (!action.Wait && value == itemValue)
                    {
                        // show toast message for all settings when user changes settings
                        if (action.Popup)
                        {
                            // Popup actions keep the app open and show a completion toast with a
                            // duration of 3000 instead of hiding.
                            ToastPopupController.GetInstance().ShowQuickLaunchToast(ResourceUtil.Text("TV_SID_QLAUNCH_CEJAN_SETTING_COMPLETE"), 3000);
                        }
                        else
                        {
                            LifeCycleManager.GetInstance().HideApp(ExitReason.ClickHint, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Failures are logged and not rethrown, so a CAF problem does not block the setting flow
        /// that called it.
        /// </summary>
        private void SendSettingEventToCAF(string id, string value)
        {
            try
            {
                var caf = CAF.ContextAwareAPI.GetInstance();
                if (caf != null && caf.InitializeService())
                {
                    // Since Application Query of CAF (WhatCanIPlay) is changed, we should create Json to cotain data and to send toe CAF
                    var item = new { app = "QuickLaunch", key = id, value = value };
                    // For example, id "x" and value "on" serialize to
                    // {"app":"QuickLaunch","key":"x","value":"on"}.
                    string selectedItem = JsonSerializer.Serialize(item);
                    Log.I($"Sending setting event to CAF : {selectedItem}");
                    caf.WriteSelectedItem(selectedItem);
                }
                else
                {
                    Log.C("CAF Not ready to send setting event");
                }
            }
            catch (Exception e)
            {
                Log.E("Exception at sending setting event to CAF. " + e.ToString());
            }
        }

        private void ExecuteConnectedDeviceHint(string caf_Hint, string name, bool isDefault)
        {
            Log.E($"Name : {name}, CAF Hint : {caf_Hint}, IsDefault : {isDefault} ");
            // Only default hints run an action here; the app hides in both cases.
            if (isDefault)
            {
                AIHintDefault.GetInstance().Execute(name);
            }
            LifeCycleManager.GetInstance().HideApp(ExitReason.ClickHint, true);
        }

        private void ExecuteSmartThingsHint(string value, string data, bool isDefault)
        {
            Log.E($"Data : {data}, Value : {value}, IsDefault : {isDefault} ");
            if (isDefault)
            {
                AIHintDefault.GetInstance().Execute(data);
            }
            else
            {
                // Non-default hints launch the SmartThings client service with this event type and
                // the hint type taken from the item's send data; the app is not hidden here, and
                // loading shows meanwhile.
                Dictionary<string, string> extraData = new Dictionary<string, string>()
                {
                    { "EventType", "ExecuteSTAIHint" },
                    { "HintType", data }
                };

                AIHintLoadingViewManager.GetInstance().ShowLoading();
                AppLauncher.LaunchSimple(AppLaunchConstants.SmartThingsClientServiceAppID, extraData);
            }
        }
    }
}
