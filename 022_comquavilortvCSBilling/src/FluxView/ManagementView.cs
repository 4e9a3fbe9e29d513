/*
 * Runs the payment-information management screen. It builds a fixed set of menu tile view models
 * once. On each show it picks which tiles go into a grid, based on which pay methods
 * PaymentManager supports and which of them are alive, and it routes tile clicks to other views or
 * to confirmation popups. Fresh data arrives asynchronously: UpdateGridViewData asks the view
 * model for pay methods, and the per-view ready event calls OnGetPaymentInfoDataReady, which
 * either rebuilds the grid or, when isLeaveReady is set, navigates away. A bit flag of changed pay
 * method types, plus benefit and payment-info update flags, decides where the Back key goes.
 * Deep-link return data coming back from the history view is accumulated as JSON and handed to
 * BillingReturnDataManager on Back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using _ListEventArgs = Tizen.TV.FLUX.Component.ListBase.ListEventArgs;
using _ItemClickEventArgs = Tizen.TV.FLUX.Component.ListBase.ItemClickEventArgs;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Lifecycle across the overrides: the constructor creates the view model and tiles and
    /// subscribes to events. _RenderView builds the layout, ShowView fills or refetches the grid,
    /// and _DestroyView unsubscribes before disposing the view model and the layout.
    /// </summary>
    public class ManagementView : FluxBaseView
    {
        /// <summary>
        /// Created per viewID in the constructor and nulled in _DestroyView. Its Status, Result,
        /// ResultTitle, FeedbackReturnMode and PopUpTitleYN are read after each asynchronous ready
        /// event to choose between the normal path and an error popup.
        /// </summary>
        private com.quavilor.tv.CSBilling.Core.BillingManagementViewModel viewModel = null;
        private ManagementRender render = null;
        /// <summary>
        /// Taken from navigateInfo in ShowView. OnSignOutDataReady and OnDeleteCCDataReady
        /// overwrite it with ".BillingPaypalLogoutView" or ".DeleteCardView", which
        /// SetListFocusItemIndex compares against after the grid is refreshed.
        /// </summary>
        private string fromViewID = "";

        /// <summary>
        /// These tile view models are created once in InitButtons and reused on every refresh.
        /// GridV_ItemClickEvent identifies the clicked tile by reference equality against these
        /// fields, so replacing an instance elsewhere would break click routing. PrepareGridVData
        /// rewrites Sub2Text, NavigateClassName and NavigateParameter on some of them each time it
        /// runs.
        /// </summary>
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel resetPinViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel paypalSignInViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel paypalSignOutViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel addCardViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel cardManagementViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel editCardViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel deleteCardViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel promotionalCodeViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel historyViewModel;
        private com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel subscriptionViewModel;

        private BillingLayout contentBackgroundLayout;
        private BillingTextBox title;
        private BillingTextBox subtitle1;
        private BillingTextBox subtitle2;
        private BillingGridV gridView;
        /// <summary>
        /// Adapts the tile view models to ManagementTile items at a fixed item size. It starts
        /// empty in RenderMainLayout, and ShowGridV replaces its content through ResetData.
        /// </summary>
        private BillingListBridge<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel, ManagementTile> listBridge;
        /// <summary>
        /// Non-null while the subscription list popup is being shown. PauseView detaches its back
        /// handler and hides it.
        /// </summary>
        private SubscriptionListPopup subscriptionListPopup = null;
        /// <summary>
        /// Destination view from the last ShowView. When it is ".BillingCircleEndView", ShowView
        /// refetches data, and SetListFocusItemIndex combines it with fromViewID to pick the
        /// focused tile and the changed pay method flag.
        /// </summary>
        private string toViewID = "";
        /// <summary>
        /// JSON string holding string counts and parallel arrays. It is initialised with zero
        /// counts in InitdeepLinkReturnDataFromHistory, grown by
        /// CombineDeeplinkReturnDataFromHistory, and published to BillingReturnDataManager when
        /// Back is pressed in deep-link mode.
        /// </summary>
        private string deepLinkReturnData = "";
        /// <summary>
        /// Set to true after a successful PayPal sign-out or card deletion. SetListFocusItemIndex
        /// uses it to treat ".BillingPaypalLogoutView" and ".DeleteCardView" as a pay method
        /// change.
        /// </summary>
        private bool isPopupPaymethodChanged = false;
        /// <summary>
        /// PaymethodType values combined with bitwise OR by AddChangedPayMethodFlag. None means
        /// nothing has changed since this view was created.
        /// </summary>
        private com.quavilor.tv.CSBilling.Core.PaymethodType payMethodChangedFlag = com.quavilor.tv.CSBilling.Core.PaymethodType.None;
        /// <summary>
        /// Set by the EVENT_BENEFITS_UPDATED broadcast. On Back, when a purchase view is in the
        /// router stack, it sends the user back to the purchase view with the current pay method.
        /// </summary>
        private bool isBenefitsChanged = false;
        /// <summary>
        /// When true, the next fetch that ends on the Status "100000" branch leaves through
        /// ExecuteNavigate instead of showing the grid. It is set only from the Back key handler.
        /// </summary>
        private bool isLeaveReady = false;
        /// <summary>
        /// True when PaymentManager knows no supported pay method at show time. In that case the
        /// grid is refetched, and the fetch that ends on the Status "100000" branch clears
        /// isPaymentInfosUpdated instead of broadcasting EVENT_PAYMENTINFOS_UPDATED.
        /// </summary>
        private bool isFromSSO = false;
        /// <summary>
        /// Set by any EVENT_PAYMENTINFOS_UPDATED, including the one this view triggers itself.
        /// Together with the changed-method flags it decides whether Back returns to the purchase
        /// view.
        /// </summary>
        private bool isPaymentInfosUpdated = false;

        /// <summary>
        /// viewModel must exist before SetEventMediator because the ready handlers read it.
        /// InitButtons runs before any layout is rendered.
        /// </summary>
        public ManagementView()
        {
            BillingLogger.Info("ID: " + viewID);
            this.viewModel = new com.quavilor.tv.CSBilling.Core.BillingManagementViewModel(viewID);

            // InitButtons reads this.mainLayout now, so the reset-PIN tile's NavigateParameter
            // holds whatever mainLayout refers to at construction time.
            InitButtons();
            // Also overwrites BillingReturnDataManager.Instance.DeepLinkReturnData with the
            // zero-count template each time a ManagementView is constructed.
            InitdeepLinkReturnDataFromHistory();
            SetEventMediator();
        }

        /// <summary>
        /// The first two event names are made unique with viewID, so this instance receives only
        /// its own view model's results. The other three are global broadcasts. This must stay
        /// symmetric with UnSetEventMediator.
        /// </summary>
        private void SetEventMediator()
        {
            com.quavilor.tv.CSBilling.Core.EventMediator.On(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_VIEW_GET_PAYMETHOD_DATA_READY", viewID),
                OnGetPaymentInfoDataReady);
            com.quavilor.tv.CSBilling.Core.EventMediator.On(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_READY", viewID),
                OnShowSubscriptionNameListPopupReady);
            com.quavilor.tv.CSBilling.Core.EventMediator.On("EVENT_BENEFITS_UPDATED", OnBenefitsUpdated);
            com.quavilor.tv.CSBilling.Core.EventMediator.On("EVENT_PAYMENTINFOS_UPDATED", OnPaymentInfosUpdated);
            com.quavilor.tv.CSBilling.Core.EventMediator.On("EVENT_RETURN_DEEPLINK_DATA_FROM_HISTORY", OnReturnDeepLinkDataFromHistory);
        }

        /// <summary>
        /// Removes exactly the name and handler pairs added in SetEventMediator. The handlers read
        /// viewModel, which _DestroyView nulls, so any subscription left behind would later
        /// dereference null.
        /// </summary>
        private void UnSetEventMediator()
        {
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_VIEW_GET_PAYMETHOD_DATA_READY", viewID),
                OnGetPaymentInfoDataReady);
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_READY", viewID),
                OnShowSubscriptionNameListPopupReady);
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove("EVENT_BENEFITS_UPDATED", OnBenefitsUpdated);
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove("EVENT_PAYMENTINFOS_UPDATED", OnPaymentInfosUpdated);
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove("EVENT_RETURN_DEEPLINK_DATA_FROM_HISTORY", OnReturnDeepLinkDataFromHistory);
        }

        private void InitdeepLinkReturnDataFromHistory()
        {
            BillingLogger.Start();
            // Every key must exist here, because CombineDeeplinkReturnDataFromHistory indexes them
            // directly. Counts are stored as strings ("0") and parsed back with int.TryParse.
            JsonObject data = new JsonObject()
            {
                { "InvoiceRefundCount", "0" },
                { "InvoiceRefundList", new JsonArray() },
                { "SubscriptionCancelCount", "0" },
                { "SubscriptionCancelList", new JsonArray() },
                { "ProductIdOfCanceledSubscriptionList", new JsonArray() }
            };

            deepLinkReturnData = JsonSerializer.Serialize(data);
            // Published at once, so a deep-link Back before any history data arrives still returns
            // the zero-count template.
            com.quavilor.tv.CSBilling.Core.BillingReturnDataManager.Instance.DeepLinkReturnData = deepLinkReturnData;
            BillingLogger.Info($"Init deepLinkReturnData: {deepLinkReturnData}");
        }

        /// <summary>
        /// Receives the history view's return data. Null payloads are ignored, and a non-null
        /// payload is expected to be a JSON string with the same keys as the template.
        /// </summary>
        void OnReturnDeepLinkDataFromHistory(object obj)
        {
            BillingLogger.Start();
            if (obj is not null)
            {
                this.CombineDeeplinkReturnDataFromHistory(obj);
            }
        }

        /// <summary>
        /// Adds the source SubscriptionCancelCount to the stored one and appends the first srcCnt
        /// entries of the source name and product ID lists. Example: stored count "1" with list
        /// ["A"], source count "2" with names ["B","C"] and IDs ["b","c"], gives count "3", names
        /// ["A","B","C"], and the two new IDs appended. The result is kept only in
        /// deepLinkReturnData until Back publishes it.
        /// </summary>
        private void CombineDeeplinkReturnDataFromHistory(object obj)
        {
            BillingLogger.Start();
            JsonObject src = JsonSerializer.Deserialize<JsonObject>(obj as string);
            JsonObject dest = JsonSerializer.Deserialize<JsonObject>(deepLinkReturnData);
            BillingLogger.Info($"src: {src}");
            BillingLogger.Info($"dest: {dest}");

            // If either JSON fails to deserialize to an object, the stored data stays unchanged.
            if ((src is not null) && (dest is not null))
            {
                try
                {
                    // SubscriptionCancelCount
                    int.TryParse(dest["SubscriptionCancelCount"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int destCnt);
                    // A non-numeric count parses as 0, which adds nothing and skips the loop. A
                    // missing key makes ToString throw on null; the catch below swallows that, and
                    // because serialization happens last, nothing is saved.
                    int.TryParse(src["SubscriptionCancelCount"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out int srcCnt);
                    int totalCnt = destCnt + srcCnt;
                    BillingLogger.Info($"SubscriptionCancelCount ===> dest cnt: {destCnt}, src cnt: {srcCnt}, total cnt: {totalCnt}");
                    dest["SubscriptionCancelCount"] = totalCnt.ToString();

                    // srcCnt is used as an index into both source arrays. If an array is shorter
                    // than the count, the indexer throws, the catch runs, and the partially
                    // appended dest is discarded because it is never serialized.
                    for (int i = 0; i < srcCnt; i++)
                    {
                        string productName = src["SubscriptionCancelList"][i].ToString();
                        // The name and the product ID are appended in the same iteration, so the
                        // two destination lists stay index-aligned.
                        dest["SubscriptionCancelList"].AsArray()?.Add(productName);
                        string productId = src["ProductIdOfCanceledSubscriptionList"][i].ToString();
                        dest["ProductIdOfCanceledSubscriptionList"].AsArray()?.Add(productId);
                    }

                    // save to deepLinkReturnData
                    deepLinkReturnData = JsonSerializer.Serialize(dest);
                    BillingLogger.Info($"Combine deepLinkReturnData: {deepLinkReturnData}");
                }
                catch (Exception e)
                {
                    BillingLogger.Err("Message: " + e.Message);
                    BillingLogger.Err("StackTrace: " + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Any payload marks payment infos as updated. Only the ".BillingCardManagementView"
        /// payload also records a Card change. The ".BillingManagementView" payload that this view
        /// broadcasts itself sets just the update flag.
        /// </summary>
        void OnPaymentInfosUpdated(object obj)
        {
            BillingLogger.Start();
            this.isPaymentInfosUpdated = true;

            if (obj is not null)
            {
                BillingLogger.Info("obj = " + obj.ToString());
                if (obj.ToString() == ".BillingCardManagementView")
                {
                    this.AddChangedPayMethodFlag(com.quavilor.tv.CSBilling.Core.PaymethodType.Card);
                }
            }
        }

        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();
            RenderMainLayout();
        }

        /// <summary>
        /// Unsubscribes before disposing the view model, so that no late event reaches a null
        /// viewModel.
        /// </summary>
        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();

            UnSetEventMediator();

            this.viewModel.Dispose();
            this.viewModel = null;
            DestroyMainLayout();
        }

        /// <summary>
        /// Two paths follow. With no supported pay method, or when arriving for
        /// ".BillingCircleEndView", the grid is hidden and data is refetched; renderComplete is
        /// then set later by OnGetPaymentInfoDataReady. Otherwise the grid is built from
        /// PaymentManager's current state and marked complete at once.
        /// </summary>
        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            ShowMainLayout();
            // Stored both here and in SessionData as the entry point that the Back handler later
            // inspects.
            SetFromViewData(navigateInfo?.FromViewID ?? "");

            isFromSSO = !com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsExistSupportPayMethod;
            this.toViewID = navigateInfo?.ToViewID;
            BillingLogger.Info($"isFromSSO:{isFromSSO}, ToViewID: {toViewID}");

            if (isFromSSO || toViewID == ".BillingCircleEndView")
            {
                BillingLogger.Start();
                gridView?.Hide();
                // Leaves renderComplete false until the fetch finishes, which lets
                // OnNetworkTryConnectSuccess retry if the network drops meanwhile.
                UpdateGridViewData();
            }
            else
            {
                ShowGridV();
                renderComplete = true;
            }
        }

        /// <summary>
        /// Rebuilds the tile list from PaymentManager, swaps it into the bridge, and then, if the
        /// grid exists, shows it, sizes it, queues the entry TTS, focuses it, and chooses the
        /// focused item.
        /// </summary>
        private void ShowGridV()
        {
            BillingLogger.Info(" ");
            List<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel> modelList = new List<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel>();
            PrepareGridVData(modelList);

            listBridge.ResetData(modelList);

            if (gridView != null)
            {
                lastFocusObj = gridView;
                gridView.Show();
                UpdateListSize();

                // The first-enter TTS text joins the title, the checkout URL guide subtitle and
                // the version subtitle.
                string text = TtsPrepareFirstEnterText();
                TtsSetFirstEnterText(text);
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(gridView);

                // Besides choosing focus, this also records changed pay method flags, which the
                // Back key handler depends on.
                SetListFocusItemIndex();
            }
            mainLayout.UpdateLayout();
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        /// <summary>
        /// When the subscription popup is open, only that popup is closed and base.PauseView is not
        /// called. When a base popup is open and the grid was never created, the popup is hidden
        /// and the router goes back. Otherwise the base behaviour runs.
        /// </summary>
        public override void PauseView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();

            if (subscriptionListPopup != null)
            {
                subscriptionListPopup.PopupBackEvent -= this.SubscriptionListPopup_OnButtonClickEvent;
                subscriptionListPopup.HidePopup();
                subscriptionListPopup = null;
            }
            else if (null != popup && gridView == null)
            {
                HidePopup();
                Router.Instance.Back();
            }
            else
            {
                base.PauseView();
            }
        }

        void OnBenefitsUpdated(object o)
        {
            BillingLogger.Start();
            isBenefitsChanged = true;
        }

        /// <summary>
        /// Accumulates flags with bitwise OR; for example, recording PayPal and then Card leaves
        /// both bits set.
        /// </summary>
        void AddChangedPayMethodFlag(com.quavilor.tv.CSBilling.Core.PaymethodType paymethodType)
        {
            BillingLogger.Start();
            payMethodChangedFlag |= paymethodType;
        }

        /// <summary>
        /// True only when every bit of paymethodType is present in the accumulated flag.
        /// </summary>
        bool IsPayMethodChanged(com.quavilor.tv.CSBilling.Core.PaymethodType paymethodType)
        {
            BillingLogger.Info("payMethodChangedFlag = " + payMethodChangedFlag.ToString()
                + ", paymethodType = " + paymethodType.ToString());
            return (payMethodChangedFlag & paymethodType) == paymethodType;
        }

        bool IsAnyPayMethodChanged()
        {
            BillingLogger.Info("payMethodChangedFlag = " + payMethodChangedFlag.ToString());
            return payMethodChangedFlag != com.quavilor.tv.CSBilling.Core.PaymethodType.None;
        }

        /// <summary>
        /// Icons and texts are fixed here. The card tiles' NavigateClassName and NavigateParameter
        /// are filled in PrepareGridVData, because they depend on which card type is supported.
        /// Tiles with an empty NavigateClassName are handled by dedicated click branches.
        /// </summary>
        private void InitButtons()
        {
            BillingLogger.Start();

            // The reset-PIN click branch navigates to ".BillingQRForSetupPINView" without a
            // parameter, so NavigateParameter here is not passed on by GridV_ItemClickEvent.
            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelResetPin = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_pin_setting",
                FocusIcon = "billing_icon_pin_setting",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_SET_UP_PAYMENT_PIN"),
                NavigateParameter = this.mainLayout
            };
            resetPinViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelResetPin);

            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelPaypalSignIn = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_logo_paypal",
                FocusIcon = "billing_logo_paypal",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_PAYPAL_SIGN_IN"),
                NavigateClassName = ".BillingPaypalLoginView"
            };
            paypalSignInViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelPaypalSignIn);

            // The sign-out tile never navigates by NavigateClassName; its click starts the
            // subscription check and the sign-out popup flow.
            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelPaypalSignOut = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_logo_paypal",
                FocusIcon = "billing_logo_paypal",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_PAYPAL_SIGN_OUT"),
                NavigateClassName = ""
            };
            paypalSignOutViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelPaypalSignOut);

            // Shared by the Korean card and general card sections of PrepareGridVData, which each
            // set its destination when they add it.
            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelAddCard = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_card_edit",
                FocusIcon = "billing_icon_card_edit",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_ADD_CREDIT_DEBIT_CARD")
            };
            addCardViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelAddCard);

            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelEditCard = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_card_edit",
                FocusIcon = "billing_icon_card_edit",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_EDIT_CREDIT_DEBIT_CARD_ABBR_40")
            };
            editCardViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelEditCard);

            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelDeleteCard = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_card_delete",
                FocusIcon = "billing_icon_card_delete",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_PAYMENT_DELETE_CREDIT_DEBIT_CARD"),
                NavigateClassName = "",
            };
            deleteCardViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelDeleteCard);


            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelCardManagement = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_card",
                FocusIcon = "billing_icon_card",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_CREDIT_DEBIT_CARD")
            };
            cardManagementViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelCardManagement);

            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelPromotionalCode = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_promotion_codes",
                FocusIcon = "billing_icon_promotion_codes",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_PAYMENT_PROMOTIONAL_CODES"),
                NavigateClassName = ".BillingPromotionCodesView"
            };
            promotionalCodeViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelPromotionalCode);

            // History and subscription both open ".BillingHistoryView" and differ only in
            // NavigateParameter. "1" is also what the subscription popup's GotoSubscriptions
            // branch passes.
            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelHistory = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_history",
                FocusIcon = "billing_icon_history",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_PURCHASE_HISTORY"),
                NavigateClassName = ".BillingHistoryView",
                NavigateParameter = "2"
            };
            historyViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelHistory);

            com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel modelSubscription = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemModel()
            {
                NormalIcon = "billing_icon_subscription",
                FocusIcon = "billing_icon_subscription",
                Sub1Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_PYMENT_WEBPORTAL_42704_STRING_47"),
                NavigateClassName = ".BillingHistoryView",
                NavigateParameter = "1"
            };
            subscriptionViewModel = new com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel(modelSubscription);
        }

        /// <summary>
        /// The SessionData copy survives navigation. The Back handler reads it as the initial entry
        /// point and resets it whenever it leaves this view.
        /// </summary>
        private void SetFromViewData(string fromViewID)
        {
            BillingLogger.Start();

            this.fromViewID = fromViewID;

            com.quavilor.tv.CSBilling.Core.SessionData.Instance.InitOrgFromViewIDInManagementPage = fromViewID;
        }

        /// <summary>
        /// Tile order is reset PIN, PayPal (sign-out if alive, else sign-in), Korean card (edit and
        /// delete if alive, else add), general card (management if any alive, else add),
        /// promotional codes, history. Example: PayPal supported and signed in, general card
        /// supported with none alive gives [resetPin, paypalSignOut, addCard, promotionalCode,
        /// history]. SetListFocusItemIndex relies on this order for index 1 and 2.
        /// </summary>
        private void PrepareGridVData(List<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel> list)
        {
            BillingLogger.Start();

            list.Add(resetPinViewModel);
            if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsSupport(com.quavilor.tv.CSBilling.Core.PaymethodType.PayPal))
            {
                com.quavilor.tv.CSBilling.Core.BillingPayMethodInfo paypalObj = com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.PayPal;
                if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsAlive(paypalObj?.PaymethodID))
                {
                    // Refreshed on every rebuild so the sign-out tile shows the currently
                    // signed-in PayPal subtitle.
                    paypalSignOutViewModel.Sub2Text = paypalObj?.GetSubTitle();
                    list.Add(paypalSignOutViewModel);
                }
                else
                {
                    list.Add(paypalSignInViewModel);
                }
            }

            if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsSupport(com.quavilor.tv.CSBilling.Core.PaymethodType.StoredKorCreditCard))
            {
                com.quavilor.tv.CSBilling.Core.BillingKorCreditCard kccObj = com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.KorCreditCard;
                if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsAlive(kccObj?.PaymethodID))
                {
                    editCardViewModel.Sub2Text = kccObj?.GetSubTitle();
                    deleteCardViewModel.Sub2Text = kccObj?.GetSubTitle();

                    list.Add(editCardViewModel);
                    list.Add(deleteCardViewModel);

                    editCardViewModel.NavigateClassName = kccObj?.GetRegisterPageViewID();
                    // true marks edit and false marks add. This is passed as Parameter1 to the
                    // registration view, and GridV_ItemClickEvent casts it to bool for
                    // ".BillingAddCardKoreaView".
                    editCardViewModel.NavigateParameter = true;
                    deleteCardViewModel.NavigateClassName = "";
                }
                else
                {
                    list.Add(addCardViewModel);
                    addCardViewModel.NavigateClassName = kccObj?.GetRegisterPageViewID();
                    addCardViewModel.NavigateParameter = false;
                }
            }

            if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsSupport(com.quavilor.tv.CSBilling.Core.PaymethodType.StoredCreditCard))
            {
                if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.AliveGCCList?.Count > 0)
                {
                    list.Add(cardManagementViewModel);
                }
                else
                {
                    list.Add(addCardViewModel);
                    // A CreditCardProcessType of "2" sends the add-card tile to the website-based
                    // view; any other value uses the TV-based view.
                    if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.CreditCardProcessType == "2")
                    {
                        addCardViewModel.NavigateClassName = ".BillingAddCardOnWebsiteView";
                    }
                    else
                    {
                        addCardViewModel.NavigateClassName = ".BillingAddCardOnTVView";
                    }

                    addCardViewModel.NavigateParameter = false;
                }
            }

            list.Add(promotionalCodeViewModel);
            list.Add(historyViewModel);
        }

        /// <summary>
        /// Returns early, without touching the flags, when the grid or its bridge is missing or
        /// empty. Example: back from ".BillingAddCardOnTVView" to ".BillingCircleEndView" with
        /// PayPal supported records Card and focuses index 2, the first card tile after reset PIN
        /// and PayPal.
        /// </summary>
        private void SetListFocusItemIndex()
        {
            BillingLogger.Info(" fromViewID: " + fromViewID);

            if (null == gridView || gridView.GetBridge() == null || gridView.GetBridge().GetItemCount(0) == 0)
            {
                return;
            }

            this.lastFocusObj = gridView;

            if ((fromViewID == ".BillingPaypalLoginView" && toViewID == ".BillingCircleEndView") || (fromViewID == ".BillingPaypalLogoutView" && isPopupPaymethodChanged))
            {
                AddChangedPayMethodFlag(com.quavilor.tv.CSBilling.Core.PaymethodType.PayPal);
                // Index 1 is the PayPal tile whenever PayPal is supported, because reset PIN is
                // added first.
                gridView.FocusItemIndex = 1;
            }

            else if ((fromViewID == ".BillingAddCardOnTVView" && toViewID == ".BillingCircleEndView")
                || (fromViewID == ".BillingAddCardOnWebsiteView" && toViewID == ".BillingCircleEndView")
                || (fromViewID == ".BillingAddCardKoreaAuthView" && toViewID == ".BillingCircleEndView")
                || (fromViewID == ".DeleteCardView" && isPopupPaymethodChanged))
            {
                // The delete tile exists only for the Korean card, so a deletion while that type
                // is supported is recorded as StoredKorCreditCard; the other add-card returns are
                // recorded as Card.
                if ((fromViewID == ".BillingAddCardKoreaAuthView" && toViewID == ".BillingCircleEndView") || (fromViewID == ".DeleteCardView" && com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsSupport(com.quavilor.tv.CSBilling.Core.PaymethodType.StoredKorCreditCard)))
                {
                    AddChangedPayMethodFlag(com.quavilor.tv.CSBilling.Core.PaymethodType.StoredKorCreditCard);
                }
                else
                {
                    AddChangedPayMethodFlag(com.quavilor.tv.CSBilling.Core.PaymethodType.Card);
                }

                if (fromViewID == ".DeleteCardView" && isPopupPaymethodChanged)
                {
                    BillingToastPopup.Instance.ShowView(com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_DELETED_SUCCESSFULLY_KR_ED"));
                }

                int focusItemIndex = 1;
                if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsSupport(com.quavilor.tv.CSBilling.Core.PaymethodType.PayPal))
                {
                    focusItemIndex = 2;
                }
                gridView.FocusItemIndex = focusItemIndex;
            }
            else
            {
                // Any other arrival focuses the first tile, reset PIN.
                gridView.FocusItemIndex = 0;
            }
        }

        /// <summary>
        /// Each grid unit is sized to the whole grid area. gridView is dereferenced without a null
        /// check, so callers must only reach this once the layout exists.
        /// </summary>
        private void UpdateListSize()
        {
            BillingLogger.Start();

            if (gridView.GetBridge() != null)
            {
                gridView.UnitSize = new UnitSize(gridView.GetGridVWidth(), gridView.GetGridVHeight());
                gridView.MaximumUnitSize = new UnitSize(gridView.GetGridVWidth(), gridView.GetGridVHeight());
                gridView.SetScrollBarEnable();
                gridView.UpdateLayout();
                contentBackgroundLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Builds the popup body as a heading followed by one subscription name per line. For names
        /// ["A","B"] the body is the heading text + "\nA\nB".
        /// </summary>
        private void ShowSubScriptionPopup()
        {
            BillingLogger.Start();

            subscriptionListPopup = new SubscriptionListPopup();
            subscriptionListPopup.PopupBackEvent += this.SubscriptionListPopup_OnButtonClickEvent;

            string subscriptionList = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_BILLING_SUBSCRIPTION_LIST");
            for (int i = 0; i < viewModel.SubscriptionNameList.Count; i++)
            {
                subscriptionList += ("\n" + viewModel.SubscriptionNameList[i].ToString());
            }

            subscriptionListPopup.ShowPopup(com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_INFORMATION_KR_AENNAE"),
            com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_BILLING_CBMAR_NOT_SIGN_PAYPAL_MSG"),
            subscriptionList, viewModel.FeedbackReturnMode);
        }

        /// <summary>
        /// Detaches itself before hiding, so the handler runs once per popup. GotoSubscriptions
        /// opens history with parameter "1" and keeps the grid as the last focus; any other back
        /// type just refocuses the grid.
        /// </summary>
        private void SubscriptionListPopup_OnButtonClickEvent(object o, SubscriptionListPopupBackEventArgs e)
        {
            BillingLogger.Start();

            subscriptionListPopup.PopupBackEvent -= this.SubscriptionListPopup_OnButtonClickEvent;
            subscriptionListPopup.HidePopup();

            if (e.BackType == SubscriptionListPopupBackEventType.GotoSubscriptions)
            {
                lastFocusObj = gridView;
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_POPUP_PAYPAL_SIGNOUT_YES_SHOW);
                NavigateFromManagement(".BillingHistoryView", "1");
            }
            else
            {
                // back to managment view
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(gridView);
            }
        }

        /// <summary>
        /// Result of the request started by clicking the sign-out tile. On the Status "100000"
        /// branch, a card that subscriptions still depend on leads to the subscription list popup,
        /// and otherwise to the sign-out confirmation. Any other status shows the view model's
        /// result popup.
        /// </summary>
        private void OnShowSubscriptionNameListPopupReady(object obj)
        {
            BillingLogger.Start();

            StopLoading();

            this.lastFocusObj = gridView;
            if (viewModel.Status == "100000")
            {
                if (this.viewModel.IsUnDeletableCardAsUsedForSubscription)
                {
                    ShowSubScriptionPopup();
                }
                else
                {
                    ShowPopup(com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("IDWS_MOIP_POPUP_EXIT_SIGN_OUT"),
                     com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_TV_SID_DO_YOU_WANT_TO_SIGN_OUT"),
                     com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("IDWS_MOIP_POPUP_EXIT_SIGN_OUT"),
                     com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_CANCEL"),
                     (int)PopupBackEventType.Button2Click,
                     "N");
                    // popup is the instance just created by ShowPopup in the base view, so the
                    // handler must be attached after that call.
                    popup.PopupBackEvent += this.SignOutPopup_OnButtonClickEvent;

                    com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_POPUP_SIGNOUT_SHOW);
                }
            }
            else
            {
                ShowPopup(viewModel.ResultTitle,
                   viewModel.Result,
                   com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                   viewModel.FeedbackReturnMode,
                   true,
                   viewModel.PopUpTitleYN);
                popup.PopupBackEvent += this.CommonPopup_OnButtonClickEvent;
            }
        }

        /// <summary>
        /// The focus index is set first so the clicked tile is focused on return. Tiles are matched
        /// by reference: reset PIN, sign-out, delete and card management have their own branches,
        /// and every other tile sends a KPI event where one applies and navigates with its own
        /// NavigateClassName and NavigateParameter.
        /// </summary>
        private void GridV_ItemClickEvent(object sender, _ItemClickEventArgs e)
        {
            BillingLogger.Info($"GroupIndex: {e.GroupIndex}, ItemIndex: {e.ItemIndex}");
            this.gridView.FocusItemIndex = e.ItemIndex;

            if (listBridge.GetData(e.ItemIndex) == resetPinViewModel)
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_PAYMENT_PIN_SETTING_SHOW);
                NavigateFromManagement(".BillingQRForSetupPINView");
            }
            else if (listBridge.GetData(e.ItemIndex) == paypalSignOutViewModel)
            {
                PlayLoading();
                viewModel.ShowSubscriptionNameListPopup();
            }
            else if (listBridge.GetData(e.ItemIndex) == deleteCardViewModel)
            {
                ShowPopup(com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("SID_DELETE"),
                     com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_BILLING_DELETE_THIS_CARD"),
                     com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("SID_DELETE"),
                     com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_SID_CANCEL"),
                     (int)PopupBackEventType.Button2Click,
                     "Y");
                popup.PopupBackEvent += this.DeleteCCPopup_OnButtonClickEvent;

                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_SAVEDKCC_DELETE_CARD_SHOW);
            }
            else if (listBridge.GetData(e.ItemIndex) == cardManagementViewModel)
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_CARD_MANAGEMENT_SHOW);
                NavigateFromManagement(".BillingCardManagementView");
            }
            else
            {
                // Sign-in, add card, edit card, promotional codes and history all land here.
                com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel itemViewModel = listBridge.GetData(e.ItemIndex);
                if (itemViewModel == null)
                {
                    BillingLogger.Err("itemViewModel is null!!!");
                    return;
                }

                BillingLogger.Info($"NavigateClassName: {itemViewModel.NavigateClassName}, NavigateParameter: {itemViewModel.NavigateParameter}");
                if (itemViewModel.NavigateClassName == ".BillingAddCardKoreaView")
                {
                    // The cast relies on PrepareGridVData having stored a bool, and only true
                    // (edit) is logged as the edit KPI.
                    if ((bool)itemViewModel.NavigateParameter)
                    {
                        com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_EDITKCC_SHOW);
                    }
                }
                else if (itemViewModel == editCardViewModel)
                {
                    com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_EDITKCC_SHOW);
                }
                else if (itemViewModel == historyViewModel)
                {
                    com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_PURCHASE_HISTORY_SHOW);
                }
                else if (itemViewModel == subscriptionViewModel)
                {
                    com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_POPUP_PAYPAL_SIGNOUT_YES_SHOW);
                }
                else if (itemViewModel == promotionalCodeViewModel)
                {
                    com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_PROMO_CODE_SHOW);
                }
                else if (itemViewModel == addCardViewModel)
                {
                    com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_MENU_ADD_CARD_SHOW);
                }

                // An add-card or edit-card tile whose NavigateClassName was never set would
                // navigate with a null destination.
                NavigateFromManagement(itemViewModel.NavigateClassName, itemViewModel.NavigateParameter);
            }
        }

        /// <summary>
        /// On ItemFocused, param[1] and param[3] carry the group and item indices, with -1 meaning
        /// no item, and data[1] is the focused tile. TTS reads the checkout URL guide and then the
        /// tile. FirstListItemEnter delegates to the grid's own first-enter TTS.
        /// </summary>
        private void OnGridVListEvent(object sender, _ListEventArgs e)
        {
            BillingLogger.Info($"e.EventType: {e.EventType}");
            var grid = sender as BillingGridV;
            if (grid is not null)
            {
                if (e.EventType == ListBase.ListEventType.ItemFocused)
                {
                    int groupIndex = e.param[1];
                    int itemIndex = e.param[3];
                    if (groupIndex != -1 && itemIndex != -1)
                    {
                        var itemView = (e.data as object[])[1] as ManagementTile;
                        if (itemView is not null)
                        {
                            string text = "";
                            text = com.quavilor.tv.CSBilling.Core.TtsUtil.ConcatTtsText(text, UIUtil.GetCheckOutURLGuide());
                            text = com.quavilor.tv.CSBilling.Core.TtsUtil.ConcatTtsText(text, itemView.Tile_Tts());
                            com.quavilor.tv.CSBilling.Core.TtsWrapper.Instance.Play(text);
                        }
                    }
                }
                else if (e.EventType == ListBase.ListEventType.FirstListItemEnter)
                {
                    grid.TtsForFirstEnterGridV();
                }
            }
        }

        /// <summary>
        /// Handles only the Back key going down. Returning true consumes it, and returning false
        /// lets other handlers run. In deep-link mode the accumulated return data is published and
        /// the key is left unconsumed.
        /// </summary>
        private bool GridV_OnKeyEvent(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info($"KeyPressedName: {e.Key.KeyPressedName}, KeyState: {e.Key.State}");

            if (e.Key.State == Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                if (com.quavilor.tv.CSBilling.Core.BillingReturnDataManager.Instance.IsDeepLink)
                {
                    com.quavilor.tv.CSBilling.Core.BillingReturnDataManager.Instance.DeepLinkReturnData = this.deepLinkReturnData;
                    return false;
                }
                else
                {
                    com.quavilor.tv.CSBilling.Core.BillingPayMethodInfo currPayMethodObj = com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.CurrentPayMethodInfo;
                    bool isPurchaseViewInStack = Router.Instance.IsPurchaseViewInStack();

                    BillingLogger.Info($"currPayMethodObj: {currPayMethodObj}, isPurchaseViewInStack: {isPurchaseViewInStack}");

                    string initialEntryPointView = com.quavilor.tv.CSBilling.Core.SessionData.Instance.InitOrgFromViewIDInManagementPage;
                    bool isAnyPayMethodChanged = IsAnyPayMethodChanged();

                    BillingLogger.Info($"initialEntryPointView: {initialEntryPointView}, isPaymentInfosUpdated: {isPaymentInfosUpdated}, " +
                        $"IsAnyPayMethodChanged: {isAnyPayMethodChanged}");

                    // When a purchase view is in the router stack and pay methods changed, the
                    // flow depends on the current pay method. If its type changed and it is alive,
                    // the view goes to the purchase view with its ID. If it changed but is not
                    // alive, it refetches with isLeaveReady so ExecuteNavigate picks the
                    // destination. If its own type did not change, it goes back. Example: a card
                    // was added, the current method is Card and alive, so navigation goes to
                    // ".BillingPurchaseView" with that card's ID.
                    if (isPurchaseViewInStack && (isPaymentInfosUpdated || isAnyPayMethodChanged))
                    {
                        // Assumes CurrentPayMethodInfo is non-null whenever a purchase view is in
                        // the stack.
                        if (IsPayMethodChanged(currPayMethodObj.GetPayMethodType()))
                        {
                            BillingLogger.Info("pay method changed");
                            if (currPayMethodObj.IsAlive())
                            {
                                BillingLogger.Info("alive method");
                                com.quavilor.tv.CSBilling.Core.SessionData.Instance.ResetInitOrgFromViewIDInManagementPage();
                                NavigateToLeave(".BillingPurchaseView", currPayMethodObj.PaymethodID);
                            }
                            else
                            {
                                BillingLogger.Info("no alive method, leave");
                                isLeaveReady = true;
                                UpdateGridViewData();
                            }
                        }
                        else
                        {
                            BillingLogger.Info("router back");
                            com.quavilor.tv.CSBilling.Core.SessionData.Instance.ResetInitOrgFromViewIDInManagementPage();
                            Router.Instance.Back();
                        }
                    }
                    else if (isPurchaseViewInStack && isBenefitsChanged)
                    {
                        BillingLogger.Info("Benefits Changed");
                        com.quavilor.tv.CSBilling.Core.SessionData.Instance.ResetInitOrgFromViewIDInManagementPage();
                        NavigateToLeave(".BillingPurchaseView", com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID);
                    }
                    else if ((initialEntryPointView == ".BillingPaypalLoginView" && IsPayMethodChanged(com.quavilor.tv.CSBilling.Core.PaymethodType.PayPal))
                        || (((initialEntryPointView == ".BillingAddCardKoreaView") || (initialEntryPointView == ".BillingAddCardKoreaAuthView"))
                            && IsPayMethodChanged(com.quavilor.tv.CSBilling.Core.PaymethodType.StoredKorCreditCard)))
                    {
                        isLeaveReady = true;
                        UpdateGridViewData();
                    }
                    else if (initialEntryPointView == ".BillingAddCardOnWebsiteView" && IsPayMethodChanged(com.quavilor.tv.CSBilling.Core.PaymethodType.StoredCreditCard))
                    {
                        if (currPayMethodObj.IsAlive())
                        {
                            com.quavilor.tv.CSBilling.Core.SessionData.Instance.ResetInitOrgFromViewIDInManagementPage();
                            Router.Instance.Back();
                        }
                        else
                        {
                            isLeaveReady = true;
                            UpdateGridViewData();
                        }
                    }
                    else
                    {
                        BillingLogger.Info("other case, router back");
                        com.quavilor.tv.CSBilling.Core.SessionData.Instance.ResetInitOrgFromViewIDInManagementPage();
                        Router.Instance.Back();
                    }
                    // Every non-deep-link Back press is consumed here, whichever branch ran.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Exactly one alive pay method leads to the purchase view with its ID. No alive method and
        /// exactly one selectable method leads to that method's registration view. Any other
        /// combination opens the pay method selection view. Example: 0 alive, 1 selectable opens
        /// the registration view.
        /// </summary>
        private static void ExecuteNavigate()
        {
            BillingLogger.Info($"IsExistAlivePayMethod = {com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsExistAlivePayMethod}, " +
               $"NumberOfAlivePayMethod = {com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.NumberOfAlivePayMethod}, " +
               $"NumberOfSelectablePaymentMethod= {com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.NumberOfSelectablePaymentMethod}");

            if (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsExistAlivePayMethod
                && (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.NumberOfAlivePayMethod == 1))
            {
                com.quavilor.tv.CSBilling.Core.BillingPayMethodInfo currPayMethodObj = com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.OnlyAlivePayMethodInfo;
                NavigateToLeave(".BillingPurchaseView", currPayMethodObj?.PaymethodID);
            }
            else if (!com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.IsExistAlivePayMethod
                && (com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.NumberOfSelectablePaymentMethod == 1))
            {
                NavigateToLeave(com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.OnlySupportPayMethodInfo?.GetRegisterPageViewID());
            }
            else
            {
                NavigateToLeave(".BillingPaymentMethodView");
            }
        }

        /// <summary>
        /// Unlike NavigateFromManagement, this sets an empty FromViewID, StackLevel 1 and
        /// ClearLevel 999.
        /// </summary>
        private static void NavigateToLeave(string toViewId, object parameter = null)
        {
            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.FromViewID = "";
            navigateInfo.ToViewID = toViewId;
            navigateInfo.Parameter1 = parameter;
            navigateInfo.StackLevel = 1;
            navigateInfo.ClearLevel = 999;

            Router.Instance.Navigate(navigateInfo);
        }

        /// <summary>
        /// FromViewID ".BillingManagementView" identifies this screen to the destination, together
        /// with StackLevel 11.
        /// </summary>
        private static void NavigateFromManagement(string toViewId, object parameter = null)
        {
            NavigateInfo navigateInfo = new NavigateInfo();
            navigateInfo.StackLevel = 11;
            navigateInfo.FromViewID = ".BillingManagementView";
            navigateInfo.ToViewID = toViewId;
            navigateInfo.Parameter1 = parameter;

            Router.Instance.Navigate(navigateInfo);
        }

        /// <summary>
        /// Stops the loading that UpdateGridViewData started. On the Status "100000" branch it
        /// updates the payment-info flag, then either leaves when isLeaveReady is set or rebuilds
        /// the grid. Any other status shows an error popup.
        /// </summary>
        private void OnGetPaymentInfoDataReady(object obj)
        {
            BillingLogger.Start();
            StopLoading();

            if ("100000" == viewModel.Status)
            {
                if (isFromSSO)
                {
                    isPaymentInfosUpdated = false;
                }
                else
                {
                    // This view is itself subscribed to this broadcast, so OnPaymentInfosUpdated
                    // also receives it with the ".BillingManagementView" payload.
                    com.quavilor.tv.CSBilling.Core.EventMediator.Trigger("EVENT_PAYMENTINFOS_UPDATED", ".BillingManagementView");
                }

                // Leaves before ShowGridV, so renderComplete stays false and the grid is not
                // rebuilt.
                if (isLeaveReady)
                {
                    com.quavilor.tv.CSBilling.Core.SessionData.Instance.ResetInitOrgFromViewIDInManagementPage();
                    ExecuteNavigate();
                    return;
                }

                ShowGridV();
                renderComplete = true;
            }
            else
            {
                BillingLogger.Err("GetPaymentInfo Error:" + viewModel.Status + "(ErrCode)");
                // The popup uses the Closed back type. CommonPopup_OnButtonClickEvent then
                // refocuses the grid, or goes back if no grid exists.
                ShowPopup(viewModel.ResultTitle,
                    viewModel.Result,
                    com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_TV_SID_OK"), // Return button
                    (int)PopupBackEventType.Closed,
                    true,
                    viewModel.PopUpTitleYN
                    );
                popup.PopupBackEvent += this.CommonPopup_OnButtonClickEvent;
            }
        }

        /// <summary>
        /// Shared by all error popups. It detaches itself before hiding so one popup's handler does
        /// not fire again for the next popup.
        /// </summary>
        private void CommonPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            popup.PopupBackEvent -= this.CommonPopup_OnButtonClickEvent;
            HidePopup();

            if (gridView != null)
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(gridView);
            }
            else
            {
                Router.Instance.Back();
            }
        }

        /// <summary>
        /// Button1 is the sign-out button. The one-shot delete handler is registered before
        /// DeletePaymethodAuth is called, so the result event has a listener when it fires.
        /// </summary>
        private void SignOutPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            popup.PopupBackEvent -= this.SignOutPopup_OnButtonClickEvent;
            HidePopup();
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_POPUP_PAYPAL_SIGNOUT_YES);
                com.quavilor.tv.CSBilling.Core.EventMediator.OnlyOn(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_DATA_READY", viewID), OnSignOutDataReady);

                PlayLoading();
                viewModel.DeletePaymethodAuth(com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.PayPal?.PaymethodID);
            }
            else
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_POPUP_PAYPAL_SIGNOUT_NO);
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(gridView);
            }
        }

        /// <summary>
        /// Detaches first, because OnDeleteCCDataReady uses the same event name. On the Status
        /// "100000" branch it fakes the ".BillingPaypalLogoutView" origin, so the refetch focuses
        /// the PayPal tile and records a PayPal change; loading keeps playing until
        /// OnGetPaymentInfoDataReady stops it. On failure it shows the subscription popup if one is
        /// needed, or otherwise the result popup.
        /// </summary>
        private void OnSignOutDataReady(object obj)
        {
            BillingLogger.Start();
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_DATA_READY", viewID),
                OnSignOutDataReady);
            if ("100000" == viewModel.Status)
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_SAVEDPP_SIGN_OUT_SUCCESS);
                this.fromViewID = ".BillingPaypalLogoutView";
                this.isPopupPaymethodChanged = true;
                UpdateGridViewData();
            }
            else
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_SAVEDPP_SIGN_OUT_FAIL);
                StopLoading();
                this.lastFocusObj = gridView;
                if (viewModel.IsNeedToShowSubscriptionNameListPopup && this.viewModel.IsUnDeletableCardAsUsedForSubscription)
                {
                    ShowSubScriptionPopup();
                }
                else
                {
                    BillingLogger.Err("SignOutData Error:" + viewModel.Status + "(ErrCode)");
                    ShowPopup(viewModel.ResultTitle,
                        viewModel.Result,
                        com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_TV_SID_OK"), // Return button
                        viewModel.FeedbackReturnMode,
                        true,
                        viewModel.PopUpTitleYN
                        );
                    popup.PopupBackEvent += this.CommonPopup_OnButtonClickEvent;
                }
            }
        }

        /// <summary>
        /// Button1 is the delete button. The handler is registered before the delete request for
        /// the Korean card's PaymethodID is sent.
        /// </summary>
        private void DeleteCCPopup_OnButtonClickEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            popup.PopupBackEvent -= this.DeleteCCPopup_OnButtonClickEvent;
            HidePopup();
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_SAVEDKCC_DELETE_CARD_DELETE_YES);
                com.quavilor.tv.CSBilling.Core.EventMediator.OnlyOn(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_DATA_READY", viewID),
                    OnDeleteCCDataReady);
                viewModel.DeletePaymethodAuth(com.quavilor.tv.CSBilling.Core.PaymentManager.Instance.KorCreditCard?.PaymethodID);

                PlayLoading();
            }
            else
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_SAVEDKCC_DELETE_CARD_DELETE_NO);
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(gridView);
            }
        }

        /// <summary>
        /// On the Status "100000" branch the ".DeleteCardView" origin makes the refetch show a
        /// deletion toast, record the card change and focus the first card tile. Any other status
        /// stops loading and shows the result popup.
        /// </summary>
        private void OnDeleteCCDataReady(object obj)
        {
            BillingLogger.Start();
            com.quavilor.tv.CSBilling.Core.EventMediator.Remove(com.quavilor.tv.CSBilling.Core.BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_DATA_READY", viewID),
                OnDeleteCCDataReady);
            if ("100000" == viewModel.Status)
            {
                com.quavilor.tv.CSBilling.Core.BillingKPILog.Instance.SendEventLog(com.quavilor.tv.CSBilling.Core.BLKPIEventCategory.BL_PPMS_SAVEDKCC_SIGN_OUT_SUCCESS);
                this.fromViewID = ".DeleteCardView";
                this.isPopupPaymethodChanged = true;
                UpdateGridViewData();
            }
            else
            {
                StopLoading();
                BillingLogger.Err("nDeleteCCData Error:" + viewModel.Status + "(ErrCode)");
                ShowPopup(viewModel.ResultTitle,
                    viewModel.Result,
                    com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("COM_TV_SID_OK"), // Return button
                    viewModel.FeedbackReturnMode,
                    true,
                    viewModel.PopUpTitleYN
                    );
                popup.PopupBackEvent += this.CommonPopup_OnButtonClickEvent;
            }
        }

        /// <summary>
        /// The render object owns the title, subtitles, background and grid, and these fields only
        /// alias them. The bridge starts empty and is filled by ShowGridV. Grid handlers attached
        /// here are detached in DestroyMainLayout.
        /// </summary>
        protected override void RenderMainLayout()
        {
            BillingLogger.Start();

            this.render = new ManagementRender(LayoutTypes.LinearLayoutColumn);
            this.render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            this.render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            this.title = this.render.title;
            this.subtitle1 = this.render.subtitle1;
            this.subtitle2 = this.render.subtitle2;
            this.contentBackgroundLayout = this.render.contentBackgroundLayout;
            this.KnoxLayout = this.render.KnoxLayout;
            this.gridView = this.render.gridView;
            List<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel> modelList = new List<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel>();
            listBridge = new BillingListBridge<com.quavilor.tv.CSBilling.Core.BillingPaymentInfoItemViewModel, ManagementTile>(modelList, OSDDefines.PAYMENT_INFO_GRIDV_ITEM_W, OSDDefines.PAYMENT_INFO_GRIDV_ITEM_H);
            this.gridView.SetBridge(listBridge);
            this.gridView.KeyEvent += GridV_OnKeyEvent;
            this.gridView.ItemClickEvent += GridV_ItemClickEvent;
            this.gridView.ListEvent += OnGridVListEvent;

            title.Text = com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_PAYMENT_INFO");
            subtitle1.Text = UIUtil.GetCheckOutURLGuide();
            subtitle2.Text = string.Format(com.quavilor.tv.CSBilling.Core.CommonReosurce.GetTextResource("TV_SID_MIX_VERSION_NO_COLON"), "3.5");

            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        /// <summary>
        /// Grid handlers are detached before the render that owns the grid is removed and disposed.
        /// </summary>
        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();

            if (gridView != null)
            {
                listBridge = null;

                gridView.KeyEvent -= GridV_OnKeyEvent;
                gridView.ItemClickEvent -= GridV_ItemClickEvent;
                gridView.ListEvent -= OnGridVListEvent;
            }

            if (render != null)
            {
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        private string TtsPrepareFirstEnterText()
        {
            string text = "";
            text = com.quavilor.tv.CSBilling.Core.TtsUtil.ConcatTtsText(text, this.title.Text);
            text = com.quavilor.tv.CSBilling.Core.TtsUtil.ConcatTtsText(text, this.subtitle1.Text);
            text = com.quavilor.tv.CSBilling.Core.TtsUtil.ConcatTtsText(text, this.subtitle2.Text);

            return text;
        }

        /// <summary>
        /// Shows loading and marks rendering incomplete, then asks the view model for pay methods.
        /// The result arrives through OnGetPaymentInfoDataReady via the per-view ready event.
        /// </summary>
        private void UpdateGridViewData()
        {
            BillingLogger.Start();
            PlayLoading();
            this.renderComplete = false;
            viewModel.GetPayMethod();
        }

        /// <summary>
        /// Resizes the grid before the base class handles the rotation.
        /// </summary>
        public override void OnRotationChanged()
        {
            BillingLogger.Start();
            UpdateView();
            base.OnRotationChanged();
        }

        public override void UpdateView()
        {
            BillingLogger.Start();
            UpdateListSize();
        }

        /// <summary>
        /// If the last fetch never finished rendering, the fetch is repeated with loading shown;
        /// otherwise the base class handles the reconnect.
        /// </summary>
        public override void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start();
            if (this.renderComplete == false)
            {
                PlayLoading();
                viewModel.GetPayMethod();
            }
            else
            {
                base.OnNetworkTryConnectSuccess();
            }
        }
    }
}
