/*
 * Runs a billing screen where the user types a promotion code to redeem and sees a list of coupons
 * that can be applied right away. _RenderView builds the widgets from PromotionCodesRender, shows
 * loading and asks the view model for the list. The view model answers through events named with
 * this view's viewID, and the handlers stop loading, bind or refresh the list bridge, recompute
 * the layout and show popups. Tile clicks arrive through two global events and lead, via a
 * confirmation popup, to ApplySubscriptionCoupon. lastFocusObj, popup and the two result lists are
 * shared across handlers, and the result lists go into the deep-link return data when the screen
 * exits.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class PromotionCodesView : FluxBaseView
    {
        private BillingPromotionCodesViewModel viewModel;
        private PromotionCodesRender render;
        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingLayout contentLayout;
        private BillingLayout bottomLayout;
        private BillingInputFieldWide inputField;
        private BillingButtonText redeemButton;
        private BillingTextBox guideTitle;
        private BillingListV listView;
        private BillingButtonText okButton;
        /// <summary>
        /// Created only in BindData after the first list load with status "100000". Until then it
        /// is null, and DestroyMainLayout sets it back to null, yet AdjustListViewLayout, the
        /// redeem and apply handlers and the Down key all read it.
        /// </summary>
        private BillingListBridge<BillingPromotionCodesItemViewModel, PromotionCodesTile> listBridge;
        /// <summary>
        /// Gets one entry per apply whose status is "100000", holding the InvoiceId and
        /// ActualPaymentDate the view model reported, and is handed to MakeDeepLinkReturnData on
        /// exit.
        /// </summary>
        private readonly List<BillingApplyCouponResultDataModel> applyCouponResultList;
        /// <summary>
        /// Holds the input text of each code whose registration returned status "100000". It is
        /// already uppercase if the IME input-done handler ran.
        /// </summary>
        private readonly List<string> registeredBenefitList;

        public PromotionCodesView()
        {
            BillingLogger.Info("ID: " + viewID);
            viewModel = new BillingPromotionCodesViewModel(viewID);
            applyCouponResultList = new List<BillingApplyCouponResultDataModel>();
            registeredBenefitList = new List<string>();
            // Subscribing here, right after the view model is created, lets its data-ready events
            // reach this view from the first request on. The viewID-scoped names keep another
            // instance's events out, while the two tile events use shared names.
            SetEventMediator();
        }

        private void SetEventMediator()
        {
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PROMOTION_CODE_DATA_READY", viewID), OnPromotionCodesDataReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_P_DATA_READY", viewID), OnServiceBenifitDataReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_APPLY_COUPON_DATA_READY", viewID), OnApplyCouponDataReady);
            EventMediator.On("PROMOTIONAL_CODES_TILE_BUTTON_CLICK_EVENT", OnPromotionalCodesTileButtonClickEvent);
            EventMediator.On("PROMOTIONAL_CODES_TILE_MOUSE_CLICK_EVENT", OnPromotionalCodesTileMouseClickEvent);
        }

        /// <summary>
        /// Must remove exactly the names and delegates added in SetEventMediator; the scoped names
        /// are rebuilt from the same viewID so they match.
        /// </summary>
        private void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PROMOTION_CODE_DATA_READY", viewID), OnPromotionCodesDataReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_P_DATA_READY", viewID), OnServiceBenifitDataReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_APPLY_COUPON_DATA_READY", viewID), OnApplyCouponDataReady);
            EventMediator.Remove("PROMOTIONAL_CODES_TILE_BUTTON_CLICK_EVENT", OnPromotionalCodesTileButtonClickEvent);
            EventMediator.Remove("PROMOTIONAL_CODES_TILE_MOUSE_CLICK_EVENT", OnPromotionalCodesTileMouseClickEvent);
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start("");

            // The layout must exist first, because inputField is read on the next line and every
            // data handler touches these widgets.
            RenderMainLayout();
            lastFocusObj = inputField;
            // The loading indicator stays up until OnPromotionCodesDataReady calls StopLoading.
            PlayLoading();
            viewModel.RequestPromotionalCodes();
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start("");

            // Handlers are removed before viewModel is disposed and nulled, so a late data event
            // cannot reach a handler that dereferences viewModel.
            UnSetEventMediator();
            viewModel.Dispose();
            viewModel = null;
            DestroyMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start("");

            ShowMainLayout();
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start("");

            HideMainLayout();
        }

        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            // While the IME keyboard is open, pausing only closes it and keeps inputField as the
            // focus target; the base pause runs only when no keyboard is shown.
            if (inputField.IsImeShow)
            {
                lastFocusObj = inputField;
                inputField.DestroyImeView();
            }
            else
            {
                base.PauseView(null);
            }
            BillingLogger.Info("lastFocusObj: " + lastFocusObj?.ToString());
        }

        public void OnPromotionCodesDataReady(object obj)
        {
            BillingLogger.Start("");
            StopLoading(false);
            // Only a Status of exactly "100000" binds the list; any other value shows a popup
            // built from the view model's ResultTitle and Result.
            if (viewModel.Status == "100000")
            {
                BindData();
                lastFocusObj = inputField;
                // renderComplete makes the spoken intro happen only on the first load that reaches
                // this branch. OnNetworkTryConnectSuccess also reads it to decide whether to
                // re-request the list.
                if (!renderComplete)
                {
                    renderComplete = true;
                    string firstEnterText = TtsPrepareFirstEnterText();
                    TtsSetFirstEnterText(firstEnterText);
                }
                FocusManager.Instance.SetCurrentFocusView(inputField);
                return;
            }
            // Cleared because the popup handler attached below navigates back instead of restoring
            // focus.
            lastFocusObj = null;
            ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", null), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
            // Attached to the popup shown just above; the handler detaches itself before hiding
            // it.
            popup.PopupBackEvent += PromotionCodesErrPopup_OnButtonClickEvent;
        }

        private void BindData()
        {
            List<BillingPromotionCodesItemViewModel> itemList = viewModel.ItemViewModelList;
            // A new bridge wraps the view model's item list, and every tile is sized by the
            // PROMOTION_ITEM_W and PROMOTION_ITEM_H constants. Later refreshes call ResetData on
            // this bridge instead of building a new one.
            listBridge = new BillingListBridge<BillingPromotionCodesItemViewModel, PromotionCodesTile>(itemList, OSDDefines.PROMOTION_ITEM_W, OSDDefines.PROMOTION_ITEM_H);
            listView.SetBridge(listBridge);
            AdjustListViewLayout();
        }

        private void PromotionCodesErrPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            popup.PopupBackEvent -= PromotionCodesErrPopup_OnButtonClickEvent;
            HidePopup(true);
            popup = null;
            Router.Instance.Back(false);
        }

        private void AdjustListViewLayout()
        {
            // Any count above one counts as a list. A single item counts only when it is non-null
            // and not NoCoupon. For example, one Coupon item gives true, one NoCoupon item gives
            // false, and zero items give false.
            bool isItemsInList = listBridge.GetItemCount(0) > 1
                || (listBridge.GetItemCount(0) == 1 && listBridge.GetData(0) != null && listBridge.GetData(0).ItemType != PROMOTION_ITEM_TYPE.NoCoupon);
            BillingLogger.Info("isItemsInList: " + isItemsInList.ToString());
            // List mode hides and unfocuses the OK button and bottom layout and puts list focus on
            // item 0. The else branch does the reverse. OnKeyEvent reads okButton.Visibility and
            // listView.Focusable, so this choice also drives key navigation.
            if (isItemsInList)
            {
                okButton.Hide();
                okButton.Focusable = false;
                bottomLayout.Hide();
                guideTitle.HorizontalAlign = HorizontalAlignment.Begin;
                listView.ScrollbarGap = OSDDefines.LISTV_SCROLLBAR_PADDING;
                listView.Padding = new Extents(OSDDefines.LISTV_SCROLLBAR_LEFT_PADDING, 0, 0, 0);
                listView.Focusable = true;
                listView.FocusItemIndex = 0;
            }
            else
            {
                okButton.Show();
                okButton.Focusable = true;
                bottomLayout.Show();
                guideTitle.HorizontalAlign = HorizontalAlignment.Center;
                listView.ScrollbarGap = 0;
                listView.Padding = new Extents(OSDDefines.CARD_MANAGEMENT_LIST_MARGIN_LEFT, 0, 0, 0);
                listView.Focusable = false;
            }
            BillingLogger.Info("listView: " + listView?.ToString());
            contentLayout.Show();
            mainLayout.UpdateLayout();
        }

        private void AddButton_OnClickEvent(object sender, EventArgs e)
        {
            BillingLogger.Start("");
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionRedeemClick);
            // A null or empty code sends no request and only returns focus to the input field.
            // Otherwise the result comes back in OnServiceBenifitDataReady.
            if (inputField.Text != null && inputField.Text != "")
            {
                PlayLoading();
                viewModel.RegisterServiceBenifit(inputField.Text);
                return;
            }
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        public void OnServiceBenifitDataReady(object obj)
        {
            BillingLogger.Info("BenefitType: " + viewModel.BenefitType);
            StopLoading(false);
            if (viewModel.Status == "100000")
            {
                EventMediator.Trigger("EVENT_BENEFITS_UPDATED", null);
                // The text is stored and copied before being cleared below, so both the return
                // list and the KPI log get the code the user entered.
                registeredBenefitList.Add(inputField.Text);
                string coupon = inputField.Text;
                BillingLogger.Info("coupon: " + coupon);
                inputField.Text = "";
                // Reuses the bridge made in BindData, so this path expects the initial list to
                // have loaded with status "100000".
                listBridge.ResetData(viewModel.ItemViewModelList);
                // Only BenefitType "C" logs the coupon KPI events and shows the confirmation
                // popup. Other types just refresh the list and layout.
                if (viewModel.BenefitType == "C")
                {
                    BillingKPILog.Instance.SetNewCode(coupon);
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionRegisterCouponSuccess);
                    lastFocusObj = inputField;
                    ShowPopup(CommonReosurce.GetTextResource("TV_SID_PYMENT_WEBPORTAL_42704_STRING_77", null), CommonReosurce.GetTextResource("TV_SID_BILLING_COUPON_REDEEMED_SUCCESS", null), CommonReosurce.GetTextResource("COM_TV_SID_OK", null), 1, true, "Y");
                    popup.PopupBackEvent += RegisterSuccessPopup_OnButtonClickEvent;
                }
                // Re-evaluated because the refreshed list can move the screen between list mode
                // and OK-button mode.
                AdjustListViewLayout();
                return;
            }
            // On any other status the message is logged to KPI and shown in a popup, and
            // CommonPopup_OnButtonClickEvent then returns focus to the input field.
            BillingKPILog.Instance.SetPromoMsg(viewModel.Result);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionRegisterFail);
            lastFocusObj = inputField;
            ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", null), 1, true, viewModel.PopUpTitleYN);
            popup.PopupBackEvent += CommonPopup_OnButtonClickEvent;
        }

        public void OnApplyCouponDataReady(object obj)
        {
            BillingLogger.Start("");
            StopLoading(false);
            if (viewModel.Status == "100000")
            {
                // The invoice id and payment date are read from the view model at this point,
                // before any later request can overwrite them.
                applyCouponResultList.Add(new BillingApplyCouponResultDataModel() { InvoiceId = viewModel.InvoiceId, ActualPaymentDate = viewModel.ActualPaymentDate });
                EventMediator.Trigger("EVENT_BENEFITS_UPDATED", null);
                listBridge.ResetData(viewModel.ItemViewModelList);
                AdjustListViewLayout();
                // AdjustListViewLayout may have made the list unfocusable, for example when the
                // refreshed data is a single NoCoupon item. In that case focus goes to the input
                // field instead.
                if (listView.Focusable)
                {
                    FocusManager.Instance.SetCurrentFocusView(listView);
                    return;
                }
                FocusManager.Instance.SetCurrentFocusView(inputField);
                return;
            }
            BillingKPILog.Instance.SetPromoMsg(viewModel.Result);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionApplyFail);
            // After the popup closes, focus returns to the list the apply started from.
            lastFocusObj = listView;
            ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", null), 1, true, viewModel.PopUpTitleYN);
            popup.PopupBackEvent += ApplyErrPopup_OnButtonClickEvent;
        }

        private void CommonPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            popup.PopupBackEvent -= CommonPopup_OnButtonClickEvent;
            HidePopup(true);
            popup = null;
            // Restores whatever lastFocusObj the caller set just before showing the popup.
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        private void RegisterSuccessPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            popup.PopupBackEvent -= RegisterSuccessPopup_OnButtonClickEvent;
            HidePopup(true);
            popup = null;
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        private void ApplyErrPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            // Sends its KPI event first, then detaches, hides and restores focus the same way as
            // the other popup handlers.
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionApplyFailOk);
            popup.PopupBackEvent -= ApplyErrPopup_OnButtonClickEvent;
            HidePopup(true);
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        private void ApplyPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            popup.PopupBackEvent -= ApplyPopup_OnButtonClickEvent;
            // Button1 is the first button of the popup shown in
            // OnPromotionalCodesTileButtonClickEvent, which carries the "yes" text. Any other back
            // type hides the popup and is logged as a cancel.
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionApplyYes);
                // The coupon is read from the list's focused index, so this relies on list focus
                // staying on the tile that opened the popup.
                BillingPromotionCodesItemViewModel data = listBridge.GetData(listView.GetFocusedItemIndex());
                if (data != null && data.BenefitId != null)
                {
                    HidePopup(false);
                    PlayLoading();
                    lastFocusObj = listView;
                    // The result comes back in OnApplyCouponDataReady, which stops the loading
                    // started above.
                    viewModel.ApplySubscriptionCoupon(data.BenefitId);
                    return;
                }
                // A missing item or BenefitId only closes the popup and logs an error; no request
                // is sent.
                HidePopup(true);
                BillingLogger.Err("data = null");
                return;
            }
            HidePopup(true);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionApplyCancel);
        }

        private void Inputfield_OnInputDoneEvent(object o, OnInputFinishEventArgs e)
        {
            BillingLogger.Start("");
            // Uppercases the code before it is logged and later redeemed, so "ab12" becomes
            // "AB12". Focus then moves to the redeem button so the next select submits it.
            inputField.Text = inputField.Text.ToUpperInvariant();
            FocusManager.Instance.SetCurrentFocusView(redeemButton);
            BillingKPILog.Instance.SetNewCode(inputField.Text);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionInputDone);
        }

        private void Inputfield_OnInputCancelEvent(object o, OnInputFinishEventArgs e)
        {
            BillingLogger.Start("");
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionInputCancel);
            // Even after a cancel, whatever text remains is uppercased the same way as after input
            // done.
            inputField.Text = inputField.Text.ToUpperInvariant();
        }

        private void ListV_ItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            // Only logs the event. Tile activation is handled through the global tile events
            // instead.
            BillingLogger.Info("e.Type= " + e.Type);
        }

        private void OnPromotionalCodesTileButtonClickEvent(object obj)
        {
            BillingPromotionCodesItemViewModel data = obj as BillingPromotionCodesItemViewModel;
            // Anything that is not a BillingPromotionCodesItemViewModel, or is null, is ignored.
            // So are items whose type is not Coupon, and those get no apply popup.
            if (data != null)
            {
                BillingLogger.Info($"data={data} ");
                if (data.ItemType != PROMOTION_ITEM_TYPE.Coupon)
                {
                    return;
                }
                SetKPILogs(data);
                // Focus returns to the list after the confirmation popup;
                // ApplyPopup_OnButtonClickEvent then reads the focused item.
                lastFocusObj = listView;
                ShowPopup(CommonReosurce.GetTextResource("COM_IDS_TXT_HOLIDAY_APPLY", null), CommonReosurce.GetTextResource("TV_SID_PAYMENT_USE_THIS_COUPON_IMMEDIATELY_MSG", null), CommonReosurce.GetTextResource("COM_SID_YES", null), CommonReosurce.GetTextResource("COM_SID_CANCEL", null), 1, "Y");
                popup.PopupBackEvent += ApplyPopup_OnButtonClickEvent;
            }
        }

        private void OnPromotionalCodesTileMouseClickEvent(object obj)
        {
            string tileId = obj as string;
            if (tileId != null)
            {
                BillingLogger.Info("tileId=" + tileId + " ");
                // The tile's UniqueId is looked up in the same list the bridge was built from, so
                // the index matches the list position. An id not found gives -1 and is ignored.
                int clickedIndex = viewModel.ItemViewModelList.FindIndex(x => x.UniqueId == tileId);
                BillingLogger.Info($"clickedIndex= {clickedIndex}");
                if (clickedIndex != -1)
                {
                    listView.SetFocusTo(0, clickedIndex);
                }
            }
        }

        private void OnListVListEvent(object sender, ListBase.ListEventArgs e)
        {
            BillingListV list = sender as BillingListV;
            if (list != null)
            {
                if (e.EventType == ListBase.ListEventType.FocusChanged)
                {
                    // The param slots read here are focus index at 1, group index at 2 and item
                    // index at 3. The event data is an object array whose element 1 is the focused
                    // tile.
                    int focusIndex = e.param[1];
                    int groupIndex = e.param[2];
                    int itemIndex = e.param[3];
                    bool isFirstItem = groupIndex == 0 && itemIndex == 0;
                    // Bounce-back is turned off only while the first item of group 0 has focus.
                    list.BounceBackEnabled = !isFirstItem;
                    if (focusIndex != -1 && itemIndex != -1)
                    {
                        PromotionCodesTile tile = ((object[])e.data)[1] as PromotionCodesTile;
                        if (tile != null)
                        {
                            TtsWrapper.Instance.Play(tile.Tile_Tts(), false);
                            return;
                        }
                    }
                }
                else if (e.EventType == ListBase.ListEventType.FocusIn)
                {
                    // When focus first enters the list, the list announces itself for speech;
                    // later focus moves speak each tile's own text.
                    list.TtsForFirstEnterListV();
                }
            }
        }

        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");
            // Only key-down events are handled here; everything else goes to the base handler.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.DeviceName == "detent_key_device")
                {
                    // Left on the detent device steps from OK to redeem to input. It is consumed
                    // at the input field, and item 0 of the list jumps back to the redeem button.
                    if (e.Key.KeyPressedName == "Left")
                    {
                        if (FocusManager.Instance.GetCurrentFocusView() == okButton)
                        {
                            FocusManager.Instance.SetCurrentFocusView(redeemButton);
                            return true;
                        }
                        if (FocusManager.Instance.GetCurrentFocusView() == redeemButton)
                        {
                            FocusManager.Instance.SetCurrentFocusView(inputField);
                            return true;
                        }
                        if (FocusManager.Instance.GetCurrentFocusView() == inputField)
                        {
                            return true;
                        }
                        if (listView != null && listView.GetFocusedItemIndex() == 0)
                        {
                            FocusManager.Instance.SetCurrentFocusView(redeemButton);
                            return true;
                        }
                    }
                    else if (e.Key.KeyPressedName == "Right")
                    {
                        if (FocusManager.Instance.GetCurrentFocusView() == redeemButton)
                        {
                            // The list only takes focus when the OK button is hidden, which is
                            // list mode as set by AdjustListViewLayout; otherwise focus moves to
                            // the OK button.
                            if (listView != null && !okButton.Visibility)
                            {
                                FocusManager.Instance.SetCurrentFocusView(listView);
                                return true;
                            }
                            FocusManager.Instance.SetCurrentFocusView(okButton);
                            return true;
                        }
                        if (FocusManager.Instance.GetCurrentFocusView() == inputField)
                        {
                            FocusManager.Instance.SetCurrentFocusView(redeemButton);
                            return true;
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Down" && listView != null && FocusManager.Instance.GetCurrentFocusView() != listView)
                {
                    // If the list is focusable, Down moves into it. Otherwise the key still falls
                    // through to the base handler after the OK button's speech text is set.
                    if (listView.Focusable)
                    {
                        FocusManager.Instance.SetCurrentFocusView(listView);
                        return true;
                    }
                    if (listBridge.GetData(0) != null)
                    {
                        string ttsText = "";
                        ttsText = TtsUtil.ConcatTtsText(ttsText, guideTitle.Text);
                        // The speech text is the guide title plus a message chosen by the first
                        // item's type. NoCoupon adds the no-coupon string, and Error or
                        // NetworkError adds the failed-fetch string. Any other type leaves only
                        // the guide title.
                        if (listBridge.GetData(0).ItemType == PROMOTION_ITEM_TYPE.NoCoupon)
                        {
                            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("TV_SID_PAYMENT_NO_COUPON_AVAIL", null));
                        }
                        else if (listBridge.GetData(0).ItemType == PROMOTION_ITEM_TYPE.Error || listBridge.GetData(0).ItemType == PROMOTION_ITEM_TYPE.NetworkError)
                        {
                            ttsText = TtsUtil.ConcatTtsText(ttsText, CommonReosurce.GetTextResource("COM_FAILED_FETCH_LIST", null));
                        }
                        okButton.PlayText = ttsText;
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Back from a deep-link launch with only this screen on the router stack
                    // builds the return data from both result lists, resets PayState and exits
                    // billing. Otherwise it just navigates back.
                    if (BillingReturnDataManager.Instance.IsDeepLink && Router.Instance.GetStackCount() == 1)
                    {
                        BillingReturnDataManager.Instance.DeepLinkReturnData = viewModel.MakeDeepLinkReturnData(applyCouponResultList, registeredBenefitList);
                        PaymentManager.Instance.PayState = PaymentState.None;
                        BillingProcessManager.Instance.BillingExit();
                        return true;
                    }
                    Router.Instance.Back(false);
                    return true;
                }
            }
            return base.OnKeyEvent(source, e);
        }

        private void SetKPILogs(BillingPromotionCodesItemViewModel data)
        {
            BillingLogger.Start("");
            // Records the coupon's Content, Title and BenefitId before the select event is sent.
            // The message is set before the popup-show event, so that event carries the popup
            // text.
            BillingKPILog.Instance.SetSelectedApp(data.Content);
            BillingKPILog.Instance.SetSelectedCouponName(data.Title);
            BillingKPILog.Instance.SetPayInfoSelectedCouponCode(data.BenefitId);
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionSelectCoupon);
            BillingKPILog.Instance.SetPromoMsg(CommonReosurce.GetTextResource("TV_SID_PAYMENT_USE_THIS_COUPON_IMMEDIATELY_MSG", null));
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionApplyPopupShow);
        }

        private void OnOkButtonClickEvent(object source, EventArgs e)
        {
            BillingLogger.Start("");
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.PromotionOkClick);
            // Uses the same exit rule as the Back key: deep link with a single stack entry exits
            // billing with the return data, and otherwise the router navigates back.
            if (BillingReturnDataManager.Instance.IsDeepLink && Router.Instance.GetStackCount() == 1)
            {
                BillingReturnDataManager.Instance.DeepLinkReturnData = viewModel.MakeDeepLinkReturnData(applyCouponResultList, registeredBenefitList);
                PaymentManager.Instance.PayState = PaymentState.None;
                BillingProcessManager.Instance.BillingExit();
                return;
            }
            Router.Instance.Back(false);
        }

        protected override void RenderMainLayout()
        {
            BillingLogger.Start("");

            // The render object creates and owns every widget, and the fields below are aliases to
            // its members that the rest of the view uses.
            render = new PromotionCodesRender(LayoutTypes.Linear);
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            title = render.title;
            subtitle1 = render.subtitle1;
            contentLayout = render.contentLayout;
            bottomLayout = render.bottomLayout;
            inputField = render.inputField;
            redeemButton = render.redeemButton;
            guideTitle = render.guideTitle;
            listView = render.listView;
            listView.ListEvent += OnListVListEvent;
            listView.ItemClickEvent += ListV_ItemClickEvent;
            okButton = render.okButton;
            KnoxLayout = render.KnoxLayout;

            title.Text = CommonReosurce.GetTextResource("TV_SID_PAYMENT_PROMOTIONAL_CODES", null);
            subtitle1.Text = UIUtil.GetCheckOutURLGuide();

            inputField.HintText = CommonReosurce.GetTextResource("TV_SID_BILLING_ENTER_COUPON_CODE", null);
            inputField.ImeType = BillingImeType.eImeNormalCoupon;
            // The IME title reuses the hint text set on the line above, so this order matters.
            inputField.ImeTitle = inputField.HintText;
            inputField.OnInputDoneEvent += Inputfield_OnInputDoneEvent;
            inputField.OnInputCancelEvent += Inputfield_OnInputCancelEvent;

            redeemButton.Text = CommonReosurce.GetTextResource("TV_SID_REDEEM_CUPON_KR_REG", null);
            redeemButton.ClickedEvent += AddButton_OnClickEvent;

            // The literal "({0})" placeholder is removed from the resource, so the guide title
            // shows without a count. The list reuses the same text as its guide.
            guideTitle.Text = CommonReosurce.GetTextResource("TV_SID_PAYMENT_MIX_COUPON", null).Replace("({0})", "");
            listView.GuideText = guideTitle.Text;

            okButton.Text = CommonReosurce.GetTextResource("COM_TV_SID_OK", null);
            okButton.ClickedEvent += OnOkButtonClickEvent;
            // The OK button starts hidden and unfocusable; AdjustListViewLayout decides its real
            // state once data arrives.
            okButton.Hide();
            okButton.Focusable = false;

            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        protected override void DestroyMainLayout()
        {
            BillingLogger.Start("");
            if (listView != null)
            {
                // List event handlers are detached before the render that owns the list is
                // disposed.
                listView.ListEvent -= OnListVListEvent;
                listView.ItemClickEvent -= ListV_ItemClickEvent;
                listBridge = null;
            }
            if (render != null)
            {
                // Removing the render from mainLayout before disposing it takes all child widgets
                // off screen together.
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        private string TtsPrepareFirstEnterText()
        {
            // Speaks the title followed by the checkout URL guide, joined by ConcatTtsText
            // starting from an empty string.
            return TtsUtil.ConcatTtsText(TtsUtil.ConcatTtsText("", title.Text), subtitle1.Text);
        }

        public override void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start("");
            // If no list load has reached the status "100000" branch yet, reconnecting repeats the
            // initial request with loading shown. Otherwise the base reconnect behaviour runs.
            if (!renderComplete)
            {
                PlayLoading();
                viewModel.RequestPromotionalCodes();
                return;
            }
            base.OnNetworkTryConnectSuccess();
        }
    }
}
