/*
 * Drives the pay-with-Quavilor-pay popup. It sends the pay request, then asks the server about the
 * asynchronous payment state for the done, retry, timeout and cancel steps, and turns each
 * response into a mediator event or a popup status change. Each request goes out through an
 * IRequestManager with a callback event name, and the handler that SetEventMediator registered for
 * that name on EventMediator receives the JSON response string. Check and cancel requests made
 * before the init pay response succeeds are parked in the model, and QuavilorPayInitDone replays
 * them. Dispose must be called to remove the six mediator handlers.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Text.Json.Nodes;
using TextResources = BillingTextResources.TextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Holds no UI itself: results leave either through EventMediator triggers or through
    /// PopupStatusChanged.
    /// </summary>
    public class BillingPayWithQuavilorPayPopupViewModel
    {
        /// <summary>
        /// Raised only from NotifyPopupStatusChanged, which runs when a DONE check finds an unpaid
        /// payment state; listeners receive the new PopupStatus.
        /// </summary>
        public event EventHandler<QuavilorPayStatusChangedEventArgs>? PopupStatusChanged;

        /// <summary>
        /// Replaced on every Init call; holds the coupon and gift card seq, the timeout, the init
        /// flag, the parked request and the popup status.
        /// </summary>
        private BillingPayWithQuavilorPayPopupModel model;
        /// <summary>
        /// Supplies InvoiceId for the check and cancel calls and ProductDetails for the pay calls.
        /// </summary>
        private BillingPurchaseViewModel parentPurchaseViewModel;
        /// <summary>
        /// RequestManager.Instance in normal use, or the instance passed to the second constructor.
        /// </summary>
        private IRequestManager serverAPIRequestManager;



        /// <summary>
        /// Timer start value taken from the model: the waiting time that PaymentManager held at
        /// Init, or 0 when there was no QuavilorPay data or no waiting time. Every read is logged.
        /// </summary>
        public int StartingTimeOfTimer
        {
            get
            {
                BillingLogger.Info(model.TimeOfTimeout.ToString());
                return model.TimeOfTimeout;
            }
        }

        public BillingPayWithQuavilorPayPopupModel Model
        {
            get
            {
                return this.model;
            }
        }

        /// <summary>
        /// Uses the shared RequestManager singleton for all server calls.
        /// </summary>
        public BillingPayWithQuavilorPayPopupViewModel(int CouponSeq, int GiftCardSeq, BillingPurchaseViewModel parentPurchaseViewModel)
        {
            serverAPIRequestManager = RequestManager.Instance;
            Init(CouponSeq, GiftCardSeq, parentPurchaseViewModel);
        }

        /// <summary>
        /// 단위 테스트 용도 init
        /// </summary>
        public BillingPayWithQuavilorPayPopupViewModel(int CouponSeq, int GiftCardSeq, BillingPurchaseViewModel parentPurchaseViewModel, IRequestManager requestManager)
        {
            // Same setup as the first constructor, but every pay, check and cancel call goes to
            // the injected manager.
            serverAPIRequestManager = requestManager;
            Init(CouponSeq, GiftCardSeq, parentPurchaseViewModel);
        }

        /// <summary>
        /// init
        /// </summary>
        public void Init(int CouponSeq, int GiftCardSeq, BillingPurchaseViewModel parentPurchaseViewModel)
        {
            // A fresh model means that calling Init again also starts IsInitialized and any parked
            // request over.
            model = new BillingPayWithQuavilorPayPopupModel();
            model.CouponSeq = CouponSeq;
            model.GiftCardSeq = GiftCardSeq;

            BillingQuavilorPay? quavilorPayData = PaymentManager.Instance.QuavilorPay;
            // Example: IntegerAsyncWaitingTime 30 gives TimeOfTimeout 30; a null QuavilorPay or a
            // null waiting time gives 0.
            model.TimeOfTimeout = quavilorPayData?.IntegerAsyncWaitingTime != null ? (int)quavilorPayData?.IntegerAsyncWaitingTime : 0;

            this.parentPurchaseViewModel = parentPurchaseViewModel;

            // Registers the callbacks whose event names the request methods below pass to the
            // request manager.
            SetEventMediator();
        }


        /// <summary>
        /// remove event listener.
        /// </summary>
        public void Dispose()
        {
            // remove event listener
            UnSetEventMediator();
        }


        /// <summary>
        /// event handler 해제
        /// </summary>
        private void UnSetEventMediator()
        {
            // Names and handlers match SetEventMediator one for one, so each registration made
            // there is removed here.
            EventMediator.Remove("PAY_API_FOR_QUAVILOR_PAY_INIT", OnRequestPayAPIForInitCB);
            EventMediator.Remove("PAY_API_FOR_QUAVILOR_PAY_RETRY", OnRequestPayAPIForRetry);
            EventMediator.Remove("CHECK_QUAVILOR_PAY_PROCESS_FOR_DONE_PROCESS_STEP_CB", OnCheckQuavilorPayProcessForDoneProcessStepCB);
            EventMediator.Remove("CHECK_QUAVILOR_PAY_PROCESS_FOR_DONE_RETRY_STEP_CB", OnCheckQuavilorPayProcessForRetryProcessStepCB);
            EventMediator.Remove("CHECK_QUAVILOR_PAY_PROCESS_FOR_TIME_OUT_STEP_CB", OnCheckQuavilorPayProcessForTimeOutProcessStepCB);
            EventMediator.Remove("CANCEL_API_FOR_QUAVILOR_PAY", OnRequestCancelAPICB);
        }

        /// <summary>
        /// event handler 초기화
        /// </summary>
        private void SetEventMediator()
        {
            // Each string is the callback event name handed to the request manager; the handler
            // registered for it receives the response body as its argument.
            EventMediator.On("PAY_API_FOR_QUAVILOR_PAY_INIT", OnRequestPayAPIForInitCB);
            EventMediator.On("PAY_API_FOR_QUAVILOR_PAY_RETRY", OnRequestPayAPIForRetry);
            EventMediator.On("CHECK_QUAVILOR_PAY_PROCESS_FOR_DONE_PROCESS_STEP_CB", OnCheckQuavilorPayProcessForDoneProcessStepCB);
            EventMediator.On("CHECK_QUAVILOR_PAY_PROCESS_FOR_DONE_RETRY_STEP_CB", OnCheckQuavilorPayProcessForRetryProcessStepCB);
            EventMediator.On("CHECK_QUAVILOR_PAY_PROCESS_FOR_TIME_OUT_STEP_CB", OnCheckQuavilorPayProcessForTimeOutProcessStepCB);
            EventMediator.On("CANCEL_API_FOR_QUAVILOR_PAY", OnRequestCancelAPICB);
        }

        /// <summary>
        /// 삼성pay에 명령어 호출 'getdone' 수행
        /// </summary>
        public void RequestCheckAsyncPaymentProcessForDoneProcessStep()
        {
            // A DONE check is parked if init has not succeeded yet; its reply goes to
            // OnCheckQuavilorPayProcessCB with DONE.
            BillingLogger.Start();
            OnRequestAPI(BillingPayWithQuavilorPayPopupModel.ServerRequestType.DONE);
        }

        /// <summary>
        /// An unpaid reply to a TIMEOUT check ends in the QUAVILOR_PAY_TIME_OUT event.
        /// </summary>
        public void RequestCheckAsyncPaymentProcessForTimeOutProcessStep()
        {
            BillingLogger.Start();
            OnRequestAPI(BillingPayWithQuavilorPayPopupModel.ServerRequestType.TIMEOUT);
        }

        /// <summary>
        /// An unpaid reply to a RETRY check sends the pay request again through
        /// RequestPayAPIForRetry.
        /// </summary>
        public void RequestCheckAsyncPaymentProcessForRetryProcessStep()
        {
            BillingLogger.Start();
            OnRequestAPI(BillingPayWithQuavilorPayPopupModel.ServerRequestType.RETRY);
        }

        public void RequestCancelAPI()
        {
            // A cancel is parked before init like the checks; its reply is handled by
            // OnRequestCancelAPICB.
            BillingLogger.Start();
            OnRequestAPI(BillingPayWithQuavilorPayPopupModel.ServerRequestType.CANCEL);
        }
        /// <summary>
        /// Shared by the DONE, RETRY and TIMEOUT checks; the callbackEvent chooses the handler, and
        /// so the request type under which the reply is read.
        /// </summary>
        private void RequestCheckAsyncPaymentProcessForQuavilorPay(string callbackEvent)
        {
            BillingLogger.Start();
            serverAPIRequestManager.RequestCheckAsyncPaymentProcessForQuavilorPay(parentPurchaseViewModel.InvoiceId, callbackEvent);

        }

        /// <summary>
        /// 삼성 pay에 명령어 호출 'init' 명령어 호출
        /// </summary>
        public void RequestPayAPIForInit()
        {
            // Sends the first pay request directly, not through OnRequestAPI, because its reply is
            // what sets IsInitialized and ends the parking.
            BillingLogger.Start();

            // just in case
            if (PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP)
            {
                // eWSP pay methods use the access-token call; every other type uses RequestPay
                // with the same arguments and callback name.
                serverAPIRequestManager.RequestPayWithAccessToken(model.CouponSeq, model.GiftCardSeq, PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID, "PAY_API_FOR_QUAVILOR_PAY_INIT", parentPurchaseViewModel.ProductDetails);
                return;
            }

            serverAPIRequestManager.RequestPay(model.CouponSeq, model.GiftCardSeq, PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID, "PAY_API_FOR_QUAVILOR_PAY_INIT", parentPurchaseViewModel.ProductDetails);
        }

        private void RequestPayAPIForRetry()
        {
            // Same request as the init step, but the reply goes to OnRequestPayAPIForRetry, which
            // resets the popup UI on success instead of marking init done.
            BillingLogger.Start();

            // just in case
            if (PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP)
            {
                serverAPIRequestManager.RequestPayWithAccessToken(model.CouponSeq, model.GiftCardSeq, PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID, "PAY_API_FOR_QUAVILOR_PAY_RETRY", parentPurchaseViewModel.ProductDetails);
                return;
            }

            serverAPIRequestManager.RequestPay(model.CouponSeq, model.GiftCardSeq, PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID, "PAY_API_FOR_QUAVILOR_PAY_RETRY", parentPurchaseViewModel.ProductDetails);
        }

        /// <summary>
        /// server api 호출 요청이 들어옴
        /// 만약 init이 완료 되지 못한 상황이면 pipeline을 걸어둔다
        /// 아니라면 바로 server에 request 수행
        /// </summary>
        /// <param name="requestType"></param>
        private void OnRequestAPI(BillingPayWithQuavilorPayPopupModel.ServerRequestType requestType)
        {
            BillingLogger.Start();

            // Until the init pay response succeeds, requests are parked instead of sent.
            // QuavilorPayInitDone replays the parked one.
            if (!model.IsInitialized)
            {
                // The model keeps a single slot, so a second request before init replaces the
                // first, and only the last one is replayed.
                AddEventToPendingItem(requestType);
            }
            else
            {
                // After init succeeds, requests go to the server at once.
                RequestAPI(requestType);
            }
        }

        /// <summary>
        /// server api 호출
        /// </summary>
        /// <param name="requestType"></param>
        private void RequestAPI(BillingPayWithQuavilorPayPopupModel.ServerRequestType requestType)
        {
            // NONE and any other value match no case, so nothing is sent.
            switch (requestType)
            {
                case BillingPayWithQuavilorPayPopupModel.ServerRequestType.DONE:
                    RequestCheckAsyncPaymentProcessForQuavilorPay("CHECK_QUAVILOR_PAY_PROCESS_FOR_DONE_PROCESS_STEP_CB");
                    break;
                case BillingPayWithQuavilorPayPopupModel.ServerRequestType.RETRY:
                    RequestCheckAsyncPaymentProcessForQuavilorPay("CHECK_QUAVILOR_PAY_PROCESS_FOR_DONE_RETRY_STEP_CB");
                    break;
                case BillingPayWithQuavilorPayPopupModel.ServerRequestType.TIMEOUT:
                    RequestCheckAsyncPaymentProcessForQuavilorPay("CHECK_QUAVILOR_PAY_PROCESS_FOR_TIME_OUT_STEP_CB");
                    break;
                case BillingPayWithQuavilorPayPopupModel.ServerRequestType.CANCEL:
                    // Cancel uses its own API instead of the asynchronous payment check.
                    this.serverAPIRequestManager.CancelForQuavilorPay(parentPurchaseViewModel.InvoiceId, "CANCEL_API_FOR_QUAVILOR_PAY");
                    break;

            }
        }


        /// <summary>
        /// 삼성pay 'init' 화면 호출 'init' request 명령어에 대한 callback
        /// </summary>
        /// <param name="obj"></param>
        private void OnRequestPayAPIForInitCB(Object? obj)
        {
            BillingLogger.Start();

            // A null or non-string argument is logged and dropped, and no event reaches the popup.
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // The body is parsed as a JSON object, and the fields are then read with defaults for
            // any that are missing.
            JsonObject response = JsonNode.Parse((obj as string)!)!.AsObject();
            // status
            string status = Utils.JsonParser.ParsingString(response, "status", "1160003");
            // init done
            if (status == "100000")
            {
                // Status 100000 is the only value treated as a successful init.
                QuavilorPayInitDone();
                return;
            }

            //error
            string resultMsg = Utils.JsonParser.ParsingString(response, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
            // A response without status defaults to 1160003, so it takes this error path; missing
            // result and title fall back to the local error texts.
            string noticeTitle = Utils.JsonParser.ParsingString(response, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
            string popUpTitleYN = Utils.JsonParser.ParsingString(response, "popUpTitleYN", "Y");

            // Status 1111444 goes to the access-token error event; every other failing status goes
            // to the general feedback popup.
            if (status == "1111444")
            {

                InvokeAccessTokenErrorEvent(status, resultMsg, noticeTitle, popUpTitleYN);
            }
            else
                InvokeShowFeedbackPopupEvent(status, resultMsg, noticeTitle, popUpTitleYN);
        }

        /// <summary>
        /// 결제 오류로 인한 error popup
        /// </summary>
        private void InvokeAccessTokenErrorEvent(string resultCode, string resultMsg, string noticeTitle, string popUpTitleYN)
        {
            BillingLogger.Start();

            // isClosing is false, so the listener is not told to close the client.
            QuavilorPayPopupCancelOrErrorEventArgs quavilorPayPopupCancelOrErrorEventArgs = new QuavilorPayPopupCancelOrErrorEventArgs(resultCode, resultMsg, noticeTitle, false, popUpTitleYN);

            // A separate event name from PAY_BY_QUAVILOR_PAY_CANCEL_OR_ERROR lets listeners handle
            // this status apart from other errors.
            EventMediator.Trigger("PAY_BY_QUAVILOR_PAY_ACCESS_TOKEN_ERROR", quavilorPayPopupCancelOrErrorEventArgs);
        }


        /// <summary>
        /// 삼성pay '재시도' callback
        /// </summary>
        /// <param name="obj"></param>
        private void OnRequestPayAPIForRetry(Object? obj)
        {
            BillingLogger.Start();

            // Same guard as the init callback: a bad argument is only logged.
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject response = JsonNode.Parse((obj as string)!)!.AsObject();
            // status
            string status = Utils.JsonParser.ParsingString(response, "status", "1160003");
            if (status == "100000")
            {
                // A successful retry pay resets the popup UI; IsInitialized is already true from
                // the init step, so it is left as it is.
                InvokeResetUiEvent();
                return;
            }

            //error
            string resultMsg = Utils.JsonParser.ParsingString(response, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
            string noticeTitle = Utils.JsonParser.ParsingString(response, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
            string popUpTitleYN = Utils.JsonParser.ParsingString(response, "popUpTitleYN", "Y");
            // Same split as in the init callback: 1111444 gets the access-token event, and
            // anything else gets the feedback popup.
            if (status == "1111444")
            {

                InvokeAccessTokenErrorEvent(status, resultMsg, noticeTitle, popUpTitleYN);
            }
            else
                InvokeShowFeedbackPopupEvent(status, resultMsg, noticeTitle, popUpTitleYN);
        }



        /// <summary>
        /// '완료' 일 때, 삼성 페이에 명령어 호출 'getdone'에 대해 처리
        /// </summary>
        private void OnCheckQuavilorPayProcessForDoneProcessStepCB(object? obj)
        {
            BillingLogger.Start();

            // Routes the DONE reply into the shared handler, so its unpaid case changes the popup
            // status.
            OnCheckQuavilorPayProcessCB(obj, Core.BillingPayWithQuavilorPayPopupModel.ServerRequestType.DONE);
        }

        private void OnCheckQuavilorPayProcessForRetryProcessStepCB(object? obj)
        {
            BillingLogger.Start();

            // Routes the RETRY reply into the shared handler, so its unpaid case resends the pay
            // request.
            OnCheckQuavilorPayProcessCB(obj, Core.BillingPayWithQuavilorPayPopupModel.ServerRequestType.RETRY);
        }

        private void OnCheckQuavilorPayProcessForTimeOutProcessStepCB(object? obj)
        {
            BillingLogger.Start();

            // Routes the TIMEOUT reply into the shared handler, so its unpaid case raises the
            // timeout event.
            OnCheckQuavilorPayProcessCB(obj, Core.BillingPayWithQuavilorPayPopupModel.ServerRequestType.TIMEOUT);
        }

        /// <summary>
        ///  '완료' 일 때, 삼성 페이에 명령어 호출 'getdone'에 대한 cb
        /// </summary>
        private void OnCheckQuavilorPayProcessCB(Object? obj, BillingPayWithQuavilorPayPopupModel.ServerRequestType serverRequestType)
        {
            BillingLogger.Start();

            // Null or non-string replies are logged and dropped for all three check types.
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject response = JsonNode.Parse((obj as string)!)!.AsObject();

            // status
            string status = Utils.JsonParser.ParsingString(response, "status", "");

            // Here a missing status defaults to an empty string, which fails this test; the error
            // branch then reads it again with the default 1160003.
            if (status == "100000")
            {
                string paymentStatus = Utils.JsonParser.ParsingString(response, "paymentStatus", "");

                // paymentStatus "100" or "001" counts as paid and "004" as paid by another method;
                // any other value, including a missing one, takes the unpaid path below.
                bool isPaid = paymentStatus == "100" || paymentStatus == "001";
                bool isPaidByOtherMethod = paymentStatus == "004";

                if (isPaid)
                {
                    InvokePurchaseDoneEvent();
                }
                else if (isPaidByOtherMethod)
                {
                    // Sends the fixed code 1160003 with local message and title texts, and
                    // isClosing true; only popUpTitleYN is taken from the response.
                    string popUpTitleYN = Utils.JsonParser.ParsingString(response, "popUpTitleYN", "Y");
                    InvokeCloseClientEvent(
                        "1160003",
                        TextResources.Resources.TV_SID_PAYMENT_MADE_OR_PROGRESS_WILL_CANCEL_OK_EXIT,
                        TextResources.Resources.COM_DID_MAIN_NOTICE_KR_POPUP,
                        popUpTitleYN);
                }
                else
                {
                    // 팝업 보여줌으로 마지막 호출 간격 조절을 위해
                    if (serverRequestType == BillingPayWithQuavilorPayPopupModel.ServerRequestType.DONE)
                    {
                        // Only the DONE step changes the popup status: "002" gives
                        // PAYMENT_NOT_COMPELTE, and any other unpaid value gives CHECKOUT_FAILED.
                        if (paymentStatus.Equals("002"))
                        {
                            ChangePopupStatus(BillingPayWithQuavilorPayPopupModel.PopupStatusType.PAYMENT_NOT_COMPELTE);
                        }
                        else
                        {
                            ChangePopupStatus(BillingPayWithQuavilorPayPopupModel.PopupStatusType.CHECKOUT_FAILED);
                        }
                    }
                    // 재시도
                    else if (serverRequestType == BillingPayWithQuavilorPayPopupModel.ServerRequestType.RETRY)
                    {
                        // Starts a new pay request; its reply then either resets the UI or shows
                        // an error.
                        RequestPayAPIForRetry();
                    }
                    // 유예시간 끝에 도달해서 보여줌.
                    else if (serverRequestType == BillingPayWithQuavilorPayPopupModel.ServerRequestType.TIMEOUT)
                    {
                        // The popup learns of the timeout only through this mediator event, not
                        // through PopupStatusChanged.
                        InvokeTimeOutEvent();
                    }
                }
            }
            else // status is the fail.
            {
                // error
                string resultCode = Utils.JsonParser.ParsingString(response, "status", "1160003");
                // Same fallbacks as the pay callbacks: network-error message and error title when
                // the server sends none.
                string resultMsg = Utils.JsonParser.ParsingString(response, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
                string noticeTitle = Utils.JsonParser.ParsingString(response, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
                string popUpTitleYN = Utils.JsonParser.ParsingString(response, "popUpTitleYN", "Y");
                // Every failing check status, 1111444 included, goes to the feedback popup with
                // isClosing false; only the pay callbacks route 1111444 separately.
                InvokeShowFeedbackPopupEvent(resultCode, resultMsg, noticeTitle, popUpTitleYN);
            }
        }

        /// <summary>
        /// 사용자가 '취소' 버튼 눌렀을 때, 해당 pending 명령어 처리하기 위한 callback
        /// </summary>
        private void OnRequestCancelAPICB(Object? obj)
        {
            BillingLogger.Start();

            String resultMsg = TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN;
            String resultTitle = TextResources.Resources.COM_SID_ERROR_KR_ERROR;

            // A bad argument is logged and no cancel-or-error event is raised.
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // Set to true only when the cancel succeeds, telling the listener to close the client.
            bool isClosing = false;

            JsonObject response = JsonNode.Parse((obj as string)!)!.AsObject();

            // status
            string status = Utils.JsonParser.ParsingString(response, "status", "");
            string popUpTitleYN = Utils.JsonParser.ParsingString(response, "popUpTitleYN", "Y");

            // A successful cancel always shows the local payment-cancelled text; only the title
            // can come from the server.
            if (status == "100000")
            {
                resultMsg = TextResources.Resources.TV_SID_PAYMENT_MADE_OR_PROGRESS_WILL_CANCEL_OK_EXIT;
                resultTitle = Utils.JsonParser.ParsingString(response, "resultTitle", TextResources.Resources.COM_DID_MAIN_NOTICE_KR_POPUP);

                isClosing = true;
            }
            else
            {
                // error
                resultMsg = Utils.JsonParser.ParsingString(response, "result", TextResources.Resources.COM_TV_SID_TRY_AGAIN_LATER);
                // On failure both message and title may come from the server, with try-again-later
                // and notice as the defaults.
                resultTitle = Utils.JsonParser.ParsingString(response, "resultTitle", TextResources.Resources.COM_DID_MAIN_NOTICE_KR_POPUP);
            }

            // The raw status is passed on, so it is an empty string when the response has none.
            QuavilorPayPopupCancelOrErrorEventArgs quavilorPayPopupCancelOrErrorEventArgs = new QuavilorPayPopupCancelOrErrorEventArgs(status, resultMsg, resultTitle, isClosing, popUpTitleYN);
            EventMediator.Trigger("PAY_BY_QUAVILOR_PAY_CANCEL_OR_ERROR", quavilorPayPopupCancelOrErrorEventArgs);
        }

        private void InvokeResetUiEvent()
        {
            BillingLogger.Start();
            // Carries no payload; listeners redraw the popup for the next attempt.
            EventMediator.Trigger("RESET_QUAVILOR_PAY_POPUP_UI", null);
        }

        private void InvokeShowFeedbackPopupEvent(string ResultCode, string ResultMsg, string NoticeTitle, string popUpTitleYN)
        {
            BillingLogger.Start();

            // Always sends isClosing false, so the popup stays open after the feedback.
            QuavilorPayPopupCancelOrErrorEventArgs quavilorPayPopupCancelOrErrorEventArgs = new QuavilorPayPopupCancelOrErrorEventArgs(ResultCode, ResultMsg, NoticeTitle, false, popUpTitleYN);
            EventMediator.Trigger("PAY_BY_QUAVILOR_PAY_CANCEL_OR_ERROR", quavilorPayPopupCancelOrErrorEventArgs);
        }

        private void InvokeCloseClientEvent(string ResultCode, string ResultMsg, string NoticeTitle, string popUpTitleYN)
        {
            BillingLogger.Start();

            // Always sends isClosing true; it is used only when the payment was made by another
            // method.
            QuavilorPayPopupCancelOrErrorEventArgs quavilorPayPopupCancelOrErrorEventArgs = new QuavilorPayPopupCancelOrErrorEventArgs(ResultCode, ResultMsg, NoticeTitle, true, popUpTitleYN);
            EventMediator.Trigger("PAY_BY_QUAVILOR_PAY_CANCEL_OR_ERROR", quavilorPayPopupCancelOrErrorEventArgs);
        }

        private void InvokePurchaseDoneEvent()
        {
            // Raised only when a check reports paymentStatus "100" or "001".
            BillingLogger.Start();

            // just trigger event.
            EventMediator.Trigger("PURCHASE_DONE_QUAVILOR_PAY", null);
        }

        private void InvokeTimeOutEvent()
        {
            // Raised only when a TIMEOUT check finds the payment still unpaid.
            BillingLogger.Start();

            // just trigger event.
            EventMediator.Trigger("QUAVILOR_PAY_TIME_OUT", null);
        }

        /// <summary>
        /// 현재의 요청을 pending list에 넣어둠
        /// </summary>
        private void AddEventToPendingItem(BillingPayWithQuavilorPayPopupModel.ServerRequestType requestType)
        {
            BillingLogger.Start();
            // Overwrites any earlier parked request; QuavilorPayInitDone reads this slot.
            model.WaitingServerRequest = requestType;
        }

        /// <summary>
        /// 삼성 pay 초기화 성공 처리
        /// </summary>
        private void QuavilorPayInitDone()
        {
            BillingLogger.Start();

            // Set before the replay, so any request made after this point goes straight to the
            // server instead of being parked.
            model.IsInitialized = true;

            // 서버 requestType이 하나라도 있다면 focus set을 수행하지 않는다.
            bool hasPendingItem = ResumeSuspendedEvent();

            // Focus moves to the popup buttons only when no parked request was replayed.
            if (!hasPendingItem)
            {
                // NUI setting focus to QuavilorPayButtons
                EventMediator.Trigger("QUAVILOR_PAY_SET_FOCUS", null);
            }
        }

        /// <summary>
        /// 삼성 pay 초기화가 완료 된 다음 suspended한 요청에 대해 다시 호출한다
        /// </summary>
        private bool ResumeSuspendedEvent()
        {
            BillingLogger.Start();
            // Returns true when a parked request was sent, and false when the slot held NONE.
            bool result = true;

            if (model.WaitingServerRequest == BillingPayWithQuavilorPayPopupModel.ServerRequestType.NONE)
                result = false;
            else
                RequestAPI(model.WaitingServerRequest);

            return result;
        }

        private void ChangePopupStatus(BillingPayWithQuavilorPayPopupModel.PopupStatusType status)
        {
            BillingLogger.Start();
            // The status is stored before notifying, so the event args built from the model carry
            // the new value.
            model.PopupStatus = status;

            NotifyPopupStatusChanged();
        }

        private void NotifyPopupStatusChanged()
        {
            BillingLogger.Start();
            // The args are built from model.PopupStatus, not from a parameter, so the model must
            // be updated first.
            QuavilorPayStatusChangedEventArgs statusChangedEventArgs = new QuavilorPayStatusChangedEventArgs(model.PopupStatus);
            PopupStatusChanged?.Invoke(this, statusChangedEventArgs);
        }
    }
}
