/*
 * Runs the billing program end to end through ProgramRun.Start. Each test passes launch arguments,
 * a script of key names, digits, waits and setting changes as input, and a settings map. It then
 * asserts on the run's Err text (log lines, request names, replies) and its Out text (the rendered
 * views). The private Run helper builds one baseline of settings: signed in, both privileges
 * granted, account paying on the TV. It layers each test's overrides on top and always puts the
 * caller argument first, so every test that does not override a baseline key depends on it. The
 * collection definition at the end keeps these runs from executing in parallel.
 */
using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>The billing program's launches, each from its start with a launch request, on the billing stand-in.</summary>
    [Collection("CSBilling")]
    public class CSBillingTests
    {
        /// <summary>
        /// Passed verbatim as one launch argument. Its fields resurface in the assertions:
        /// OrderItemID 1 becomes itemid=1 in the KPI lines and leads the echoed PAY_DETAIL, and
        /// OrderTotal 4.99 becomes finalAmount and the base price from which coupons are
        /// subtracted.
        /// </summary>
        private const string PayDetail = "PAY_DETAIL={\"OrderItemID\":\"1\",\"OrderTitle\":\"Film\",\"OrderTotal\":\"4.99\",\"OrderCurrencyID\":\"USD\",\"OrderID\":\"O1\"}";
        /// <summary>
        /// One GCC method with process type 1 and a single card (id 7, last four 1111). Tests that
        /// must reach the purchase screen's card or the card management list set it as
        /// billing/paymethods; without it the program goes to the add-card flows instead.
        /// </summary>
        private const string Card = "[{\"payMethod\":\"GCC\",\"payProcessType\":\"1\",\"creditCardInfos\":[{\"cardId\":\"7\",\"cardType\":\"VISA\",\"cardAccountLast4Number\":\"1111\",\"zipCode\":\"12345\"}]}]";

        /// <summary>A signed-in TV with the billing privileges granted, whose account pays on the TV, plus the test's own values.</summary>
        private static ProgramRun Run(string input, IDictionary<string, string> extra, params string[] args)
        {
            // The baseline each test starts from. Removing sso/login_status yields the sign-in
            // error, removing the billing privilege key makes the privilege check fail, and
            // removing billing/tv_pay sends the purchase straight to the payment QR. The version
            // value is echoed in the AppVersion KPI line, and overriding it to T24.0.1 changes
            // which history details the deep links serve.
            var settings = new Dictionary<string, string>
            {
                ["db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"] = "1",
                ["sso/login_status"] = "1",
                ["db/comss/hwduid"] = "DUID0123456789",
                ["package/com.quavilor.tv.CSBilling/version"] = "T25.0.1",
                ["cynara/http://developer.quavilor.com/privilege/billing"] = "true",
                ["cynara/http://tizen.org/privilege/internal/default/platform"] = "true",
                ["billing/tv_pay"] = "true",
            };
            // Several tests pass null for extra, which is treated as no overrides at all.
            foreach (var pair in extra ?? new Dictionary<string, string>())
            {
                // A null value deletes the baseline key so a test can model a setting that is
                // absent rather than empty; any other value overwrites or adds the key.
                if (pair.Value == null) settings.Remove(pair.Key);
                else settings[pair.Key] = pair.Value;
            }
            // The caller argument always comes first and the test's own arguments follow in their
            // given order; deep-link tests pass no APP_ID or SERVER_TYPE, only this caller plus
            // their OPEN_DEEPLINK values.
            var all = new List<string> { "caller=com.example.app" };
            all.AddRange(args);
            // The settings map built here is a fresh copy, so a test that mutates its own override
            // dictionary after a run does not affect runs already started.
            return ProgramRun.Start("022_comquavilortvCSBilling", "com.quavilor.tv.CSBilling", all.ToArray(), input, settings);
        }

        /// <summary>
        /// With no input and only the caller argument, the program starts up, finds no extra launch
        /// data, and exits. The locale setting de_DE is expected back as de-DE, with the underscore
        /// turned into a hyphen.
        /// </summary>
        [Fact]
        public void LaunchWithoutDataGrabsKeysThenExits()
        {
            var run = Run("", new Dictionary<string, string> { ["systemsettings/LocaleCountry"] = "de_DE" });
            Assert.Contains("KPI AppVersion==============T25.0.1", run.Err);
            Assert.Contains("Dotnet locale: de-DE", run.Err);
            Assert.Contains("I/SETTINGS: disabled by com.quavilor.tv.CSBilling: picturesize", run.Err);
            Assert.Contains("I/TVWINDOW: grab XF86Home Shared", run.Err);
            Assert.Contains("Appcontrol ExtraDataCollection Count is zero!", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
        }

        /// <summary>
        /// Compares one launch with the billing privilege removed against one on the full baseline,
        /// with identical arguments.
        /// </summary>
        [Fact]
        public void BillingPrivilegeIsCynarasAnswer()
        {
            // With the billing privilege key removed, the privilege check fails and no launch type
            // is chosen. No billing request is logged, and the reply carries an empty PAY_DETAIL
            // instead of echoing the order.
            var denied = Run("wait 1\n", new Dictionary<string, string> { ["cynara/http://developer.quavilor.com/privilege/billing"] = null }, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("Privilege check fail", denied.Err);
            Assert.Contains("Any launch type not matched", denied.Err);
            Assert.DoesNotContain("BILLING_STUB", denied.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL=}", denied.Err);

            // On the baseline the check passes, and the first requests are the TV-pay query and
            // then the V3 pay-method query.
            var granted = Run("wait 1\n", null, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("Privilege check pass", granted.Err);
            Assert.Contains("request_api getTVPayYN", granted.Err);
            Assert.Contains("request_api getUserPaymethodInfoV3", granted.Err);
        }

        [Fact]
        public void NotSignedInShowsTheSignInErrorAndReplies()
        {
            // Removing the login status shows the sign-in message on screen and replies with 163
            // before any billing request is made.
            var run = Run("wait 1\n", new Dictionary<string, string> { ["sso/login_status"] = null }, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("TV_SID_SIGN_IN_QUAVILOR_ACCOUNT_FEATURE", run.Out);
            Assert.DoesNotContain("BILLING_STUB", run.Err);
            Assert.Contains("PAY_RESULT=163", run.Err);
        }

        /// <summary>
        /// The script selects the card and then Pay now, types 654321, which differs from
        /// billing/pin, and then 123456, which matches it. The billing/pay_status override used by
        /// the paid test is absent here, so the pay request that follows does not succeed.
        /// </summary>
        [Fact]
        public void PurchaseRefusesAWrongPinAndEndsUnpaid()
        {
            // The card, then Pay now; a wrong PIN first, then the user's PIN; the pay request answers unpaid.
            var run = Run("wait 1\nReturn\nwait 1\nReturn\nwait 1\n6\n5\n4\n3\n2\n1\nwait 1\n1\n2\n3\n4\n5\n6\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = Card, ["billing/pin"] = "123456" },
                "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            // The payment is initialised before any PIN is asked, and the init request carries the
            // order total 4.99 as finalAmount.
            Assert.Contains("request_api initPaymentV3", run.Err);
            Assert.Contains("\"finalAmount\":\"4.99\"", run.Err);
            // After the single wrong PIN the log reports a retry count of 1 against a maximum of
            // 5; the second, correct PIN is reported valid.
            Assert.Contains("isPINValid: False, maxRetryCnt: 5, retryCnt: 1", run.Err);
            Assert.Contains("isPINValid: True", run.Err);
            Assert.Contains("request_api requestPayV3", run.Err);
            // The views' own event names are sent as their EV entries.
            Assert.Contains("I/KPI: payment PAYNOW EV048 {cf=N;itemid=1;", run.Err);
            // The failed pay answer produces the PAYERR KPI event, the Payment failed popup, and a
            // 163 reply that still echoes the order's PAY_DETAIL.
            Assert.Contains("I/KPI: payment PAYERR EV050 {itemid=1;", run.Err);
            Assert.Contains("BillingPopup text=\" | Payment failed [COM_TV_SID_OK]\" shown", run.Out);
            Assert.Contains("PAY_RESULT=163, PAY_DETAIL={\"OrderItemID\":\"1\"", run.Err);
            // Guards that this unpaid path never produces the 255 reply that the paid test
            // expects.
            Assert.DoesNotContain("PAY_RESULT=255", run.Err);
        }

        [Fact]
        public void PinPopupCancelResetAndBackCloseIt()
        {
            // The card, then Pay now, to the PIN popup: Down from the field goes to the Cancel it names, Left to Reset PIN.
            const string toPin = "wait 1\nReturn\nwait 1\nReturn\nwait 1\n";
            // The card and a known PIN are needed so that Pay now leads to the PIN popup rather
            // than an add-card screen.
            var extra = new Dictionary<string, string> { ["billing/paymethods"] = Card, ["billing/pin"] = "123456" };
            // Down then Return presses Cancel. The RESETNO event is logged and the reply echoes
            // the order with 163.
            var cancel = Run(toPin + "Down\nReturn\nwait 1\n", extra, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("I/KPI: payment RESETNO EV071", cancel.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL={\"OrderItemID\":\"1\"", cancel.Err);
            // The reply comes at the end whether the popup closed or not: it is gone, and Pay now has the focus again (its text for the screen reader).
            Assert.DoesNotContain("BillingPaymentPINPopup", cancel.Out);
            // The screen reader's text for the Pay now button is logged, showing that focus
            // returned to it after the popup closed.
            Assert.Contains("E/CSBilling: Text: TV_SID_PAY_NOW,COM_SID_ACCESSIBILITY_CAAPR_BTN", cancel.Err);

            // Down, then Left, lands on Reset PIN, and Return navigates from the purchase view to
            // the setup-PIN QR view.
            var reset = Run(toPin + "Down\nLeft\nReturn\nwait 1\n", extra, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("FromViewID: .BillingPurchaseView, ToViewID: .BillingQRForSetupPINView", reset.Err);

            // Back on the popup behaves like Cancel: the same reply, no popup left on screen, and
            // focus back on Pay now.
            var back = Run(toPin + "XF86Back\nwait 1\n", extra, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL={\"OrderItemID\":\"1\"", back.Err);
            Assert.DoesNotContain("BillingPaymentPINPopup", back.Out);
            Assert.Contains("E/CSBilling: Text: TV_SID_PAY_NOW,COM_SID_ACCESSIBILITY_CAAPR_BTN", back.Err);
        }

        /// <summary>
        /// Same key path as the failed purchase but with only the correct PIN. The
        /// billing/pay_status override makes the pay answer succeed, the longer wait lets the
        /// complete view appear, and Return on it sends the reply.
        /// </summary>
        [Fact]
        public void APaidReplyComesOnlyFromTheRunsOwnPayAnswer()
        {
            // The run's own data makes the pay request succeed: the done page, then Done replies paid with the invoice.
            var run = Run("wait 1\nReturn\nwait 1\nReturn\nwait 1\n1\n2\n3\n4\n5\n6\nwait 2\nReturn\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = Card, ["billing/pin"] = "123456", ["billing/pay_status"] = "100000" },
                "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            // The paid path is recognised by navigation to the purchase-complete view rather than
            // a failure popup.
            Assert.Contains("ToViewID: .BillingPurchaseCompleteView", run.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=255, PAY_DETAIL={", run.Err);
            // The reply's detail carries the invoice id INV1, the same id that the calculation and
            // verification requests use throughout these tests.
            Assert.Contains("\"InvoiceID\": \"INV1\"", run.Err);
        }

        [Fact]
        public void DummyPurchaseIsAnsweredUnpaid()
        {
            // SERVER_TYPE=DUMMY routes the purchase to the dummy view. Its pay request goes to
            // server=10008, whereas the PRD requests in the other tests go to server=10005, and
            // the result is still the failed popup and a 163 reply.
            var run = Run("wait 1\nReturn\nwait 1\n", null, "APP_ID=com.example.app", "SERVER_TYPE=DUMMY", PayDetail);
            Assert.Contains("ToViewID: .BillingDummyPurchaseView", run.Err);
            Assert.Contains("request_api requestDummyPay server=10008", run.Err);
            Assert.Contains("Payment failed", run.Out);
            Assert.Contains("PAY_RESULT=163", run.Err);
        }

        [Fact]
        public void UnknownServerTypeEndsBeforeAnyScreen()
        {
            // An unrecognised SERVER_TYPE fails a dictionary lookup. The missing-key message is
            // logged, the reply has an empty PAY_DETAIL, and no billing root layout is ever
            // rendered.
            var run = Run("wait 1\n", null, "APP_ID=com.example.app", "SERVER_TYPE=FAKE", PayDetail);
            Assert.Contains("The given key 'FAKE' was not present", run.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL=}", run.Err);
            Assert.DoesNotContain("RootLayout name=\".Billing", run.Out);
        }

        [Fact]
        public void NoCardOpensTheWebsiteQRAndContinueWaitsForTheCard()
        {
            // With no billing/paymethods override, the purchase has no card and opens the
            // add-card-on-website view. Its auth code A0001 is shown and then checked, and Return
            // (Continue) before any card exists shows the visiting message, logs SCNCNTN, and
            // replies 163.
            var run = Run("wait 2\nReturn\nwait 1\n", null, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("ToViewID: .BillingAddCardOnWebsiteView", run.Err);
            Assert.Contains("BillingTextBox name=\"authCode\" text=\"A0001\"", run.Out);
            Assert.Contains("request_api checkGCCTokenV3 server=10005 authcode=A0001", run.Err);
            Assert.Contains("TV_SID_BILLING_CBJUL_ADD_PAYMENT_METHOD_VISITING_MSG", run.Out);
            Assert.Contains("I/KPI: payment SCNCNTN EV026 {du=", run.Err);
            Assert.Contains("PAY_RESULT=163", run.Err);

            // The add-card deep link (4): Back checks the card, which the website added (token status 003), and replies 180.
            var added = Run("wait 2\nXF86Back\nwait 1\n", new Dictionary<string, string> { ["billing/token_status"] = "003" }, "OPEN_DEEPLINK_TYPE=4");
            Assert.Contains("ToViewID: .BillingAddCardOnWebsiteView", added.Err);
            Assert.Contains("request_api checkGCCTokenV3 server=10005 authcode=A0001", added.Err);
            Assert.Contains("PAY_RESULT=180", added.Err);
        }

        [Fact]
        public void QRForPaymentPollsAndRepliesPaidOnlyFromTheRunsData()
        {
            // Two methods, none usable: the QR for payment, polled for the phone's answer.
            var methods = new Dictionary<string, string>
            {
                ["billing/paymethods"] = "[{\"payMethod\":\"GCC\",\"payProcessType\":\"2\",\"creditCardInfos\":[]},{\"payMethod\":\"PP\",\"payProcessType\":\"2\"}]",
                ["billing/pin"] = "123456",
            };
            // Both methods have process type 2 and no usable card, so the purchase opens the
            // payment QR. The wait 15 gives the program time to poll the auth status with code
            // A0001; with no auth override the result stays unpaid.
            var waiting = Run("wait 2\nwait 15\n", methods, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("ToViewID: .BillingQRForPaymentView", waiting.Err);
            // The QR content is logged and ends with the same auth code A0001 that the status
            // polling sends.
            Assert.Contains("I/BARCODE: qr http://127.0.0.1/billing/A0001", waiting.Err);
            Assert.Contains("request_api getQRForPaymentAuthStatus server=10005 authcode=A0001", waiting.Err);
            Assert.Contains("PAY_RESULT=163", waiting.Err);

            // An account that does not pay on the TV gets the QR at once, without its methods.
            methods["billing/auth_status"] = "SUCCESS";
            methods["billing/tv_pay"] = null;
            var paid = Run("wait 2\nwait 15\n", methods, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            // Without tv_pay the program skips the pay-method query entirely; this substring check
            // also excludes the V3 form of the request.
            Assert.DoesNotContain("request_api getUserPaymethodInfo", paid.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=255, PAY_DETAIL={", paid.Err);
            Assert.Contains("\"InvoiceID\": \"INV1\"", paid.Err);
        }

        private const string Coupon = "{\"couponId\":\"C1\",\"couponName\":\"Spring 10\",\"couponType\":\"1\",\"couponAmount\":\"1.00\",\"useValidEndDate\":\"20271231\",\"applyYN\":\"Y\",\"subscribeYN\":\"Y\",\"actualPaymentDate\":\"20270105\"}";
        private const string Benefits = "[{\"benefitId\":\"GIFT2\",\"couponId\":\"C2\",\"couponName\":\"Gift 2\",\"couponType\":\"1\",\"couponAmount\":\"2.00\",\"useValidEndDate\":\"20271231\",\"applyYN\":\"Y\"}]";
        // A code typed on the IME, confirmed, then the redeem button; the refusal's popup closed with Back.
        private const string WrongCodeThenGift2 = "Return\nN\nO\nP\nE\nReturn\nReturn\nwait 1\nXF86Back\nwait 1\nReturn\nG\nI\nF\nT\n2\nReturn\nReturn\nwait 1\n";

        [Fact]
        public void PromotionCodesRegisterOnlyTheServersCodesAndApplyTheUsersCoupons()
        {
            // The deep link lists the user's coupons; a code the server has not is refused, its code registers its
            // coupon; then the listed coupon's Apply, Yes, and Back replies both.
            var settings = new Dictionary<string, string> { ["billing/coupons"] = "[" + Coupon + "]", ["billing/benefits"] = Benefits };
            // The deep link 3 script: the wrong code NOPE, then GIFT2 (each typed, confirmed and
            // redeemed), then Back. Down, Right, Return presses the listed coupon's Apply, Left
            // then Return chooses Yes, and a final Back sends the reply.
            var run = Run("wait 1\n" + WrongCodeThenGift2 + "XF86Back\nwait 1\nDown\nRight\nReturn\nwait 1\nLeft\nReturn\nwait 1\nXF86Back\nwait 1\n", settings,
                "OPEN_DEEPLINK_TYPE=3");
            Assert.Contains("request_api getUserBenefits", run.Err);
            // The register request is asserted together with the status line that immediately
            // follows it, so the refusal is tied to the NOPE request specifically.
            Assert.Contains("request_api registerBenefit server=10005 {\"storeId\":\"1\",\"storeProdCode\":\"1\",\"benefitId\":\"NOPE\"}\nI/BILLING_STUB: answer {\"status\":\"1160301\"", run.Err);
            // That refusal status produces the ADDCPFAIL event, and the popup it opens is closed
            // by the Back inside WrongCodeThenGift2.
            Assert.Contains("I/KPI: payment ADDCPFAIL EV126", run.Err);
            Assert.Contains("TextBox name=\"MainText\" text=\"Gift 2\"", run.Out);
            // Applying the listed coupon sends its couponId C1 with the same storeId and
            // storeProdCode values as the other account requests.
            Assert.Contains("request_api applySubscriptionCoupon server=10005 {\"storeId\":\"1\",\"storeProdCode\":\"1\",\"couponId\":\"C1\"}", run.Err);
            Assert.DoesNotContain("text=\"Spring 10\"", run.Out);
            // The reply counts one applied coupon, whose NextPaymentDate is taken from the
            // coupon's actualPaymentDate, and one registered benefit, GIFT2. The key names must
            // match exactly as written, including the space inside the RegisteredBenefitList key.
            Assert.Contains("PAY_RESULT=180, PAY_DETAIL={\"AppliedCouponCount\":\"1\",\"AppliedCouponList\":[{\"InvoiceID\":\"INV1\",\"NextPaymentDate\":\"20270105\"}],"
                + "\"RegisteredBenefitCount\":\"1\",\"RegisteredBenefitList \":[\"GIFT2\"]}", run.Err);

            // In a purchase (its coupon button): the refusal's popup, then the registered coupon counts in the price.
            settings["billing/paymethods"] = Card;
            // Up and Right from the card reach the coupon button. Replace turns every double
            // Return into a single one, so in a purchase each typed code gets one Return instead
            // of the two used in the deep link.
            var purchase = Run("wait 1\nReturn\nwait 1\nUp\nRight\n" + WrongCodeThenGift2.Replace("Return\nReturn\n", "Return\n"), settings,
                "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            // In a purchase the refused code logs ADDCPNERR with the message Code not valid, not
            // the ADDCPFAIL event of the deep link.
            Assert.Contains("I/KPI: payment ADDCPNERR EV055 {itemid=1;pcmsg=Code not valid;", purchase.Err);
            // Redeeming GIFT2 recalculates the invoice with coupon C2, the benefit's coupon.
            Assert.Contains("request_api requestCalc server=10005 invoiceid=INV1&couponid=C2", purchase.Err);
            // The shown price is the order total minus the coupon: 4.99 minus C2's 2.00 gives
            // 2.99, prefixed with the order's currency USD.
            Assert.Contains("BillingTextBox text=\"USD2.99\" shown", purchase.Out);
        }

        [Fact]
        public void HistoryDeepLinkListsThePurchasesOfTheApp()
        {
            // Two rows are returned, but only the first has the appId named in HistoryApp; the
            // second exists to check that other apps' purchases are left out.
            string history = "[{\"seq\":1,\"invoiceId\":\"INV9\",\"appId\":\"com.example.app\",\"productId\":\"P9\",\"productTitle\":\"Film\",\"productType\":\"1\",\"orderTime\":\"20261201120000\",\"productPrice\":\"4.99\",\"payMethod\":\"GCC\"},"
                + "{\"seq\":2,\"invoiceId\":\"INV8\",\"appId\":\"com.other.app\",\"productId\":\"P8\",\"productTitle\":\"Other\",\"productType\":\"1\",\"orderTime\":\"20261201120000\",\"productPrice\":\"1\",\"payMethod\":\"GCC\"}]";
            var run = Run("wait 1\n", new Dictionary<string, string> { ["billing/history"] = history },
                "OPEN_DEEPLINK_TYPE=2", "OPEN_DEEPLINK_DATA={\"HistoryApp\":\"com.example.app\",\"HistoryDetail\":\"2\"}");
            // The request asks for 48 rows from index 1. Its reqtype equals HistoryDetail, 2 here,
            // and its appid is the HistoryApp value.
            Assert.Contains("request_api getPurchaseHistory server=10005 pagesize=48&startidx=1&reqtype=2&appid=com.example.app", run.Err);
            Assert.Contains("BillingTextTileTripleLine name=\"TextTile\" text=\"Film\"", run.Out);
            Assert.DoesNotContain("Other", run.Out);
            // Deep link 2 with readable history replies 179 once the script has no more input.
            Assert.Contains("PAY_RESULT=179", run.Err);

            // An answer the history cannot read shows the retry popup.
            var unreadable = Run("wait 1\n", new Dictionary<string, string> { ["billing/history"] = history.Replace("\"seq\":1,", "\"seq\":1,\"cancelStatus\":\"N\",") },
                "OPEN_DEEPLINK_TYPE=2", "OPEN_DEEPLINK_DATA={\"HistoryApp\":\"com.example.app\",\"HistoryDetail\":\"2\"}");
            Assert.Contains("BillingPopup text=\"COM_SID_ERROR_KR_ERROR | COM_TV_SID_TRY_AGAIN_LATER [COM_TV_SID_OK]\" shown", unreadable.Out);
        }

        [Fact]
        public void SubscriptionsDeepLinkListsTheAppsSubscriptions()
        {
            // Deep link 5 before 2025: the subscription list (HistoryDetail 1) through the pre-launch's method check; Back replies.
            string subscription = "[{\"seq\":1,\"invoiceId\":\"INV5\",\"subscriptionId\":\"S5\",\"appId\":\"com.example.app\",\"productId\":\"P5\",\"productTitle\":\"Weekly\","
                + "\"productType\":\"4\",\"orderTime\":\"20261102100000\",\"payMethod\":\"GCC\",\"cancelStatus\":\"false\",\"cancellableYN\":\"Y\",\"nextPaymentTime\":\"20261202100000\"}]";
            // Shared by both runs: the app's history with HistoryDetail 1.
            string data = "OPEN_DEEPLINK_DATA={\"HistoryApp\":\"com.example.app\",\"HistoryDetail\":\"1\"}";
            // The T24.0.1 version override is what makes deep link 5 serve HistoryDetail 1 and
            // list subscriptions; the boot type and the empty FromViewID show that it opened
            // directly.
            var run = Run("wait 2\nXF86Back\nwait 1\n", new Dictionary<string, string> { ["billing/subscriptions"] = subscription, ["package/com.quavilor.tv.CSBilling/version"] = "T24.0.1" },
                "OPEN_DEEPLINK_TYPE=5", data);
            Assert.Contains("boot type: eWinBootSubscriptions", run.Err);
            Assert.Contains("FromViewID: , ToViewID: .BillingHistoryView", run.Err);
            // reqtype=1 comes from HistoryDetail 1, with the same page size and start index as the
            // purchase history.
            Assert.Contains("request_api getPurchaseHistory server=10005 pagesize=48&startidx=1&reqtype=1&appid=com.example.app", run.Err);
            Assert.Contains("BillingTextTileTripleLine name=\"TextTile\" text=\"Weekly\"", run.Out);
            Assert.Contains("PAY_RESULT=180, PAY_DETAIL={\"InvoiceRefundCount\":\"0\"", run.Err);

            // From 2025 only HistoryDetail 2 is served: the parameter error, whose OK closes it and leaves, replying cancelled.
            var refused = Run("wait 2\nReturn\nwait 1\n", null, "OPEN_DEEPLINK_TYPE=5", data);
            Assert.Contains("title: COM_SID_ERROR_KR_ERROR, description:history type not support, btnText:COM_TV_SID_OK", refused.Err);
            Assert.Contains("Button back: Button1Click", refused.Err);
            Assert.DoesNotContain("BillingPopup", refused.Out);
            Assert.DoesNotContain("request_api getPurchaseHistory", refused.Err);
            // The reply's PAY_DETAIL is a single space rather than empty, and the assertion
            // matches it exactly.
            Assert.Contains("reply Succeeded extra={PAY_RESULT=179, PAY_DETAIL= }", refused.Err);
        }

        [Fact]
        public void PurchaseHistoryDeepLinkOpensTheHistoryAndRepliesOnBack()
        {
            // A single row of product type 2 paid by PP, used to check that deep link 6 lists
            // plain purchases.
            string history = "[{\"seq\":1,\"invoiceId\":\"INV3\",\"appId\":\"com.example.app\",\"productId\":\"P3\",\"productTitle\":\"Album\",\"productType\":\"2\",\"orderTime\":\"20261110120000\",\"productPrice\":\"9.99\",\"payMethod\":\"PP\"}]";
            // Deep link 6 boots without subscriptions, titles the view purchase history, and on
            // Back replies 180 with an empty refund count.
            var run = Run("wait 2\nXF86Back\nwait 1\n", new Dictionary<string, string> { ["billing/history"] = history },
                "OPEN_DEEPLINK_TYPE=6", "OPEN_DEEPLINK_DATA={\"HistoryApp\":\"com.example.app\",\"HistoryDetail\":\"2\"}");
            Assert.Contains("boot type: eWinBootPaymentHistoryWithoutSubscriptions", run.Err);
            Assert.Contains("BillingTextBox name=\"Title\" text=\"COM_SID_PURCHASE_HISTORY\"", run.Out);
            Assert.Contains("BillingTextTileTripleLine name=\"TextTile\" text=\"Album\"", run.Out);
            Assert.Contains("PAY_RESULT=180, PAY_DETAIL={\"InvoiceRefundCount\":\"0\"", run.Err);
        }

        [Fact]
        public void PaypalSignInTileOpensTheLoginQR()
        {
            // PayPal (process type 5) not signed in: the management's sign-in tile; Continue before the phone signed in gives the notice.
            var run = Run("wait 2\nRight\nReturn\nwait 1\nReturn\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = "[{\"payMethod\":\"PP\",\"payProcessType\":\"5\"},{\"payMethod\":\"GCC\",\"payProcessType\":\"2\",\"creditCardInfos\":[]}]" },
                "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("BillingImageTileBottom text=\"COM_SID_PAYPAL_SIGN_IN\"", run.Out);
            Assert.Contains("FromViewID: .BillingManagementView, ToViewID: .BillingPaypalLoginView", run.Err);
            Assert.Contains("RootLayout name=\".BillingPaypalLoginViewRootLayout\" shown", run.Out);
            // The login view polls the PayPal token with the same auth code, and with no override
            // the notice asks the user to finish on the web first.
            Assert.Contains("request_api checkPPToken server=10005 authcode=A0001", run.Err);
            Assert.Contains("TV_SID_BILLING_CBMAR_SELELCT_DONE_AFTER_FINISHED_WEB [COM_TV_SID_OK]\" shown", run.Out);
            Assert.Contains("PAY_RESULT=179", run.Err);
        }

        [Fact]
        public void AnAccountThatVerifiesOnThePhoneGetsTheVerificationQR()
        {
            // The calculation asks for verification on the phone (PIN_PBP): after the PIN no pay request, the QR instead;
            // Continue while the phone has not paid shows the notice, and the purchase ends unpaid.
            var run = Run("wait 1\nReturn\nwait 1\nReturn\nwait 1\n1\n2\n3\n4\n5\n6\nwait 2\nReturn\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = Card, ["billing/pin"] = "123456", ["billing/pay_auth"] = "PIN_PBP" },
                "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("FromViewID: .BillingPurchaseView, ToViewID: .BillingPaymentVerificationView", run.Err);
            // The auth code request carries the pay method and invoice INV1. The later status
            // checks use the returned code A0001, and no pay request of any kind is sent.
            Assert.Contains("request_api getPaymentAuthCode server=10005 {\"payMethod\":\"GCC\",\"invoiceId\":\"INV1\"", run.Err);
            Assert.DoesNotContain("request_api requestPay", run.Err);
            Assert.Contains("request_api getPaymentAuthStatus server=10005 authcode=A0001", run.Err);
            Assert.Contains("TV_SID_BILLING_CAOCT_PAYMENT_NOT_COMPLETED [COM_TV_SID_OK]\" shown", run.Out);
            Assert.Contains("PAY_RESULT=163", run.Err);
        }

        [Fact]
        public void ManagementOpensTheCardsAndThePinSetupQRThatPolls()
        {
            // Right then Return selects the second management tile, BillingItemView0-1, which
            // opens card management listing the one card.
            var cards = Run("wait 2\nRight\nReturn\nwait 1\n", new Dictionary<string, string> { ["billing/paymethods"] = Card }, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("ManagementTile name=\"BillingItemView0-1\" shown", cards.Out);
            Assert.Contains("ToViewID: .BillingCardManagementView", cards.Err);
            Assert.Contains("CardManagementListTile name=\"BillingItemView0-0\"", cards.Out);

            // With no pay methods, Return on the first management tile opens the setup-PIN QR. The
            // wait 20 lets its status polling run and report ONGOING before the run replies 179.
            var pin = Run("wait 2\nReturn\nwait 1\nwait 20\n", null, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("ToViewID: .BillingQRForSetupPINView", pin.Err);
            Assert.Contains("request_api getQRForSetupPINAuthStatus server=10005 authcode=A0001", pin.Err);
            Assert.Contains("PaymentStatus: ONGOING", pin.Err);
            Assert.Contains("PAY_RESULT=179", pin.Err);
        }

        [Fact]
        public void HistoryCancelsASubscriptionAndRepliesIt()
        {
            // Before 2025 the history deep link lists subscriptions (detail 1); the row's unsubscribe button, Yes, then Back.
            string subscription = "[{\"seq\":1,\"invoiceId\":\"INV6\",\"subscriptionId\":\"S6\",\"appId\":\"com.example.app\",\"productId\":\"P6\",\"productTitle\":\"Monthly\","
                + "\"productType\":\"4\",\"orderTime\":\"20261102100000\",\"payMethod\":\"PP\",\"cancelStatus\":\"false\",\"cancellableYN\":\"Y\",\"nextPaymentTime\":\"20261202100000\"}]";
            // Deep link 2 with detail 1 under version T24.0.1 lists subscriptions. Right and
            // Return press the row's unsubscribe button, Left and Return choose Yes, and Back
            // replies.
            var run = Run("wait 1\nRight\nReturn\nwait 1\nLeft\nReturn\nwait 1\nXF86Back\nwait 1\n",
                new Dictionary<string, string> { ["billing/subscriptions"] = subscription, ["package/com.quavilor.tv.CSBilling/version"] = "T24.0.1" },
                "OPEN_DEEPLINK_TYPE=2", "OPEN_DEEPLINK_DATA={\"HistoryApp\":\"com.example.app\",\"HistoryDetail\":\"1\"}");
            Assert.Contains("COM_SID_DO_YOU_WANT_TO_CANCEL_THE_SUBSCRIPTION", run.Err);
            // The cancel request sends the subscriptionId S6, but the reply lists the row's
            // invoiceId INV6 under SubscriptionCancelList.
            Assert.Contains("request_api cancelSubscription server=10005 {\"storeId\":\"1\",\"storeProdCode\":\"1\",\"cancelSubscriptionId\":\"S6\"}", run.Err);
            Assert.Contains("PAY_RESULT=180, PAY_DETAIL={\"InvoiceRefundCount\":\"0\",\"InvoiceRefundList\":[],\"SubscriptionCancelCount\":\"1\",\"SubscriptionCancelList\":[\"INV6\"]", run.Err);
        }

        [Fact]
        public void CardManagementDeletesACardAndChangesItsZipCode()
        {
            // The card tile's delete button (its ZIP button shows only in the US), Delete in the popup.
            string cards = "[{\"payMethod\":\"GCC\",\"payProcessType\":\"1\",\"creditCardInfos\":[{\"cardId\":\"7\",\"cardType\":\"VISA\",\"cardAccountLast4Number\":\"1111\",\"zipCode\":\"12345\"},"
                + "{\"cardId\":\"9\",\"cardType\":\"MASTER\",\"cardAccountLast4Number\":\"5555\",\"zipCode\":\"54321\"}]}]";
            // Right, Right, Return on the first card's tile presses its delete button, and Left,
            // Return confirms. The program first checks the card's subscriptions and then deletes
            // card 7, leaving only one tile, BillingItemView0-0.
            var delete = Run("wait 2\nRight\nReturn\nwait 1\nRight\nRight\nReturn\nwait 1\nLeft\nReturn\nwait 1\n", new Dictionary<string, string> { ["billing/paymethods"] = cards }, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("request_api getSubscriptionListRelatedWithCreditCard server=10005 cardId=7", delete.Err);
            Assert.Contains("request_api deletePaymethodV3 server=10005 {\"storeId\":\"1\",\"storeProdCode\":\"1\",\"creditCardInfo\":{\"cardId\":\"7\"}}", delete.Err);
            Assert.Contains("CardManagementListTile name=\"BillingItemView0-0\"", delete.Out);
            Assert.DoesNotContain("CardManagementListTile name=\"BillingItemView0-1\"", delete.Out);

            // With country code US the ZIP button is present and the same keys reach it. Typing
            // 94103, then Down and Return, validates the code and sends it for card 7, after which
            // the ZIP popup is gone.
            var zip = Run("wait 2\nRight\nReturn\nwait 1\nRight\nRight\nReturn\nwait 1\n9\n4\n1\n0\n3\nDown\nReturn\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = cards, ["db/comss/countrycode"] = "US" }, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("request_api checkZipCodeValidation server=10005 zipcode=94103", zip.Err);
            Assert.Contains("request_api changeUpdateZipCode server=10005 {\"storeId\":\"1\",\"storeProdCode\":\"1\",\"creditCardInfo\":{\"cardId\":\"7\",\"zipCode\":\"94103\"}}", zip.Err);
            Assert.DoesNotContain("EditZIPCodePopup", zip.Out);

            // A ZIP code the server does not recognize keeps the popup, its label says so.
            var wrong = Run("wait 2\nRight\nReturn\nwait 1\nRight\nRight\nReturn\nwait 1\n9\n4\nDown\nReturn\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = cards, ["db/comss/countrycode"] = "US" }, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("BillingInputFieldStack name=\"inputField\" text=\"94\" shown\n              TextBox name=\"Label\" text=\"TV_SID_BILLING_ZIP_CODE_NOT_RECOGNIZED\" shown", wrong.Out);
            Assert.DoesNotContain("request_api changeUpdateZipCode", wrong.Err);
        }

        // Card entry on the TV: the number and the security code through the secure keyboard (Return opens and closes it),
        // the expiration date and the ZIP code typed into their fields, then the register button.
        private const string NoCardOnTV = "[{\"payMethod\":\"GCC\",\"payProcessType\":\"1\",\"creditCardInfos\":[]}]";
        /// <summary>
        /// Sixteen digits, a 4 followed by fifteen 1s, on the secure keyboard fill a 14 to 16 digit
        /// field. Then come expiration 1229, security code 123 (also on the secure keyboard), ZIP
        /// 94105, and the register button.
        /// </summary>
        private const string TypeCard = "Return\n4\n1\n1\n1\n1\n1\n1\n1\n1\n1\n1\n1\n1\n1\n1\n1\nReturn\nDown\n1\n2\n2\n9\nDown\nReturn\n1\n2\n3\nReturn\nDown\n9\n4\n1\n0\n5\nDown\nReturn\nwait 1\n";

        [Fact]
        public void CardEntryOnTheTVSendsTheRegistrationAndShowsItsFailure()
        {
            var purchase = Run("wait 2\n" + TypeCard, new Dictionary<string, string> { ["billing/paymethods"] = NoCardOnTV },
                "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("ToViewID: .BillingAddCardOnTVView", purchase.Err);
            // The secure keyboard reports the allowed length 14 to 16, and both secure fields
            // render only asterisks: sixteen for the card number and three for the security code.
            Assert.Contains("I/SECUREIME: show type 1 length 14-16", purchase.Err);
            Assert.Contains("BillingInputFieldStack name=\"cardNumberInputfield\" text=\"****************\"", purchase.Out);
            Assert.Contains("BillingInputFieldStack name=\"securityCodeInputfield\" text=\"***\"", purchase.Out);
            Assert.Contains("request_api registerPaymethodV3 server=10005", purchase.Err);
            Assert.Contains("\"expirationDate\":\"1229\"", purchase.Err);
            Assert.Contains("\"zipCode\":\"94105\"", purchase.Err);
            // The typed card number must never reach the logged registration request as a plain
            // cardNumber value, while the expiration date and ZIP code do.
            Assert.DoesNotContain("\"cardNumber\":\"4111", purchase.Err);
            // Without a billing/register_status override the registration fails, and the purchase
            // still ends with 163.
            Assert.Contains("BillingPopup text=\" | Card registration failed [COM_TV_SID_OK]\" shown", purchase.Out);
            Assert.Contains("PAY_RESULT=163", purchase.Err);

            // The same typing from the management screen, reached by Right and Return on the
            // second tile, opens the add-card view and fails the same way.
            var management = Run("wait 2\nRight\nReturn\nwait 1\n" + TypeCard, new Dictionary<string, string> { ["billing/paymethods"] = NoCardOnTV }, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("FromViewID: .BillingManagementView, ToViewID: .BillingAddCardOnTVView", management.Err);
            Assert.Contains("request_api registerPaymethodV3", management.Err);
            Assert.Contains("Card registration failed [COM_TV_SID_OK]\" shown", management.Out);
        }

        [Fact]
        public void ARegisteredCardReturnsToTheManagementScreen()
        {
            // The billing/register_status override makes registration succeed. The program passes
            // through the circle end view, returns to management, and leaves no add-card view or
            // failure popup rendered.
            var run = Run("wait 2\nRight\nReturn\nwait 1\n" + TypeCard,
                new Dictionary<string, string> { ["billing/paymethods"] = NoCardOnTV, ["billing/register_status"] = "100000" }, "OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("FromViewID: .BillingAddCardOnTVView, ToViewID: .BillingCircleEndView", run.Err);
            Assert.Contains("RootLayout name=\".BillingManagementViewRootLayout\" shown", run.Out);
            Assert.DoesNotContain("AddCardOnTV", run.Out);
            Assert.DoesNotContain("Card registration failed", run.Out);
        }

        [Fact]
        public void KeysRotateTheScreenShowTheToastAndTheVersion()
        {
            // A rotation setting changed mid-run is logged as portrait mode, and XF86MultiView
            // shows the not-available toast. Typing 1, 5, 3, 0, 0 on the purchase screen requests
            // the helper version and shows it.
            var run = Run("wait 2\nset sensor/rotation=Degree_90\nwait 1\nXF86MultiView\nwait 1\n1\n5\n3\n0\n0\nwait 1\n",
                new Dictionary<string, string> { ["billing/paymethods"] = Card }, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("Portrait Mode", run.Err);
            Assert.Contains("PopupToast text=\" | SID_NOT_AVAILABLE\"", run.Out);
            Assert.Contains("request_api getHelperVersion", run.Err);
            Assert.Contains("Billing Helper : 1.0", run.Out);
        }

        [Fact]
        public void BackPopsTheScreensAndAsksBeforeExitingAtTheRoot()
        {
            // The purchase's payment info button opens the management screen on top; Back pops it, the next Back asks, Exit replies.
            var run = Run("wait 1\nReturn\nwait 1\nDown\nDown\nReturn\nwait 1\nXF86Back\nwait 1\nXF86Back\nwait 1\nLeft\nReturn\n",
                new Dictionary<string, string> { ["billing/paymethods"] = Card }, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("StackLevel: 1, ClearLevel: 0, FromViewID: .BillingPurchaseView, ToViewID: .BillingManagementView", run.Err);
            Assert.Contains("Back viewID : .BillingPurchaseView", run.Err);
            Assert.Contains("Text: TV_SID_DO_YOU_WANT_TO_EXIT", run.Err);
            Assert.Contains("button index: 0, event type: Clicked", run.Err);
            // Choosing Exit logs BCEXITYES and then replies 163 with the order echoed.
            Assert.Contains("I/KPI: payment BCEXITYES EV114 {itemid=1;sid=", run.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL={\"OrderItemID\":\"1\"", run.Err);
        }

        [Fact]
        public void ALanguageChangeEndsThePurchaseCancelled()
        {
            // The program ends at the change: the Back after it opens no exit popup.
            var run = Run("wait 2\nset db/menu_widget/language=de_DE.UTF-8\nwait 1\nXF86Back\nwait 1\n", new Dictionary<string, string> { ["billing/paymethods"] = Card },
                "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.DoesNotContain("TV_SID_DO_YOU_WANT_TO_EXIT", run.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL={\"OrderItemID\":\"1\"", run.Err);
        }

        [Fact]
        public void ServerStatesShowTheirErrorPopups()
        {
            // The maintenance server state is detected by the online check before any purchase
            // screen and shown as the maintenance popup.
            var maintenance = Run("wait 1\n", new Dictionary<string, string> { ["billing/server"] = "maintenance" }, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("request_api checkNetworkOnline", maintenance.Err);
            Assert.Contains("COM_TV_SID_SERVER_IS_UNDER_MAINTENANCE_KR_APPS16", maintenance.Out);

            // The offline state shows the network troubleshooting message and still replies 163.
            var offline = Run("wait 1\n", new Dictionary<string, string> { ["billing/server"] = "offline" }, "APP_ID=com.example.app", "SERVER_TYPE=PRD", PayDetail);
            Assert.Contains("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION", offline.Out);
            Assert.Contains("PAY_RESULT=163", offline.Err);
        }
    }

    /// <summary>
    /// The CSBilling collection named on the test class refers to this definition; disabling
    /// parallelization makes its runs execute one at a time and not alongside other collections.
    /// </summary>
    [CollectionDefinition("CSBilling", DisableParallelization = true)]
    public class CSBillingCollection
    {
    }
}
