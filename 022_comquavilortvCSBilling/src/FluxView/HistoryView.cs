/*
 * Shows a scrollable list of past purchases or subscriptions and lets the user unsubscribe, ask
 * for a refund or change the card tied to an item. The constructor subscribes to mediator events,
 * and _RenderView builds the layout from HistoryRender and asks the view model for the first page.
 * Each data-ready event then either binds the list through a BillingListBridge or tells the bridge
 * that a later page was added. Item actions show confirmation popups and send a request to the
 * view model; the reply comes back as another event, which updates the focused tile or shows an
 * error popup. State shared across calls (reqType, appID, the card ids, renderComplete and
 * lastFocusObj) links these steps, and _DestroyView removes every subscription before disposing
 * the view model.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// The screen runs in one of two modes chosen by reqType: "1" uses subscription tile sizes and
    /// title, and any other value uses the purchase-history ones.
    /// </summary>
    public class HistoryView : FluxBaseView
    {
        /// <summary>
        /// Does the network requests and holds the results; its Status, Result and ResultTitle are
        /// read after each data-ready event.
        /// </summary>
        private BillingHistoryViewModel viewModel;
        /// <summary>
        /// Builds the widgets; RenderMainLayout copies its title, list, buttons and layouts into
        /// the fields below.
        /// </summary>
        private HistoryRender render;

        // define focused UI
        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingLayout contentTPLayout;
        private BillingListV listView;
        private BillingLayout bottomLayout;
        private BillingButtonText okButton;

        /// <summary>
        /// Created only in BindListData, so it is null until the first page arrives successfully,
        /// and DestroyMainLayout sets it back to null.
        /// </summary>
        private BillingListBridge<BillingHistoryItemViewModel, HistoryListTile> listBridge;

        /// <summary>
        /// Keeps the purchase-history value when _RenderView gets no NavigateInfo; it is replaced
        /// when NavigateInfo is present.
        /// </summary>
        private string reqType = "2";
        /// <summary>
        /// Sent only with the first-page request, both from _RenderView and from a network retry.
        /// </summary>
        private string appID = "";
        /// <summary>
        /// Saved when the change-card popup opens, so the confirm handler and the auth reply can
        /// use it after focus or popups change.
        /// </summary>
        private string changedCardId = "";
        /// <summary>
        /// Saved with changedCardId and sent with it in ChangeCreditCardAuth.
        /// </summary>
        private string subscriptionId = "";
        /// <summary>
        /// Set by ShowView when a new card comes back from the add-card flow, and cleared again by
        /// DeleteNotCompletedGCCInfo if that card turns out not to be alive.
        /// </summary>
        private string addedNewCardId = "";

        /// <summary>
        /// Subscribes to events at construction, before _RenderView sends any request, so the first
        /// data-ready event cannot be missed.
        /// </summary>
        public HistoryView() : base()
        {
            // viewID comes from the base view and keeps this instance's per-view event names
            // unique.
            BillingLogger.Info("ID: " + viewID);
            lastFocusObj = null;

            // create viewModel
            viewModel = new BillingHistoryViewModel(viewID);

            // Names built with GetUniqueEventName include viewID and reach only this instance; the
            // plain-string names are shared by every listener of that name.
            SetEventMediator();
        }

        /// <summary>
        /// Every On call here has a matching Remove in UnSetEventMediator; a handler added on one
        /// side must be added on the other too, or it stays attached after the view is destroyed.
        /// </summary>
        private void SetEventMediator()
        {
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_DATA_READY", viewID), OnHistoryDataReady);
            EventMediator.On("EVENT_HISTORY_CANCEL_DATA_READY", OnHistoryItemCancelDataReady);
            // Cancel and unsubscription replies share one handler, which works out which case
            // applies from the focused item's ItemType.
            EventMediator.On("EVENT_HISTORY_UNSURBSCRIPTION_DATA_READY", OnHistoryItemCancelDataReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CHANGE_CARD_AUTH_READY", viewID), OnChangeCreditCardAuthReady);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_GET_PAYMETHOD_DATA_READY", viewID), OnGetPaymentInfoDataReady);
            EventMediator.On("EVENT_CHANGE_PAYMENT_CARD", OnChangePaymentCard);

            // The HISTORY_TILE events come from the list tiles, so each handler finds the item by
            // focus or by the tile id it receives.
            EventMediator.On("HISTORY_TILE_UNSCRIBE_BUTTON_CLICK_EVENT", OnUnscribeButtonClickEvent);
            EventMediator.On("HISTORY_TILE_DROPDOWN_BUTTON_CLICK_EVENT", OnDropDownButtonClickEvent);
            EventMediator.On("HISTORY_TILE_MOUSE_CLICK_EVENT", OnTextTileMouseClickEvent);
            EventMediator.On("HISTORY_TILE_HIDE_OPTION_LIST_EVENT", OnHideOptionListEvent);
        }

        /// <summary>
        /// Called from _DestroyView before the view model is disposed, so no late reply reaches a
        /// null viewModel.
        /// </summary>
        private void UnSetEventMediator()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_DATA_READY", viewID), OnHistoryDataReady);
            EventMediator.Remove("EVENT_HISTORY_CANCEL_DATA_READY", OnHistoryItemCancelDataReady);
            EventMediator.Remove("EVENT_HISTORY_UNSURBSCRIPTION_DATA_READY", OnHistoryItemCancelDataReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CHANGE_CARD_AUTH_READY", viewID), OnChangeCreditCardAuthReady);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_GET_PAYMETHOD_DATA_READY", viewID), OnGetPaymentInfoDataReady);
            EventMediator.Remove("EVENT_CHANGE_PAYMENT_CARD", OnChangePaymentCard);

            EventMediator.Remove("HISTORY_TILE_UNSCRIBE_BUTTON_CLICK_EVENT", OnUnscribeButtonClickEvent);
            EventMediator.Remove("HISTORY_TILE_DROPDOWN_BUTTON_CLICK_EVENT", OnDropDownButtonClickEvent);
            EventMediator.Remove("HISTORY_TILE_MOUSE_CLICK_EVENT", OnTextTileMouseClickEvent);
            EventMediator.Remove("HISTORY_TILE_HIDE_OPTION_LIST_EVENT", OnHideOptionListEvent);
        }

        /// <summary>
        /// Handles both the first page and each later page of history.
        /// </summary>
        public void OnHistoryDataReady(object obj)
        {
            BillingLogger.Start();
            // Unsubscribes itself on every call; ListV_OnItemLoadedEvent subscribes again just
            // before asking for the next page, so exactly one handler waits for each request.
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_DATA_READY", viewID), OnHistoryDataReady);
            StopLoading();

            // Any status other than "100000" goes to the error popup branch.
            if (viewModel.Status == "100000")
            {
                // On the first successful page renderComplete is still false, so the list is built
                // and focus is chosen; later pages only add data to the existing bridge.
                if (!renderComplete)
                {
                    BindListData();
                    renderComplete = true;

                    FocusManager.Instance.ClearFocus();
                    // Focusable was just set by AdjustListViewLayout inside BindListData: true
                    // only when real items exist. Otherwise focus goes to the OK button and the
                    // screen reader reads the text for an empty history.
                    if (listView.Focusable == true)
                    {
                        lastFocusObj = listView;
                        String tts = TtsPrepareFirstEnterText();

                        TtsSetFirstEnterText(tts);
                    }
                    else
                    {
                        lastFocusObj = okButton;
                        String tts = TtsPrepareFirstEnterNoItemText();
                        TtsSetFirstEnterText(tts);
                    }
                    FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                }
                else
                {
                    // Later pages come through here after renderComplete is true; the existing
                    // bridge is notified instead of being rebuilt, which keeps the scroll position
                    // and the focused item.
                    listBridge.NotifyDataAdded(0, 1);
                    FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                }
            }
            else
            {//error
                // The page-level result strings and FeedbackReturnMode of the view model fill the
                // error popup.
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                // ErrorPopup_OnButtonClickEvent unsubscribes itself, so this += is undone once the
                // popup closes.
                popup.PopupBackEvent += ErrorPopup_OnButtonClickEvent;
            }
        }

        /// <summary>
        /// Makes the list visible, which ErrorPopup_OnButtonClickEvent later checks to decide
        /// whether to leave the screen.
        /// </summary>
        private void BindListData()
        {
            listView.Show();

            var list = viewModel.ViewModelList;
            // Tile size follows the mode: subscription tiles for reqType "1", history tiles
            // otherwise, matching the UnitSizeWidth set in RenderMainLayout.
            if (reqType == "1")
            {
                listBridge = new BillingListBridge<BillingHistoryItemViewModel, HistoryListTile>(list, OSDDefines.SURSCRIPTION_ITEM_W, OSDDefines.SURSCRIPTION_ITEM_H);
            }
            else
            {
                listBridge = new BillingListBridge<BillingHistoryItemViewModel, HistoryListTile>(list, OSDDefines.HISTORY_ITEM_W, OSDDefines.HISTORY_ITEM_H);
            }
            // The item-loaded event drives paging: when the last tile loads, the next page is
            // requested.
            listBridge.ItemLoadedEvent += ListV_OnItemLoadedEvent;
            listView.SetBridge(listBridge);

            AdjustListViewLayout();
        }

        /// <summary>
        /// Switches between list mode and the empty-history mode with an OK button, based on what
        /// the bridge holds.
        /// </summary>
        private void AdjustListViewLayout()
        {
            // Real content means more than one row, or exactly one non-null row that is not a
            // NO_ITEM or NO_ITEM_PURCHASE_HISTORY placeholder. For example, one placeholder row
            // gives false and the OK button is shown, while two rows of any kind give true.
            bool isItemsInList = (listBridge.GetItemCount(0) > 1) ||
                 ((listBridge.GetItemCount(0) == 1) && (listBridge.GetData(0) != null) &&
                 (listBridge.GetData(0).ItemType != ITEM_TYPE.NO_ITEM) && (listBridge.GetData(0).ItemType != ITEM_TYPE.NO_ITEM_PURCHASE_HISTORY))
                 ;

            BillingLogger.Info("isItemsInList: " + isItemsInList.ToString());

            // In list mode the OK button is hidden and made unfocusable so focus moves only within
            // the list, starting at item 0.
            if (isItemsInList == true) //listview have something
            {
                okButton.Hide();
                okButton.Focusable = false;

                bottomLayout.Hide();
                listView.ScrollbarGap = OSDDefines.LISTV_SCROLLBAR_PADDING;
                listView.Padding = new Extents(OSDDefines.LISTV_SCROLLBAR_LEFT_PADDING, 0, 0, 0);
                listView.FocusItemIndex = 0;
                listView.Focusable = true;

                // The content area gets a different unit height for subscriptions than for
                // purchase history.
                if (reqType == "1")
                {
                    contentTPLayout.UnitSizeHeight = 10;
                }
                else
                {
                    contentTPLayout.UnitSizeHeight = 8;
                }
            }
            else //listview doesnt have something
            {
                okButton.Show();
                okButton.Focusable = true;

                bottomLayout.Show();
                contentTPLayout.UnitSizeHeight = 22;
                listView.ScrollbarGap = 0;
                listView.Padding = new Extents(OSDDefines.CARD_MANAGEMENT_LIST_MARGIN_LEFT, 0, 0, 0);
                listView.Focusable = false;
            }

            mainLayout.UpdateLayout(); //BillingLayout need force update because of simple show, hided
        }

        /// <summary>
        /// Reads the result from the item at the focused index, so focus must stay on the tile
        /// whose cancel or refund was requested; CancelPopup_OnButtonClickEvent sets lastFocusObj
        /// to the list for this reason.
        /// </summary>
        public void OnHistoryItemCancelDataReady(object obj)
        {
            BillingLogger.Start();
            // This local shadows the page-level viewModel field; the error branch below uses
            // this.viewModel to reach the field.
            BillingHistoryItemViewModel viewModel = listBridge.GetData(listView.GetFocusedItemIndex());

            if (viewModel != null)
            {
                // Status here is the item's own status, not the page-level Status.
                if (viewModel.status == "100000")
                {
                    HistoryListTile itemView = listView.GetFocusedItemComponent() as HistoryListTile;
                    if (itemView != null)
                    {
                        StopLoading();
                        // The tile updates its own display once the cancel succeeds, and the KPI
                        // event type is chosen from the item's ItemType.
                        itemView.OnCancelSuccsss();
                        FocusManager.Instance.SetCurrentFocusView(listView);

                        if (viewModel.ItemType == ITEM_TYPE.UNSUBSCRIPTION)
                        {
                            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_KPI_EVENT_CATEGORY_SUBSCRIPTION_UNSUBSCRIBE);
                        }
                        else if (viewModel.ItemType == ITEM_TYPE.REFUND)
                        {
                            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_KPI_EVENT_CATEGORY_PAYMENT_REFUND);
                        }
                    }
                }
                else
                {
                    StopLoading();
                    // Title, message and title flag come from the item, while the feedback mode
                    // comes from the page-level view model.
                    ShowPopup(viewModel?.strResultTitle, viewModel?.strResultInfo, CommonReosurce.GetTextResource("COM_TV_SID_OK"), this.viewModel.FeedbackReturnMode, true, viewModel.strPopUpTitleYN);
                    popup.PopupBackEvent += ErrorPopup_OnButtonClickEvent;
                }
            }
        }

        /// <summary>
        /// Reply to ChangeCreditCardAuth; on success the focused tile shows the card saved in
        /// changedCardId when the popup was confirmed.
        /// </summary>
        public void OnChangeCreditCardAuthReady(object obj)
        {
            BillingLogger.Start();
            StopLoading();

            if (viewModel.Status == "100000")
            {
                HistoryListTile itemView = listView.GetFocusedItemComponent() as HistoryListTile;
                if (itemView != null)
                {
                    itemView.UpdateCardInfo(this.changedCardId);
                    FocusManager.Instance.SetCurrentFocusView(listView);
                }
            }
            else
            {
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), viewModel.FeedbackReturnMode, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += ErrorPopup_OnButtonClickEvent;
            }
        }

        /// <summary>
        /// Reply to GetPayMethod, sent after a new card is added (from ShowView or a network
        /// retry). renderComplete is set back to true, which ShowView cleared before the request.
        /// </summary>
        private void OnGetPaymentInfoDataReady(object obj)
        {
            BillingLogger.Start();
            StopLoading();
            this.renderComplete = true;

            if (viewModel.Status == "100000")
            {
                HistoryListTile itemView = listView.GetFocusedItemComponent() as HistoryListTile;
                if (itemView != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(listView);
                    // Moves the tile's selection to the newly added card, using the id taken from
                    // the navigation parameter.
                    itemView.FocusedItembyCardId(addedNewCardId);
                }
            }
            else
            {
                BillingLogger.Err("RequestOrderInit Error:" + viewModel.Status + "(ErrCode)");

                // Unlike the other error popups, this one always uses FeedbackReturnMode.NONE
                // instead of the view model's mode.
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), FeedbackReturnMode.NONE, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += ErrorPopup_OnButtonClickEvent;
            }
        }


        /// <summary>
        /// Shared close handler for the error popups; it unsubscribes itself so the next popup
        /// starts with no stale handler.
        /// </summary>
        private void ErrorPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();

            popup.PopupBackEvent -= ErrorPopup_OnButtonClickEvent;
            HidePopup(true);

            // The list becomes visible only in BindListData, so a hidden list means the first page
            // never loaded, and the screen is left with Router.Back instead of showing an empty
            // view.
            if (listView.Visibility == false)
            {
                Router.Instance.Back();
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(listView);
            }
        }


        /// <summary>
        /// NavigateInfo carries the mode in Parameter1 and an app id in Parameter2; a missing
        /// parameter becomes "". A non-string value also becomes null because of the as cast.
        /// </summary>
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            if (navigateInfo != null)
            {
                if (navigateInfo.Parameter1 != null)
                {
                    reqType = navigateInfo.Parameter1 as string; //2 purchase history, 1 subscription
                }
                else
                {
                    reqType = "";
                }

                if (navigateInfo.Parameter2 != null)
                {
                    appID = navigateInfo.Parameter2 as string;
                }
                else
                {
                    appID = "";
                }
            }

            BillingLogger.Info("reqType: " + reqType + " appID: " + appID);

            // The layout must exist before the request, because the reply handlers use listView,
            // okButton and the other widgets set in RenderMainLayout.
            RenderMainLayout();
            PlayLoading();

            // The second argument is 1 for the first page; paging later passes the loaded item
            // count + 1.
            viewModel.PurchaseHistory(48, 1, reqType, appID);
        }

        /// <summary>
        /// Subscriptions are removed before the view model is disposed and nulled, so no event
        /// handler can run against a null viewModel.
        /// </summary>
        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            // remove event mediator
            UnSetEventMediator();

            // destroy viewmodel
            viewModel.Dispose();
            viewModel = null;

            DestroyMainLayout();
        }

        /// <summary>
        /// Runs when the view becomes visible again, including after returning from another view.
        /// </summary>
        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();

            ShowMainLayout();

            // While the first page or a pay-method reload is still pending, only the layout is
            // shown; the reply handler sets focus when data arrives.
            if (!renderComplete)
            {
                return;
            }

            // Returning from this view means a card was added; its id arrives in Parameter1, and
            // the pay methods are reloaded so the focused tile can select it.
            if (navigateInfo?.ToViewID == ".BillingCircleEndView")
            {
                addedNewCardId = navigateInfo?.Parameter1?.ToString();

                BillingLogger.Info("add new card success, new card id = " + addedNewCardId);

                PlayLoading();
                // Cleared so that a network retry in OnNetworkTryConnectSuccess repeats
                // GetPayMethod, and so ShowView returns early until OnGetPaymentInfoDataReady sets
                // it again.
                this.renderComplete = false;
                viewModel.GetPayMethod();
                return;
            }
            else
            {
                BillingLogger.Info("router back");
                // Otherwise this is a plain back navigation, and focus returns to the last focused
                // widget or tile.
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }


        /// <summary>
        /// Focus is set to come back to the list, and an open option list on the focused tile is
        /// closed so it does not stay open when the view resumes.
        /// </summary>
        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            lastFocusObj = listView;
            if (listView.Visibility)
            {
                var currentItemView = listView.GetFocusedItemComponent() as HistoryListTile;
                if (currentItemView != null)
                {
                    currentItemView.HideTileListOption();
                }
            }

            base.PauseView(null);

            BillingLogger.Info($"lastFocusObj= {lastFocusObj}");
        }


        /// <summary>
        /// Paging trigger: when the last loaded item appears and the view model reports more data,
        /// the next page is requested. For example, with 20 items loaded, loading index 19 asks for
        /// start 21.
        /// </summary>
        public void ListV_OnItemLoadedEvent(object o, int itemIndex)
        {
            BillingLogger.Debug($"+++++++++item {itemIndex} is loaded+++++++++");
            if ((itemIndex >= listBridge.GetItemCount(0) - 1) &&
                (viewModel.IsNeedToFetchHistoryData == true)
                ) //loadingNextPage
            {
                PlayLoading();
                // Subscribes again to the data-ready event that OnHistoryDataReady removed after
                // the previous page.
                EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_DATA_READY", viewID), OnHistoryDataReady);
                // Later pages pass an empty app id instead of appID.
                viewModel.PurchaseHistory(48, listBridge.GetItemCount(0) + 1, reqType, "");
            }

            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_KPI_EVENT_CATEGORY_PURCHASE_VIEW_DONT_SHOW_POPUP);
        }


        /// <summary>
        /// Handles the card picked from a tile's dropdown; the choice is read from the focused
        /// tile's ChangeCardInfo.
        /// </summary>
        public void OnChangePaymentCard(object obj)
        {
            HistoryListTile itemView = listView.GetFocusedItemComponent() as HistoryListTile;

            if (itemView == null)
            {
                return;
            }

            BillingLogger.Info("Card Change from : " + itemView.CardId + " to " + itemView.ChangeCardInfo.PaymethodID);


            // A live card is an existing payment method; any other value leads to the add-card
            // flow.
            if (itemView.ChangeCardInfo.IsAlive())
            {
                // Choosing the card already in use does nothing.
                if (itemView.ChangeCardInfo.PaymethodID == itemView.CardId)
                {
                    return;
                }

                // Cards with no ZIP code cannot be used; the user is told to fix it under the
                // account's payment settings instead of being asked to confirm.
                if (PaymentManager.Instance.IsNotExistZipCode(itemView.ChangeCardInfo.PaymethodID))
                {
                    string strMyAccount = CommonReosurce.GetTextResource("COM_TV_SID_MY_ACCOUNT");
                    string strPayment = CommonReosurce.GetTextResource("TV_SID_PAYMENT_INFO");

                    // The message template's {0} and {1} placeholders are filled with the account
                    // and payment-info names.
                    string strMissingZipPopUpMsg = CommonReosurce.GetTextResource("TV_SID_BILLING_CAAPR_ZIP_INFO_MISSING_PLZ_MSG").Replace("{0}", strMyAccount);
                    strMissingZipPopUpMsg = strMissingZipPopUpMsg.Replace("{1}", strPayment);

                    ShowPopup(CommonReosurce.GetTextResource("COM_SID_INFORMATION_KR_AENNAE"), strMissingZipPopUpMsg, CommonReosurce.GetTextResource("COM_TV_SID_OK"), 1, true, "Y");
                    popup.PopupBackEvent += MissingZipCodePopupBackEvent;
                }
                else
                {
                    // The ids are stored before the popup opens, because the confirm handler runs
                    // later and must not depend on what is focused then.
                    changedCardId = itemView.ChangeCardInfo.PaymethodID;
                    subscriptionId = itemView.SubscriptionId;

                    ShowPopup(CommonReosurce.GetTextResource("TV_SID_BILLING_CAMAR_CHANGE_PAY_CARD"), CommonReosurce.GetTextResource("TV_SID_BILLING_CAMAR_DO_WANT_CHANGE_PAY_METHOD_CARD"), CommonReosurce.GetTextResource("COM_COMMONCTRL_CHANGE"), CommonReosurce.GetTextResource("COM_SID_CANCEL"), 1, "Y");
                    popup.PopupBackEvent += ChangePopup_OnButtonClickEvent;
                }
            }
            else
            {
                // Opens the add-card flow; whether cards are added on a website or on the TV
                // depends on the payment manager's CreditCardProcessType.
                NavigateInfo info = new NavigateInfo()
                {
                    StackLevel = 14,
                    FromViewID = ".BillingCreditCardChangeView",
                };

                if (PaymentManager.Instance.CreditCardProcessType == "2")
                {
                    info.ToViewID = ".BillingAddCardOnWebsiteView";
                }
                else
                {
                    info.ToViewID = ".BillingAddCardOnTVView";
                }
                Router.Instance.Navigate(info);
            }
        }

        /// <summary>
        /// Closes the ZIP-code notice and returns focus without changing the card.
        /// </summary>
        private void MissingZipCodePopupBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();

            popup.PopupBackEvent -= MissingZipCodePopupBackEvent;

            HidePopup(true);
            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        /// <summary>
        /// Button1 is the change button given first to ShowPopup; it sends the auth request, and
        /// OnChangeCreditCardAuthReady handles the reply.
        /// </summary>
        private void ChangePopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            popup.PopupBackEvent -= ChangePopup_OnButtonClickEvent;

            HidePopup(true);

            if (e.BackType == PopupBackEventType.Button1Click)
            {
                PlayLoading();
                viewModel.ChangeCreditCardAuth(changedCardId, subscriptionId);
            }
            else
            {
                // On cancel the focused tile moves its selection to changedCardId.
                var itemView = listView.GetFocusedItemComponent() as HistoryListTile;
                itemView?.FocusedItembyCardId(changedCardId);
            }
        }


        private void ListV_ItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            BillingLogger.Info("e.type:" + e.Type);
        }

        /// <summary>
        /// Handles list focus moves and first render, both for screen reader output.
        /// </summary>
        private void OnListVListEvent(object sender, ListBase.ListEventArgs e)
        {
            BillingLogger.Info($"e.EventType: {e.EventType}");

            var lv = sender as BillingListV;
            if (lv == null) return;
            if (e.EventType == ListBase.ListEventType.ItemFocused)
            {
                // param[1] and param[3] hold the previous and current focused indexes, and -1
                // means none. Only moves inside the list, where both are set, read the tile aloud
                // and update lastFocusObj.
                int previousFocusedItemIndex = e.param[1];
                int currentFocusedItemIndex = e.param[3];
                BillingLogger.Info($"previousFocusedItemIndex: {previousFocusedItemIndex}, currentFocusedItemIndex: {currentFocusedItemIndex}");
                if ((previousFocusedItemIndex != -1) && (currentFocusedItemIndex != -1))
                {
                    // The event data is an object array whose element 1 is the focused tile.
                    var tile = ((object[])e.data)[1] as HistoryListTile;
                    if (tile != null)
                    {
                        lastFocusObj = tile;
                        TtsWrapper.Instance.Play(tile.Tile_Tts(), false);
                    }
                }
            }
            else if (e.EventType == ListBase.ListEventType.ListRenderCompleted)
            {
                lv.TtsForFirstEnterListV();
            }
        }

        /// <summary>
        /// Receives the tile's item view model from the tile event and opens an unsubscribe or
        /// refund confirmation only when the item can still be cancelled.
        /// </summary>
        private void OnUnscribeButtonClickEvent(object obj)
        {
            BillingLogger.Start();

            var itemViewBase = listView.GetFocusedItemComponent();
            var itemViewModel = obj as BillingHistoryItemViewModel;

            if (itemViewModel != null && IsCancellableItemData(itemViewModel))
            {
                if (itemViewModel.ItemType == ITEM_TYPE.UNSUBSCRIPTION)
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_KPI_EVENT_CATEGORY_SUBSCRIPTION_UNSUBSCRIBE_FROM_UX);
                    // Button1 (Yes, or the support request button for refunds) is what
                    // CancelPopup_OnButtonClickEvent treats as confirm.
                    ShowPopup(CommonReosurce.GetTextResource("TV_SID_PAYMENT_UNSUBSCRIBE_KR_WEBPORTAL"), CommonReosurce.GetTextResource("COM_SID_DO_YOU_WANT_TO_CANCEL_THE_SUBSCRIPTION"), CommonReosurce.GetTextResource("COM_SID_YES"), CommonReosurce.GetTextResource("COM_SID_NO"), 1, "N");
                }
                else if (itemViewModel.ItemType == ITEM_TYPE.REFUND)
                {
                    BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.BL_KPI_EVENT_CATEGORY_PAYMENT_REFUND_FROM_UX);
                    ShowPopup(CommonReosurce.GetTextResource("TV_SID_BILLING_REFUND"), CommonReosurce.GetTextResource("COM_SID_REQUEST_A_REFUND_FOR_THIS_PURCHASE"), CommonReosurce.GetTextResource("TV_SID_REQUEST_SUPPORT_REQUEST"), CommonReosurce.GetTextResource("COM_SID_CANCEL"), 1, "N");
                }
                // One close handler serves both popups; it reads the item again from the focused
                // index and not from this event.
                popup.PopupBackEvent += CancelPopup_OnButtonClickEvent;
            }

            // An item qualifies only if it allows cancelling and has not been cancelled yet;
            // CancelPopup_OnButtonClickEvent checks the same thing again before sending.
            bool IsCancellableItemData(BillingHistoryItemViewModel itemData)
            {
                return itemData.IsCancellable && !itemData.IsCancelled;
            }
        }

        /// <summary>
        /// Moves list focus to the tile the mouse clicked, found from the tile id in the event.
        /// </summary>
        private void OnTextTileMouseClickEvent(object obj)
        {
            BillingLogger.Start();
            int clickedIndex = GetClickedIndex(obj);
            if (clickedIndex != -1)
            {
                listView.SetFocusTo(0, clickedIndex);
            }
        }
        /// <summary>
        /// Only the side effect of GetClickedIndex is used here: it writes the clicked tile's index
        /// into listView.FocusItemIndex.
        /// </summary>
        private void OnDropDownButtonClickEvent(object obj)
        {
            BillingLogger.Start();
            int clickedIndex = GetClickedIndex(obj);
        }
        /// <summary>
        /// Maps a tile's UniqueId string to its index in the view model's list. The result is -1
        /// when obj is not a string or no item matches.
        /// </summary>
        private int GetClickedIndex(object obj)
        {
            BillingLogger.Start();
            int clickedIndex = -1;
            string tileId = obj as string;
            if (tileId != null)
            {
                BillingLogger.Info("tileId=" + tileId + " ");
                clickedIndex = viewModel.ViewModelList.FindIndex(x => x.UniqueId == tileId);                
                // The index found, which may be -1, is written into the list's FocusItemIndex
                // before it is returned.
                listView.FocusItemIndex = clickedIndex;
            }

            BillingLogger.Info($"clickedIndex= {clickedIndex}");

            return clickedIndex;
        }

        /// <summary>
        /// Sent when a tile's option list closes, so focus goes back to the list instead of staying
        /// on the closed dropdown.
        /// </summary>
        private void OnHideOptionListEvent(object obj)
        {
            BillingLogger.Start();
            FocusManager.Instance.SetCurrentFocusView(listView);
        }

        /// <summary>
        /// Only Back key-down events are handled here; every other key goes to the base view.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                BillingLogger.Info("key name: " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // When opened by deep link with nothing under this view on the router stack,
                    // going back leaves the billing app: return data is recorded, the payment
                    // state is reset and billing exits.
                    if (BillingReturnDataManager.Instance.IsDeepLink && (Router.Instance.GetStackCount() == 1))
                    {
                        viewModel.AddDeeplinkReturnDataToReturnData();

                        PaymentManager.Instance.PayState = PaymentState.NONE;
                        BillingProcessManager.Instance.BillingExit();
                        return true;
                    }
                    else
                    {
                        // A deep-link caller deeper in the stack is told about a cancelled
                        // subscription through the mediator before the normal back navigation.
                        if (BillingReturnDataManager.Instance.IsDeepLink && viewModel.HasCanceledSubscription)
                        {
                            viewModel.AddDeeplinkReturnDataToReturnData();

                            EventMediator.Trigger("EVENT_RETURN_DEEPLINK_DATA_FROM_HISTORY", BillingReturnDataManager.Instance.DeepLinkReturnData);
                        }

                        Router.Instance.Back();
                        return true;
                    }
                }
            }

            return base.OnKeyEvent(source, e);
        }

        /// <summary>
        /// Confirms or dismisses the unsubscribe or refund popup opened by
        /// OnUnscribeButtonClickEvent, reading the item from the current focused index.
        /// </summary>
        private void CancelPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();

            popup.PopupBackEvent -= CancelPopup_OnButtonClickEvent;

            if (e.BackType == PopupBackEventType.Button1Click)
            {
                BillingHistoryItemViewModel viewModel = listBridge.GetData(listView.GetFocusedItemIndex());

                if (viewModel != null)
                {
                    // The popup is closed in a different way depending on whether an item was
                    // found; with no item, loading is never started.
                    HidePopup(false);
                }
                else
                {
                    BillingLogger.Err("viewModel is null !!!");
                    HidePopup(true);
                    return;
                }

                // Focus is kept on the list so OnHistoryItemCancelDataReady reads the same focused
                // item when the reply arrives.
                lastFocusObj = listView;
                PlayLoading();

                // The cancellable checks are repeated because the item may have changed between
                // opening the popup and confirming it.
                if (viewModel.ItemType == ITEM_TYPE.UNSUBSCRIPTION && viewModel.IsCancellable && !viewModel.IsCancelled)
                {
                    viewModel.CancelSubscription();
                }
                else if (viewModel.ItemType == ITEM_TYPE.REFUND && viewModel.IsCancellable && !viewModel.IsCancelled)
                {
                    viewModel.CancelPayment();
                }
            }
            else
            {
                HidePopup(false);
                FocusManager.Instance.SetCurrentFocusView(listView);
            }
        }


        /// <summary>
        /// The OK button appears only in the empty-history mode; it follows the Back key rule for a
        /// deep link at the bottom of the stack, without the cancelled-subscription notice.
        /// </summary>
        private void OnOkButtonClickEvent(object source, EventArgs e)
        {
            BillingLogger.Start();

            if (BillingReturnDataManager.Instance.IsDeepLink && (Router.Instance.GetStackCount() == 1))
            {
                viewModel.AddDeeplinkReturnDataToReturnData();

                PaymentManager.Instance.PayState = PaymentState.NONE;
                BillingProcessManager.Instance.BillingExit();
            }
            else
            {
                Router.Instance.Back();
            }
        }


        /// <summary>
        /// Builds the widgets and wires their events; DestroyMainLayout undoes each of these
        /// subscriptions.
        /// </summary>
        protected override void RenderMainLayout()
        {
            BillingLogger.Start();

            render = new HistoryRender();
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            title = render.title;
            subtitle1 = render.subtitle1;
            contentTPLayout = render.contentTPLayout;
            bottomLayout = render.bottomLayout;
            listView = render.listView;
            listView.ItemClickEvent += ListV_ItemClickEvent;
            listView.ListEvent += OnListVListEvent;
            okButton = render.okButton;
            KnoxLayout = render.KnoxLayout;

            // Subscription mode sets its own title and tile width, plus minimum and maximum unit
            // sizes for the list; history mode sets only title and width.
            if (reqType == "1")
            {
                title.Text = CommonReosurce.GetTextResource("TV_SID_PYMENT_WEBPORTAL_42704_STRING_47");
                listView.UnitSizeWidth = OSDDefines.SURSCRIPTION_ITEM_W;
                listView.MinimumUnitSize = new UnitSize(110, 60);
                listView.MaximumUnitSize = new UnitSize(182, 240);
            }
            else
            {
                title.Text = CommonReosurce.GetTextResource("COM_SID_PURCHASE_HISTORY");
                listView.UnitSizeWidth = OSDDefines.HISTORY_ITEM_W;
            }
            subtitle1.Text = UIUtil.GetCheckOutURLGuide();
            okButton.Text = CommonReosurce.GetTextResource("COM_TV_SID_OK");
            okButton.ClickedEvent += OnOkButtonClickEvent;
            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        /// <summary>
        /// Each step checks for null because destroy can run before the first page has created the
        /// bridge or before the layout was built.
        /// </summary>
        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();

            if (listBridge != null)
            {
                listBridge.ItemLoadedEvent -= ListV_OnItemLoadedEvent;
                listBridge = null;
            }
            if (listView != null)
            {
                listView.ItemClickEvent -= ListV_ItemClickEvent;
                listView.ListEvent -= OnListVListEvent;
            }
            if (render != null)
            {
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        /// <summary>
        /// First-entry speech is the title followed by the subtitle; the no-item version adds the
        /// empty-history message.
        /// </summary>
        private string TtsPrepareFirstEnterText()
        {
            String tts = TtsUtil.ConcatTtsText("", title.Text);
            tts = TtsUtil.ConcatTtsText(tts, subtitle1.Text);
            return tts;
        }
        private string TtsPrepareFirstEnterNoItemText()
        {
            String tts = TtsUtil.ConcatTtsText("", title.Text);
            tts = TtsUtil.ConcatTtsText(tts, subtitle1.Text);
            tts = TtsUtil.ConcatTtsText(tts, CommonReosurce.GetTextResource("COM_SID_NO_PURCHASE_HISTORY_AVAILABLE"));
            return tts;
        }

        /// <summary>
        /// Before a network error popup appears, a card that was added but is not alive is deleted.
        /// </summary>
        public override void PrepareBeforeShowNetworkErorrPopup()
        {
            BillingLogger.Start();
            DeleteNotCompletedGCCInfo();
        }

        /// <summary>
        /// Does nothing when no card was added. Otherwise a card that GetCreditCardBy reports as
        /// not alive is deleted and its id cleared, so a later retry reloads history instead of pay
        /// methods.
        /// </summary>
        private void DeleteNotCompletedGCCInfo()
        {
            BillingLogger.Start();

            if (addedNewCardId == string.Empty)
            {
                return;
            }

            try
            {
                if (PaymentManager.Instance.GetCreditCardBy(addedNewCardId).IsAlive() == false)
                {
                    PaymentManager.Instance.DeleteCreditCard(addedNewCardId);

                    addedNewCardId = string.Empty;
                }
            }
            catch (Exception ex)
            {
                BillingLogger.Err(ex.Message);
                BillingLogger.Err(ex.StackTrace);
            }
        }

        /// <summary>
        /// After reconnecting, a request that had not finished is sent again: with no new card id
        /// the first history page, otherwise the pay methods. Once rendering is complete the base
        /// view handles it.
        /// </summary>
        public override void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start();

            if (renderComplete == false)
            {
                PlayLoading();

                if (string.IsNullOrEmpty(addedNewCardId))
                {
                    viewModel.PurchaseHistory(48, 1, reqType, appID);
                }
                else
                {
                    viewModel.GetPayMethod();
                }

            }
            else
            {
                base.OnNetworkTryConnectSuccess();
            }
        }
    }
}
