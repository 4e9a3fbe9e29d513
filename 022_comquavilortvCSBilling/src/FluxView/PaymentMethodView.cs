/*
 * Shows the user's payment methods as tiles in a grid and sends the chosen method to the purchase
 * view, to the QR add-payment view, or to an information popup. The constructor creates the view
 * model and analytics helper and subscribes to two mediator events. _RenderView then builds the
 * layout, the grid and its list bridge. ShowView either shows the list from current data or, when
 * returning from the QR view with the refresh flag set, fetches payment methods and waits for the
 * data-ready event to show it. The grid, the bridge, lastFocusObj and the base popup are shared by
 * the handlers, and _DestroyView unsubscribes before it disposes anything.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;
using System.Linq;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class PaymentMethodView : FluxBaseView
    {
        /// <summary>
        /// Owned by this view: created with viewID in the constructor, then disposed and set to
        /// null in _DestroyView.
        /// </summary>
        private BillingPaymentMethodViewModel viewModel;
        private readonly BillingGASupportPage supportGA;
        private PaymentMethodRender render;
        private BillingTextBox title;
        private BillingTextBox subtitle1;

        /// <summary>
        /// Adapts item view models to PayMethodTile tiles for the grid; ShowGridList refills it
        /// through ResetData.
        /// </summary>
        private BillingListBridge<BillingPaymentInfoItemViewModel, PayMethodTile> listBridge;

        private BillingGridV gridView;
        private BillingLayout contentBackgroundLayout;

        /// <summary>
        /// Read from Parameter1 at render time; ShowView clears it after one refetch so the refresh
        /// happens only once.
        /// </summary>
        private bool isNeedUpdated = false;

        public PaymentMethodView() : base()
        {
            BillingLogger.Info("ID: " + viewID);
            viewModel = new BillingPaymentMethodViewModel(viewID);
            supportGA = new BillingGASupportPage("SELECTMETHOD_Billing", "SELECTMETHOD_Billing", "SELECTMETHOD", "SELECTMETHOD");

            SetEventMediator();
        }

		private void SetEventMediator()
        {
            EventMediator.On("EVENT_PAYMENTINFOS_UPDATED", OnPaymentInfosUpdated);
            // The data-ready event name is made unique with viewID, so only the fetch started by
            // this instance calls OnGetPayMethodDataReady.
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_DATA_READY", viewID), OnGetPayMethodDataReady);
        }

        private void UnSetEventMediator()
        {
            EventMediator.Remove("EVENT_PAYMENTINFOS_UPDATED", OnPaymentInfosUpdated);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_DATA_READY", viewID), OnGetPayMethodDataReady);
        }

        /// <summary>
        /// Runs after ShowView's GetPayMethod call finishes. Only a Status of exactly "100000"
        /// leads to the list; any other value shows the view model's result popup.
        /// </summary>
        private void OnGetPayMethodDataReady(object obj)
        {
            BillingLogger.Info("Status: " + viewModel.Status);
            StopLoading(false);
            if (viewModel.Status == "100000")
            {
                ShowGridList();
            }
            else
            {
                BillingLogger.Info("Error code");
                ShowPopup(viewModel.ResultTitle, viewModel.Result, CommonReosurce.GetTextResource("COM_TV_SID_OK", null), (int)PopupButtonType.PopupOk, true, viewModel.PopUpTitleYN);
                popup.PopupBackEvent += Popup_OnBackEvent;
            }
        }

        /// <summary>
        /// Any back type (key or OK button) closes the popup and routes back, so after a failed
        /// fetch the list is never shown.
        /// </summary>
        private void Popup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            HidePopup(true);
            Router.Instance.Back(false);
        }

        private void OnPaymentInfosUpdated(object obj)
        {
            BillingLogger.Start();
            // Moves grid focus back to the first tile whenever payment infos change.
            gridView.FocusItemIndex = 0;
        }
            
        protected override void _RenderView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();

            // When present, Parameter1 must hold a boxed bool, because the unboxing cast throws
            // for any other type.
            if (navigateInfo.Parameter1 != null)
            {
                isNeedUpdated = (bool)navigateInfo.Parameter1;
            }
            RenderMainLayout();
            // The grid becomes the focus target used later by ShowGridList and the zip-code popup
            // handler.
            lastFocusObj = gridView;
            renderComplete = true;
            supportGA.TrackPageView();
        }

        protected override void _DestroyView(NavigateInfo navigateInfo)
        {
            BillingLogger.Start();

            // Unsubscribing before the view model is disposed and nulled keeps mediator events
            // from reaching it afterwards.
            UnSetEventMediator();
            viewModel.Dispose();
            viewModel = null;

            DestroyMainLayout();
        }

        public override void ShowView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();

            // Example: coming back from ".BillingQRForPaymentView" with isNeedUpdated true starts
            // loading, calls GetPayMethod and returns. The list then appears in
            // OnGetPayMethodDataReady. A null navigateInfo, another origin or a false flag shows
            // the list at once.
            if (navigateInfo?.FromViewID == ".BillingQRForPaymentView" && isNeedUpdated)
            {
                PlayLoading();
                viewModel.GetPayMethod();
                isNeedUpdated = false;

                return;
            }

            ShowGridList();
        }

        private void ShowGridList()
        {
            BillingLogger.Start();
            // OfType keeps only BillingPaymentInfoItemViewModel entries, so items of other types
            // never reach the bridge.
            viewModel.PrepareLinearViewData();

            listBridge.ResetData(viewModel.ItemViewModelList.OfType<BillingPaymentInfoItemViewModel>().ToList());
            // Sizing, first-enter TTS and focus run only when the grid exists. The main layout is
            // shown in either case.
            if (null != gridView)
            {
                lastFocusObj = gridView;
                UpdateListSizePosition();
                string ttsText = TtsPrepareFirstEnterText();

                TtsSetFirstEnterText(ttsText);
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
            ShowMainLayout();
        }

        public override void HideView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start();
            HideMainLayout();
        }

        private void UpdateListSizePosition()
        {
            BillingLogger.Start();

            // Sizing waits until a bridge is attached. Both unit size and maximum unit size equal
            // the grid's own width and height, so one unit spans the whole grid area.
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
        /// Steps in order: stop if no item sits at the index, focus it, send analytics and KPI
        /// logs, then pick the route. Unit group or pay-method types whose user is known not to be
        /// a pay user get a popup. A live method gets the zip-code check and then the purchase
        /// view. A method that is not live goes to the QR view.
        /// </summary>
        private void GridV_OnItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            BillingLogger.Info($"Focus group index: {e.GroupIndex}, item index: {e.ItemIndex}");

            BillingPaymentInfoItemViewModel itemViewModel = listBridge.GetData(e.ItemIndex);
            if (itemViewModel == null)
            {
                BillingLogger.Err("itemViewModel is null!!!");
                return;
            }

            gridView.FocusItemIndex = e.ItemIndex;

            supportGA.TrackEvent(itemViewModel.GoogleanalyticsEventLabel);
            BillingKPILog.Instance.SendEventLog(itemViewModel.KPILogTag);
            // For an unknown PaymethodID the null-conditional yields null, and Equals with null is
            // false, so the account check is skipped.
            if (Equals(PaymentManager.Instance.GetPayMethodInfo(itemViewModel.PaymethodID)?.GetPayMethodType(),
                    PaymethodType.UNIT_GROUP)
                || Equals(PaymentManager.Instance.GetPayMethodInfo(itemViewModel.PaymethodID)?.GetPayMethodType(),
                    PaymethodType.UNIT_QUAVILOR_PAY))
            {
                var quavilorPay = PaymentManager.Instance.QuavilorPay;

                // A null QuavilorPay also falls through. Only a known non-user gets the mismatch
                // popup, and it stops any navigation.
                if (quavilorPay != null && !quavilorPay.IsQuavilorPayUser)
                {
                    string title = CommonReosurce.GetTextResource("COM_SID_INFORMATION_KR_AENNAE");

                    var messageFormat = CommonReosurce.GetTextResource("TV_SID_BILLING_MIX_ACCOUNT_WITH_QUAVILOR_ACCOUNT");

                    var message1 = TVStatusGetter.Instance.GetSSOAccount();
                    // The same text resource fills both placeholders. The final message puts the
                    // SSO account on the first line and this text on the second.
                    var message2 = string.Format(messageFormat,
                        CommonReosurce.GetTextResource(
                            "TV_SID_BILLING_QUAVILOR_PAY"),
                        CommonReosurce.GetTextResource("TV_SID_BILLING_QUAVILOR_PAY")
                    );
                    string message = message1 + "\n" + message2;

                    ShowPopup(title, message, CommonReosurce.GetTextResource("COM_TV_SID_OK"),
                        1, true, "Y");
                    // The lambda closes the popup and stays on the list. The populated flag is
                    // true for Button1Click, false for BackKey and untouched for other types,
                    // while the close-popup KPI log is sent in every case.
                    popup.PopupBackEvent += (object o, PopupBackEventArgs args) =>
                    {
                        HidePopup(true);
                        if (args.BackType == PopupBackEventType.BackKey)
                        {
                            BillingKPILog.Instance.SetFieldPopulated(false);
                        }
                        else if (args.BackType == PopupBackEventType.Button1Click)
                        {
                            BillingKPILog.Instance.SetFieldPopulated(true);
                        }

                        BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.KPI_CLOSE_POPUP);
                    };
                    return;
                }
            }


            if (itemViewModel.IsAlive)
            {
                // Placeholders are replaced with literal Replace calls, not string.Format, so {0}
                // becomes the account title and {1} becomes the tab name.
                if (PaymentManager.Instance.IsNotExistZipCode(itemViewModel.PaymethodID))
                {
                    string title = CommonReosurce.GetTextResource("COM_TV_SID_MY_ACCOUNT");
                    string tab = CommonReosurce.GetTextResource("TV_SID_PAYMENT_INFO");
                    string message = CommonReosurce.GetTextResource("TV_SID_BILLING_CAAPR_ZIP_INFO_MISSING_PLZ_MSG").Replace("{0}", title);
                    message = message.Replace("{1}", tab);

                    ShowPopup(CommonReosurce.GetTextResource("COM_SID_INFORMATION_KR_AENNAE"), message, CommonReosurce.GetTextResource("COM_TV_SID_OK"), 1, true, "Y");
                    popup.PopupBackEvent += MissingZipCodePopupBackEvent;
                    return;
                }

                NavigateInfo info = new NavigateInfo();
                // Only the purchase route sets ClearLevel, and it passes the chosen PaymethodID on
                // in Parameter1.
                info.ClearLevel = 1;
                info.FromViewID = ".BillingPaymentMethodView";
                info.ToViewID = ".BillingPurchaseView";
                info.Parameter1 = itemViewModel.PaymethodID;
                Router.Instance.Navigate(info);
            }
            else
            {
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.KPI_ADD_PM_MOVE_TO_QR);

                NavigateInfo info = new NavigateInfo();
                info.FromViewID = ".BillingPaymentMethodView";
                info.ToViewID = ".BillingQRForPaymentView";
                // This true value is the one that sets isNeedUpdated when the QR view navigates
                // back here.
                info.Parameter1 = true;
                Router.Instance.Navigate(info);
            }
        }

        private void OnGridVListEvent(object sender, ListBase.ListEventArgs e)
        {
            BillingLogger.Info($"e.EventType: {e.EventType}");
            BillingGridV gridV = sender as BillingGridV;
            if (gridV is not null)
            {
                if (e.EventType == ListBase.ListEventType.ItemFocused)
                {
                    // The event params hold the group index at position 1 and the item index at
                    // position 3, and -1 in either means no tile is focused. The tile itself is
                    // element 1 of the data array.
                    int groupIndex = e.param[1];
                    int itemIndex = e.param[3];

                    if (groupIndex != -1 && itemIndex != -1)
                    {
                        PayMethodTile paymentInfoItem = ((object[])e.data)[1] as PayMethodTile;
                        if (paymentInfoItem != null)
                        {
                            TtsWrapper.Instance.Play(paymentInfoItem.Tile_Tts(), false);
                        }
                    }
                }
                else if (e.EventType == ListBase.ListEventType.ActivationChanged)
                {
                    // When the grid is activated, it reads its own first-enter TTS text.
                    gridV.TtsForFirstEnterGridV();
                }
            }
        }

        private void MissingZipCodePopupBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start();
            // The named handler is detached before hiding, so later zip-code popups don't stack
            // extra calls, and focus then goes back to the grid.
            popup.PopupBackEvent -= MissingZipCodePopupBackEvent;
            HidePopup(true);

            FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
        }

        protected override void RenderMainLayout()
        {
            BillingLogger.Start();

            render = new PaymentMethodRender(LayoutTypes.Linear);
            render.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            render.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            title = render.title;
            subtitle1 = render.subtitle1;
            contentBackgroundLayout = render.contentBackgroundLayout;
            KnoxLayout = render.KnoxLayout;
            // The grid, the bridge and both grid handlers are set up only while gridView is still
            // null. The title, subtitle and background are taken from each new render.
            if (gridView == null)
            {
                gridView = render.gridView;
                listBridge =
                    new BillingListBridge<BillingPaymentInfoItemViewModel, PayMethodTile>(
                        viewModel.ItemViewModelList.OfType<BillingPaymentInfoItemViewModel>().ToList(),
                        OSDDefines.PAYMENT_INFO_GRIDV_ITEM_W, OSDDefines.PAYMENT_INFO_GRIDV_ITEM_H);

                gridView.SetBridge(listBridge);
                gridView.ItemClickEvent += GridV_OnItemClickEvent;
                gridView.ListEvent += OnGridVListEvent;
            }

            title.Text = CommonReosurce.GetTextResource("COM_PAYMENT_METHODS");
            subtitle1.Text = CommonReosurce.GetTextResource("COM_SID_CHOOSE_YOUR_FAVORITE_PAYMENT_METHOD");

            mainLayout.Add(render);
            mainLayout.UpdateLayout();
        }

        protected override void DestroyMainLayout()
        {
            BillingLogger.Start();

            if (gridView != null)
            {
                // Clears the bridge and detaches both grid handlers. The render is then removed
                // from the main layout and disposed.
                listBridge = null;
                gridView.ItemClickEvent -= GridV_OnItemClickEvent;
                gridView.ListEvent -= OnGridVListEvent;
            }

            if (null != render)
            {
                mainLayout.Remove(render);
                render.Dispose();
                render = null;
            }
        }

        private string TtsPrepareFirstEnterText()
        {
            // Title text then subtitle text are joined by TtsUtil, starting from an empty string.
            string ttsText = "";
            ttsText = TtsUtil.ConcatTtsText(ttsText, title.Text);
            ttsText = TtsUtil.ConcatTtsText(ttsText, subtitle1.Text);
            return ttsText;
        }

        public override void OnRotationChanged()
        {
            BillingLogger.Start();
            // The list is resized for the new orientation before the base class handles the
            // rotation.
            UpdateView();
            base.OnRotationChanged();
        }

        public override void UpdateView()
        {
            BillingLogger.Start();
            UpdateListSizePosition();
        }
    }
}
