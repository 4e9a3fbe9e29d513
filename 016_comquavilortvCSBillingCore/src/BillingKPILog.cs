/*
 * Records KPI events for the payment flow through the Tizen TV logger. Pages are kept on a stack
 * of StBLState entries and each one is logged when it leaves; button and result events are logged
 * as soon as they are reported. Init builds two static tables that map each page or event category
 * to the name that is sent, a delegate that builds the description string at send time, and, for
 * pages, a screen, popup or none type. EnterPage and OnEnterPopup push entries; OnExitPage,
 * OnExitPopup and OnTerminateBillingClient log the top entry and pop it; SendEventLog logs one
 * event. Descriptions are brace-wrapped, semicolon-separated key=value lists built from the stack
 * top, PaymentManager, RequestManager, a session id and values stored earlier by the setters. Init
 * must run before any of these calls, because the tables and the stack start out null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Logger;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingKPILog
    {
        #region Singleton

        /// <summary>
        /// Returns the object created by the static initializer below. Callers that go through
        /// Instance therefore share one page stack, one pair of lookup tables and one set of stored
        /// setter values.
        /// </summary>
        public static BillingKPILog Instance => instance;
        private static readonly BillingKPILog instance = new BillingKPILog();

        #endregion

        #region Value

        /// <summary>
        /// Passed as the first argument to Logger.AddEventLogSync by both SendLogSync overloads, so
        /// every page and event record from this class goes under this one service name.
        /// </summary>
        private readonly string LOG_BILLING_SERVICE_NAME = "payment";
        /// <summary>
        /// Each entry pairs the page that was current before it with the page or popup it
        /// represents, plus the timing that descriptions read when the entry is logged. A popup is
        /// pushed on top of the page it opens over. The field is null until Init runs, and
        /// IsStackEmpty treats null as empty.
        /// </summary>
        private Stack<StBLState> pageStack;
        /// <summary>
        /// Sent as fp=Y or fp=N by GetFieldPopulatedEventDesc. It keeps the last value set, because
        /// nothing here resets it between events.
        /// </summary>
        private string showFieldPopulated = "N";
        /// <summary>
        /// Sent as the nc key by GetPromotionalCodesPageIMEEventDesc, which the ADDPRMDONE and
        /// ADDPRMCNCL events use.
        /// </summary>
        private string newCode = "";
        /// <summary>
        /// Sent as pcmsg by the promo popup descriptor and by the ADDCPNERR descriptor. The message
        /// must be stored before those events are sent.
        /// </summary>
        private string promoMsg = "";
        /// <summary>
        /// Sent as pcmsg by GetQRPopupMessageTextEventDesc instead of promoMsg.
        /// </summary>
        private string qrPopupMsg = "";
        /// <summary>
        /// Sent as cf=Y or cf=N in the PAYNOW event description.
        /// </summary>
        private string changeFlag = "N";
        private string giftCardCode = "";
        private string couponId = "";
        /// <summary>
        /// Sent as san, next to scn from selectedCouponName, when the APPLYCP event is logged.
        /// </summary>
        private string selectedApp = "";
        private string selectedCouponName = "";
        private string payInfoSelectedCouponCode = "";
        /// <summary>
        /// Sent as sgcn, together with pisgcc from payInfoSelectedGiftCardCode, by the DTAILPROMO
        /// event description.
        /// </summary>
        private string selectedGiftCardName = "";
        private string payInfoSelectedGiftCardCode = "";
        /// <summary>
        /// Assigned once in the constructor from the installed package version. It is appended as
        /// the appver key whenever year is 22 or more.
        /// </summary>
        private readonly string appVer = "";
        /// <summary>
        /// Starts at 22 and is replaced by two digits parsed from appVer. If the parse fails it
        /// stays 22, so AddAppVerKey still adds the appver key.
        /// </summary>
        private readonly int year = 22;
        /// <summary>
        /// Keyed by page category. Item1 is the name that is sent, Item2 builds the description
        /// when the page is logged, and Item3 decides whether the page counts as a popup in
        /// OnTerminateBillingClient. The table is static but filled by the instance method Init.
        /// </summary>
        private static Dictionary<BLKPIPageCategory, Tuple<string, Func<string>, BLKPIPageType>> pageItems = null;
        /// <summary>
        /// Keyed by event category. The key is the name that is sent and the value builds the
        /// description at send time. The table is static, like pageItems, and filled by Init.
        /// </summary>
        private static Dictionary<BLKPIEventCategory, KeyValuePair<string, Func<string>>> eventItems = null;
        /// <summary>
        /// The reference time for the du key in event descriptions, set through SetStartTime. Page
        /// descriptions take their duration from the stack-top entry instead.
        /// </summary>
        private long startTime = 0;
        private bool IsStackEmpty => pageStack == null || pageStack.Count == 0;
        /// <summary>
        /// Updated only by EnterPage. Popups are pushed without changing currentPage or prePage, so
        /// these two fields follow screens that were entered through view ids.
        /// </summary>
        private BLKPIPageCategory currentPage = new();
        /// <summary>
        /// Holds the page that was current before the last EnterPage. It is passed to
        /// KPIUtil.GetCurPage so the next page can be resolved from it.
        /// </summary>
        private BLKPIPageCategory prePage = new();

        #endregion

        #region Constructor

        /// <summary>
        /// Reads the installed version of the billing package once and derives the year that
        /// controls the appver key. Failures are logged and leave the defaults in place, so
        /// creating the singleton never throws from the parse.
        /// </summary>
        public BillingKPILog()
        {
            BillingLogger.Info("");
            appVer = Utils.GetAPPVersion("com.quavilor.tv.CSBilling");
            BillingLogger.Info("==========================KPI AppVersion==============" + appVer);
            try
            {
                // Takes the two characters after the first one. For example, "X23.1" gives "23"
                // and year 23, while a version shorter than three characters, or a null one,
                // throws and is caught below.
                year = int.Parse(appVer.Substring(1, 2), CultureInfo.InvariantCulture);
                BillingLogger.Info("==========================KPI Year====================" + year.ToString());
            }
            catch (Exception ex)
            {
                // On this path year keeps its initial value of 22.
                BillingLogger.Err("ex.message = " + ex.Message);
            }
        }

        #endregion

        #region Setter

        /// <summary>
        /// The stored value is read only when an event description is built, so it must be set
        /// before SendEventLog is called for events that report du.
        /// </summary>
        public void SetStartTime(long time)
        {
            startTime = time;
        }

        /// <summary>
        /// Stores the flag as the letter sent in the fp key, so descriptions do not need to convert
        /// it.
        /// </summary>
        public void SetFieldPopulated(bool bIsFieldPopulated)
        {
            showFieldPopulated = bIsFieldPopulated ? "Y" : "N";
        }

        public void SetNewCode(string code)
        {
            newCode = code;
        }

        public void SetPromoMsg(string msg)
        {
            promoMsg = msg;
        }

        public void SetQRPopupMsg(string msg)
        {
            qrPopupMsg = msg;
        }

        /// <summary>
        /// Converted to the letter sent in the cf key of the PAYNOW description.
        /// </summary>
        public void SetChangeFlag(bool bChangeFlag)
        {
            changeFlag = bChangeFlag ? "Y" : "N";
        }

        public void SetSelectedGiftCardCode(string code)
        {
            giftCardCode = code;
        }

        public void SetSelectedCouponCode(string code)
        {
            couponId = code;
        }

        public void SetSelectedApp(string app)
        {
            selectedApp = app;
        }

        public void SetSelectedCouponName(string strSelectedCouponName)
        {
            selectedCouponName = strSelectedCouponName;
        }

        public void SetPayInfoSelectedCouponCode(string code)
        {
            payInfoSelectedCouponCode = code;
        }

        public void SetSelectedGiftCardName(string strSelectedGiftCardName)
        {
            selectedGiftCardName = strSelectedGiftCardName;
        }

        public void SetPayInfoSelectedGiftCardCode(string strPayInfoSelectedGiftCardCode)
        {
            payInfoSelectedGiftCardCode = strPayInfoSelectedGiftCardCode;
        }

        #endregion

        #region Manage Page

        /// <summary>
        /// Must run before any page or event call. It creates the stack and both lookup tables, and
        /// every lookup dereferences these tables without a null check. Calling it again replaces
        /// all three with new ones, so pending stack entries are dropped without being logged, and
        /// no duplicate-key error occurs.
        /// </summary>
        public void Init()
        {
            BillingLogger.Info("");
            pageStack = new Stack<StBLState>();
            pageItems = new Dictionary<BLKPIPageCategory, Tuple<string, Func<string>, BLKPIPageType>>();
            eventItems = new Dictionary<BLKPIEventCategory, KeyValuePair<string, Func<string>>>();

            #region PageItems

            // The NULL and MAX entries use the empty description and NONE_TYPE, so logging them
            // sends a name with an empty description and never counts as a popup.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG_NULL, Tuple.Create<string, Func<string>, BLKPIPageType>("PAGENONE", GetEmptyPageDesc, BLKPIPageType.NONE_TYPE));
            // The payment method page is the only page whose description has no pp key, because it
            // uses GetPayMethodPageDesc.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG001, Tuple.Create<string, Func<string>, BLKPIPageType>("SELECTMETHOD", GetPayMethodPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG002, Tuple.Create<string, Func<string>, BLKPIPageType>("PPSIGN", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            // POPUP_TYPE entries are the ones that OnTerminateBillingClient pops and logs before
            // the page beneath them.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG003, Tuple.Create<string, Func<string>, BLKPIPageType>("PPTERM", GetNomalPopupDesc, BLKPIPageType.POPUP_TYPE));

            // These pages add the purchase transaction keys (ivid, pm, sa and cc) through
            // GetPurchaseInfoDesc.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG004, Tuple.Create<string, Func<string>, BLKPIPageType>("MBPUTNUM", GetPurchaseInfoDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG005, Tuple.Create<string, Func<string>, BLKPIPageType>("MBAUTH", GetPurchaseInfoDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG006, Tuple.Create<string, Func<string>, BLKPIPageType>("SCNCARDREG", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG007, Tuple.Create<string, Func<string>, BLKPIPageType>("CARDREG", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG008, Tuple.Create<string, Func<string>, BLKPIPageType>("PPCDPAY", GetPurchaseInfoDesc, BLKPIPageType.SCREEN_TYPE));

            pageItems.Add(BLKPIPageCategory.BL_KPI_PG009, Tuple.Create<string, Func<string>, BLKPIPageType>("PINSETUP", GetNomalPopupDesc, BLKPIPageType.POPUP_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG010, Tuple.Create<string, Func<string>, BLKPIPageType>("PINCHK", GetNomalPopupDesc, BLKPIPageType.POPUP_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG011, Tuple.Create<string, Func<string>, BLKPIPageType>("CMPLTPAY", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG012, Tuple.Create<string, Func<string>, BLKPIPageType>("PINRESET", GetNomalPopupDesc, BLKPIPageType.POPUP_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG013, Tuple.Create<string, Func<string>, BLKPIPageType>("PAYMENTINFO", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG014, Tuple.Create<string, Func<string>, BLKPIPageType>("HISTORY", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG015, Tuple.Create<string, Func<string>, BLKPIPageType>("WRONGPWD", GetNomalPopupDesc, BLKPIPageType.POPUP_TYPE));
            // The promotional-code descriptor leaves out the appid and itemid keys, so these pages
            // log only pp, timing, session and version.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG016, Tuple.Create<string, Func<string>, BLKPIPageType>("KRADDCARD", GetPromotionalCodePageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG017, Tuple.Create<string, Func<string>, BLKPIPageType>("KREDTCARD", GetPromotionalCodePageDesc, BLKPIPageType.SCREEN_TYPE));
            // The exit popup uses its own descriptor, which also leaves out the app and item keys.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG018, Tuple.Create<string, Func<string>, BLKPIPageType>("BCEXIT", GetExitPopupDesc, BLKPIPageType.POPUP_TYPE));
            // MBCMPLT is registered as NONE_TYPE with an empty description, unlike the other
            // numbered pages.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG019, Tuple.Create<string, Func<string>, BLKPIPageType>("MBCMPLT", GetEmptyPageDesc, BLKPIPageType.NONE_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG020, Tuple.Create<string, Func<string>, BLKPIPageType>("MNGPROMO", GetPromotionalCodePageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG021, Tuple.Create<string, Func<string>, BLKPIPageType>("SUBSCRIPTIONS", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            // Both second-screen payment pages use GetSecondScreenPaymentDesc: PG022 as a popup
            // and PG024 as a screen. They log ivid and pm but not sa or cc.
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG022, Tuple.Create<string, Func<string>, BLKPIPageType>("SCNPAYCC", GetSecondScreenPaymentDesc, BLKPIPageType.POPUP_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG023, Tuple.Create<string, Func<string>, BLKPIPageType>("SCNPPSIGN", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG024, Tuple.Create<string, Func<string>, BLKPIPageType>("SCNPAYCCFS", GetSecondScreenPaymentDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG025, Tuple.Create<string, Func<string>, BLKPIPageType>("QRPAY", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));
            pageItems.Add(BLKPIPageCategory.BL_KPI_PG026, Tuple.Create<string, Func<string>, BLKPIPageType>("QRPIN", GetNomalPageDesc, BLKPIPageType.SCREEN_TYPE));

            pageItems.Add(BLKPIPageCategory.BL_KPI_PG_MAX, Tuple.Create<string, Func<string>, BLKPIPageType>("PAGEMAX", GetEmptyPageDesc, BLKPIPageType.NONE_TYPE));

            #endregion

            #region EventItems

            // Each event maps to a name and a descriptor. The descriptor decides which stored
            // values appear: the item id variant adds itemid and sid, the field-populated one adds
            // fp and du, and the duration one adds du.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV_NULL, KeyValuePairCreate("EVENTNONE", GetEmptyEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV001, KeyValuePairCreate("PPDROPDOWN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV002, KeyValuePairCreate("PPSIGNIN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV003, KeyValuePairCreate("PPCANCEL", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV004, KeyValuePairCreate("PPEMAILSLT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV005, KeyValuePairCreate("PPEMAILRMV", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV006, KeyValuePairCreate("PPEMAILX", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV007, KeyValuePairCreate("PPEMAILCLS", GetBasicEventDescContainingItemIDDesc));
            // The field-populated descriptor reports fp and du, and both depend on
            // SetFieldPopulated and SetStartTime being called before the event is sent.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV008, KeyValuePairCreate("PPACNTDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV009, KeyValuePairCreate("PPACNTCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV010, KeyValuePairCreate("PPPWDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV011, KeyValuePairCreate("PPPWDCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV012, KeyValuePairCreate("PPPWDPASS", GetEmptyEventDesc));
            // Duration events measure from the startTime field, not from the stack top, so
            // SetStartTime must mark the start of what is being timed.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV013, KeyValuePairCreate("PPTERMYES", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV014, KeyValuePairCreate("PPTERMNO", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV015, KeyValuePairCreate("PPTERMPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV016, KeyValuePairCreate("PPSIGNERR", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV017, KeyValuePairCreate("PPSIGNPASS", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV018, KeyValuePairCreate("MBNUM", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV019, KeyValuePairCreate("MBREMEMBER", GetEmptyEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV020, KeyValuePairCreate("MBSEND", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV021, KeyValuePairCreate("MBSENDPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV022, KeyValuePairCreate("MBREAUTH", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV023, KeyValuePairCreate("MBAUTHOK", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV024, KeyValuePairCreate("MBAUTHPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV025, KeyValuePairCreate("SCNREAUTH", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV026, KeyValuePairCreate("SCNCNTN", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV027, KeyValuePairCreate("SCNMAILPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV028, KeyValuePairCreate("SCNAUTHPASS", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV029, KeyValuePairCreate("CDREGNUM", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV030, KeyValuePairCreate("CDNUMDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV031, KeyValuePairCreate("CDNUMCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV032, KeyValuePairCreate("CDREGMON", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV033, KeyValuePairCreate("CDREGYEAR", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV034, KeyValuePairCreate("CDREGCW", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV035, KeyValuePairCreate("CDCWDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV036, KeyValuePairCreate("CDCWCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV037, KeyValuePairCreate("CDREGNAME", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV038, KeyValuePairCreate("CDNAMEDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV039, KeyValuePairCreate("CDNAMECNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV040, KeyValuePairCreate("CDREGCPF", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV041, KeyValuePairCreate("CDCPFDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV042, KeyValuePairCreate("CDCPFCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV043, KeyValuePairCreate("CDREDADD", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV044, KeyValuePairCreate("CDREGERR", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV045, KeyValuePairCreate("CDREGPASS", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV046, KeyValuePairCreate("PAYADDCPN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV047, KeyValuePairCreate("PAYSLCTCPN", GetBasicEventDescContainingItemIDDesc));
            // PAYNOW uses the descriptor that also carries cf from SetChangeFlag.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV048, KeyValuePairCreate("PAYNOW", GetPurchasePageCenterBtnEventDesc));
            // PAYPASS, PAYERR and CPLTDONE add the pm key, read from PaymentManager at send time.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV049, KeyValuePairCreate("PAYPASS", GetBasicEventDescContainingItemIDAndPayMethodDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV050, KeyValuePairCreate("PAYERR", GetBasicEventDescContainingItemIDAndPayMethodDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV051, KeyValuePairCreate("PAYMTHDCHNG", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV052, KeyValuePairCreate("PAYINFO", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV053, KeyValuePairCreate("ADDCPNDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV054, KeyValuePairCreate("ADDCPNCNCL", GetFieldPopulatedEventDesc));
            // ADDCPNERR sends itemid together with the message stored by SetPromoMsg.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV055, KeyValuePairCreate("ADDCPNERR", GetPurchseRedeemBenefitFailEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV056, KeyValuePairCreate("ADDCPNPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV057, KeyValuePairCreate("ADDCPNOK", GetFieldPopulatedEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV058, KeyValuePairCreate("PINENTER", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV059, KeyValuePairCreate("PINCONFIRM", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV060, KeyValuePairCreate("PINSETCNCL", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV061, KeyValuePairCreate("PINSETERR", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV062, KeyValuePairCreate("PINSETPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV063, KeyValuePairCreate("PINCHKENTER", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV064, KeyValuePairCreate("PINCHKCANCEL", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV065, KeyValuePairCreate("CPLTDONE", GetBasicEventDescContainingItemIDAndPayMethodDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV066, KeyValuePairCreate("CPLTCHANGE", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV067, KeyValuePairCreate("CPLTPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV068, KeyValuePairCreate("CPLTERR", GetEmptyEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV069, KeyValuePairCreate("RESETENTER", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV070, KeyValuePairCreate("RESETYES", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV071, KeyValuePairCreate("RESETNO", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV072, KeyValuePairCreate("RESETPASS", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV073, KeyValuePairCreate("IFRESETPIN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV074, KeyValuePairCreate("IFPPLOGOUT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV075, KeyValuePairCreate("IFCHANGECC", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV076, KeyValuePairCreate("IFRMVCC", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV077, KeyValuePairCreate("IFHISTORY", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV078, KeyValuePairCreate("PPOUTYES", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV079, KeyValuePairCreate("PPOUTNO", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV080, KeyValuePairCreate("PPOUTPASS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV081, KeyValuePairCreate("PPOUTERR", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV082, KeyValuePairCreate("RMVCCYES", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV083, KeyValuePairCreate("RMVCCNO", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV084, KeyValuePairCreate("RMVCCPASSOK", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV085, KeyValuePairCreate("RMVCCPASS", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV086, KeyValuePairCreate("HSTCNCL", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV087, KeyValuePairCreate("HSTRFND", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV088, KeyValuePairCreate("HSTOPEN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV089, KeyValuePairCreate("HSTDOWN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV090, KeyValuePairCreate("HSTCNCLPSS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV091, KeyValuePairCreate("HSTRFNDPSS", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV092, KeyValuePairCreate("CHMAILDONE", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV093, KeyValuePairCreate("CHMAILCNCL", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV094, KeyValuePairCreate("SSPWDDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV095, KeyValuePairCreate("SSPWDCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV096, KeyValuePairCreate("SSPWDPASS", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV097, KeyValuePairCreate("SSPWDFAIL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV098, KeyValuePairCreate("SSAPWDERR", GetDurationEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV099, KeyValuePairCreate("BCTEMRSYES", GetEmptyEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV100, KeyValuePairCreate("BCTEMRSNO", GetEmptyEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV101, KeyValuePairCreate("KRADDNUM", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV102, KeyValuePairCreate("KRADDRMMBR", GetEmptyEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV103, KeyValuePairCreate("KRADDSEND", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV104, KeyValuePairCreate("KAADDSMSOK", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV105, KeyValuePairCreate("KREDTNUM", GetBasicEventDescContainingItemIDDesc));
            // The EV106 entry is kept with an empty description, so a lookup for it returns a name
            // instead of logging the missing-EVID error.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV106, KeyValuePairCreate("REMOVED_EV", GetEmptyEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV107, KeyValuePairCreate("KREDTSEND", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV108, KeyValuePairCreate("KREDTSMSOK", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV109, KeyValuePairCreate("TERMINFO", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV110, KeyValuePairCreate("CDZIP", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV111, KeyValuePairCreate("CDZIPDONE", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV112, KeyValuePairCreate("CDZIPCNCL", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV113, KeyValuePairCreate("PINCHKRRT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV114, KeyValuePairCreate("BCEXITYES", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV115, KeyValuePairCreate("BCEXITNO", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV116, KeyValuePairCreate("IFPROCODE", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV117, KeyValuePairCreate("IFSHIPPING", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV118, KeyValuePairCreate("MBCONFIRM", GetEmptyEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV119, KeyValuePairCreate("PAYSLCTGC", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV120, KeyValuePairCreate("UNDERMIN", GetBasicEventDescContainingItemIDDesc));

            // From here, several entries use descriptors without itemid. GetBasicEventDesc sends
            // only sid and the version key, and the promo descriptors add values stored by the
            // setters.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV121, KeyValuePairCreate("ADDPROMO", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV122, KeyValuePairCreate("ADDPRMDONE", GetPromotionalCodesPageIMEEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV123, KeyValuePairCreate("ADDPRMCNCL", GetPromotionalCodesPageIMEEventDesc));
            // The coupon and gift card redeemed descriptors build the same string as
            // GetBasicEventDesc.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV124, KeyValuePairCreate("ADDCPDONE", GetPromotionalCodesPageCouponRedeemedPopOkBtnEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV125, KeyValuePairCreate("ADDGCDONE", GetPromotionalCodesPageGiftcardRedeemedPopOkBtnEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV126, KeyValuePairCreate("ADDCPFAIL", GetPromotionalCodesPagePopupEventDesc));
            // APPLYCP sends scn and san, so SetSelectedCouponName and SetSelectedApp must be
            // called before it.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV127, KeyValuePairCreate("APPLYCP", GetPromotionalCodesPageApplyBtnEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV128, KeyValuePairCreate("APLPRMPOP", GetPromotionalCodesPagePopupEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV129, KeyValuePairCreate("APLPRMYES", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV130, KeyValuePairCreate("APLPRMNO", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV131, KeyValuePairCreate("APLPRMERR", GetPromotionalCodesPagePopupEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV132, KeyValuePairCreate("APLERROK", GetBasicEventDesc));
            // DTAILPROMO sends the gift card name and code stored by their setters.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV133, KeyValuePairCreate("DTAILPROMO", GetPromotionalCodesPageDetailBtnEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV134, KeyValuePairCreate("PROMOPGOK", GetBasicEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV135, KeyValuePairCreate("PPSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV136, KeyValuePairCreate("GCCSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV137, KeyValuePairCreate("KCCSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV138, KeyValuePairCreate("SPSELECT", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV139, KeyValuePairCreate("SPTIMEOUTOKBTN", GetFieldPopulatedEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV140, KeyValuePairCreate("NOTSPUSEROKBTN", GetFieldPopulatedEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV141, KeyValuePairCreate("PWSPNSDONEBTNSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV142, KeyValuePairCreate("PWSPNSRETRYBTNSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV143, KeyValuePairCreate("PWSPNSCANCELBTNSELECT", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV144, KeyValuePairCreate("PWSPPNCSDONEBTNSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV145, KeyValuePairCreate("PWSPPNCSRETRYBTNSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV146, KeyValuePairCreate("PWSPPNCSCANCELBTNSELECT", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV147, KeyValuePairCreate("PWSPCFSDONEBTNSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV148, KeyValuePairCreate("PWSPCFSRETRYBTNSELECT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV149, KeyValuePairCreate("PWSPCFSCANCELBTNSELECT", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV150, KeyValuePairCreate("CHGCCOFSUBSCRIPTION", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV151, KeyValuePairCreate("CHGZIPCODEFROMCCPAGE", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV152, KeyValuePairCreate("DELCCFROMCCPAGE", GetBasicEventDescContainingItemIDDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV153, KeyValuePairCreate("IFSUBSCRIPTIONS", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV154, KeyValuePairCreate("IFADDGCCCARD", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV155, KeyValuePairCreate("IFGCCMANAGEMENT", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV156, KeyValuePairCreate("PPDAPUDELEBTN", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV157, KeyValuePairCreate("PPDAPUCANCELBTN", GetBasicEventDescContainingItemIDDesc));

            // These two events use the subscription descriptor, which sends pm and the version key
            // but no sid.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV158, KeyValuePairCreate("CNDCPGTSBTN", GetSubscriptionPopupEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV159, KeyValuePairCreate("CNDCPOKBTN", GetSubscriptionPopupEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV160, KeyValuePairCreate("CCNOTADDED", GetBasicEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV161, KeyValuePairCreate("SCNPAYCONT", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV162, KeyValuePairCreate("SCNPAYREAUTH", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV163, KeyValuePairCreate("SCNPAYCANCEL", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV164, KeyValuePairCreate("SCNPPCNTN", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV165, KeyValuePairCreate("SCNPPREAUTH", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV166, KeyValuePairCreate("SCNPAYFSCONT", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV167, KeyValuePairCreate("SCNPAYFSREAUTH", GetDurationEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV168, KeyValuePairCreate("QRPAYDONE", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV169, KeyValuePairCreate("QRPAYRENEW", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV170, KeyValuePairCreate("QRPAYMETHOD", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV171, KeyValuePairCreate("QRPAYINFO", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV172, KeyValuePairCreate("QRPAYRETURN", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV173, KeyValuePairCreate("QRPAYCOMPLETE", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV174, KeyValuePairCreate("QRPAYPINEXPIRED", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV175, KeyValuePairCreate("QRPAYNOTCOMPLETEDONE", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV176, KeyValuePairCreate("QRPAYRENEWREJECT", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV177, KeyValuePairCreate("QRPAYNOTCOMPLETERETURN", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV178, KeyValuePairCreate("QRPAYNOTCOMPLETEEXIT", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV179, KeyValuePairCreate("QRPAYNOTCOMPLETECANCEL", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV180, KeyValuePairCreate("QRPAYNOTCOMPLETERENEW", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV181, KeyValuePairCreate("QRPAYNOTCOMPLETERENEWOK", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV182, KeyValuePairCreate("QRPAYNOTCOMPLETERENEWCANCEL", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV183, KeyValuePairCreate("QRPAYCOMPLETERENEW", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV184, KeyValuePairCreate("QRPINCANCEL", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV185, KeyValuePairCreate("QRPINRENEW", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV186, KeyValuePairCreate("QRPINMETHOD", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV187, KeyValuePairCreate("QRPINPAYINFO", GetBasicEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV188, KeyValuePairCreate("PPCDPAYPININPUT", GetDurationEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV189, KeyValuePairCreate("PPCDPAYPINRESET", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV190, KeyValuePairCreate("PPCDPAYPINCANCEL", GetBasicEventDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV191, KeyValuePairCreate("PPCDPAYPINDELETE", GetDurationEventDesc));

            eventItems.Add(BLKPIEventCategory.BL_KPI_EV192, KeyValuePairCreate("SELECTMETHODADDNEW", GetBasicEventDescContainingItemIDDesc));
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV193, KeyValuePairCreate("PAYMENTINFOPIN", GetBasicEventDescContainingItemIDDesc));

            // The MAX entry closes the range with an empty description. Event values above
            // BL_KPI_EV_NAMED are not looked up here; SendEventLog maps them back first.
            eventItems.Add(BLKPIEventCategory.BL_KPI_EV_MAX, KeyValuePairCreate("EVENTMAX", GetEmptyEventDesc));

            #endregion
        }

        /// <summary>
        /// Resolves the new page through KPIUtil from the view id and the tracked pages, shifts
        /// currentPage into prePage, and pushes an entry pairing the two. Nothing is logged here:
        /// the entry is logged later when the page is exited.
        /// </summary>
        public void EnterPage(string toViewID, bool bReplaced = false, object navigateParameter1 = null, object navigateParameter2 = null)
        {
            BillingLogger.Info("");
            BLKPIPageCategory eCurPage = GetCurPage(toViewID, bReplaced, navigateParameter1, navigateParameter2);
            this.prePage = this.currentPage;
            this.currentPage = eCurPage;
            // The pushed entry records the page left behind, which GetPreviousPageInfo later sends
            // as pp.
            OnEnterPage(this.prePage, this.currentPage);
        }

        /// <summary>
        /// Pushes a popup entry whose previous page is the current stack top's page. The
        /// currentPage and prePage fields are left alone, so the next EnterPage still resolves from
        /// the screen under the popup.
        /// </summary>
        public void OnEnterPopup(BLKPIPageCategory eCurrentPage)
        {
            BillingLogger.Info("");
            try
            {
                // With an empty or uninitialised stack nothing is pushed. A later OnExitPopup then
                // logs the empty-stack error and pops nothing.
                if (pageStack != null && pageStack.Count >= 1)
                {
                    StBLState spStackTop = pageStack.Peek();
                    PushNewKPIInfo(spStackTop.CurPage, eCurrentPage);
                }
            }
            catch (Exception e) { BillingLogger.Err("Exception =" + e); }
        }

        /// <summary>
        /// Logs the popup on top, with the duration measured up to now, and then removes it, which
        /// leaves the page beneath as the new top.
        /// </summary>
        public void OnExitPopup()
        {
            BillingLogger.Info("");

            SendStackTopLog();
            RemovePageStackTop();
        }

        /// <summary>
        /// Silent exits pop the entry without logging it. Either way, the page beneath becomes the
        /// top, and its entry keeps the times recorded when it was pushed.
        /// </summary>
        public void OnExitPage(bool bIsSilent = false)
        {
            BillingLogger.Info("");

            if (!bIsSilent)
            {
                SendStackTopLog();
            }
            RemovePageStackTop();
        }

        /// <summary>
        /// Popping an empty or null stack is a no-op, so exit calls that do not match an earlier
        /// enter do not throw.
        /// </summary>
        private void RemovePageStackTop()
        {
            BillingLogger.Start("");

            if (IsStackEmpty)
            {
                return;
            }

            pageStack.Pop();
        }

        /// <summary>
        /// Logs the top entry. If that entry is a popup, it also pops it and logs the page beneath,
        /// then discards the rest. For example, with a payment info screen under a PIN popup, both
        /// are logged; with only screens, only the top screen is logged.
        /// </summary>
        public void OnTerminateBillingClient()
        {
            BillingLogger.Info("");

            SendStackTopLog();

            // The check runs after the first log while the same entry is still on top, so it tests
            // the entry that was just sent.
            if (IsStackTopPopup())
            {
                RemovePageStackTop();
                SendStackTopLog();
            }

            // The null-conditional call covers a termination that happens before Init.
            pageStack?.Clear();
        }

        /// <summary>
        /// Logs one event at once, independently of the page stack. The description is built during
        /// the call, so any setter value the descriptor reads must already be stored.
        /// </summary>
        public void SendEventLog(BLKPIEventCategory eEvent)
        {
            // A name added after BL_KPI_EV_MAX for an entry of the table is sent as that EV entry.
            if (eEvent > BLKPIEventCategory.BL_KPI_EV_NAMED)
            {
                // Subtracting the NAMED value turns NAMED plus k into the category whose
                // underlying value is k, and the recursive call sends that through the normal path
                // below.
                SendEventLog(eEvent - (int)BLKPIEventCategory.BL_KPI_EV_NAMED);
                return;
            }
            BillingLogger.Info("");

            // The name and description lookups run before the try block in SendLogSync, so calling
            // this before Init lets the null-table exception reach the caller.
            SendLogSync(ref eEvent);
        }
        #endregion

        #region POUND LOG

        /// <summary>
        /// KPIUtil receives the tracked previous and current pages so it can resolve the new page
        /// relative to them; the replaced flag and the first navigation parameter are forwarded.
        /// </summary>
        private BLKPIPageCategory GetCurPage(string toViewID, bool isRepalced, object navigateParameter1, object navigateParameter2)
        {
            return KPIUtil.GetCurPage(toViewID, isRepalced, navigateParameter1, prePage, currentPage);
        }

        /// <summary>
        /// Logs both pages by category and pushes the entry; it does not send anything to the KPI
        /// logger.
        /// </summary>
        private void OnEnterPage(BLKPIPageCategory ePreviousPage, BLKPIPageCategory eCurrentPage)
        {
            BillingLogger.Info("[OnEnterPage] PreviousPage = " + GetPGCategory(ePreviousPage)
                            + ",  CurrentPage = " + GetPGCategory(eCurrentPage));

            PushNewKPIInfo(ePreviousPage, eCurrentPage);
        }

        /// <summary>
        /// Used by every exit path. Any exception from building or sending the record, including an
        /// uninitialised table, is caught and logged here.
        /// </summary>
        private void SendStackTopLog()
        {
            BillingLogger.Info("");
            try
            {
                if (!IsStackEmpty)
                {
                    StBLState spStackTop = pageStack.Peek();
                    SendLogSync(spStackTop);
                }
                else
                {
                    BillingLogger.Err("stack is empty! ");
                }
            }
            catch (Exception e) { BillingLogger.Err("e.Message = " + e.Message); }
        }

        /// <summary>
        /// Builds the name, the category and the description from the entry's page. The description
        /// delegate reads the stack top, which this entry still is, because callers pop only after
        /// logging.
        /// </summary>
        private void SendLogSync(StBLState spStackTop)
        {
            BillingLogger.Info("");
            string strName = GetPGPageName(spStackTop.CurPage);
            string Category = GetPGCategory(spStackTop.CurPage);
            string Description = GetPGDescription(spStackTop.CurPage, spStackTop.PrePage, spStackTop.FormatTime, spStackTop.Sectime);

            BillingLogger.Info($"[Name] = {strName}, [Category] = {Category}, [Description] = {Description}");
            try
            {
                // Failures in the logger are caught, so a KPI problem does not interrupt the
                // payment flow.
                Logger.AddEventLogSync(LOG_BILLING_SERVICE_NAME, strName, Category, Description);
            }
            catch (Exception e) { BillingLogger.Err("KPI module exception = " + e.Message); }
        }

        /// <summary>
        /// The event counterpart of the page overload. Missing table entries yield an empty name or
        /// description and an error log, not an exception.
        /// </summary>
        private void SendLogSync(ref BLKPIEventCategory eEvent)
        {
            BillingLogger.Info("");
            string strName = GetEVEventName(eEvent);
            string Category = GetEVCategory(eEvent);
            string Description = GetEVDescription(eEvent);

            BillingLogger.Info($"[Name] = {strName}, [Category] = {Category}, [Description] = {Description}");
            try
            {
                Logger.AddEventLogSync(LOG_BILLING_SERVICE_NAME, strName, Category, Description);
            }
            catch (Exception e) { BillingLogger.Err("KPI module exception = " + e.Message); }
        }

        /// <summary>
        /// The new entry is created even when the stack is null; in that case it is dropped without
        /// a log.
        /// </summary>
        private void PushNewKPIInfo(BLKPIPageCategory ePreviousPage, BLKPIPageCategory eCurrentPage)
        {
            BillingLogger.Info("");

            StBLState spNew = new(ePreviousPage, eCurrentPage);

            try
            {
                if (pageStack != null)
                    pageStack.Push(spNew);
            }
            catch (Exception e) { BillingLogger.Err("e.Message = " + e.Message); }
        }

        /// <summary>
        /// Returns false for an empty stack, an unknown page or any exception, so termination then
        /// logs only one entry.
        /// </summary>
        private bool IsStackTopPopup()
        {
            BillingLogger.Info("");
            bool isPopup = false;
            try
            {
                if (!IsStackEmpty)
                {
                    StBLState spStackTop = pageStack.Peek();
                    isPopup = GetPGType(spStackTop.CurPage) == BLKPIPageType.POPUP_TYPE;
                }
            }
            catch (Exception e) { BillingLogger.Err("e.Message = " + e.Message); }

            return isPopup;
        }

        /// <summary>
        /// The key starts with its own semicolon, so descriptors append it straight after the last
        /// key. For example, with year 23 and version V, it adds ";appver=V"; with year 21 it adds
        /// nothing.
        /// </summary>
        private string AddAppVerKey()
        {
            string appVerKey = "";
            if (year >= 22)
            {
                appVerKey = $";appver={appVer}";
            }

            return appVerKey;
        }

        #endregion

        #region PG LOG

        /// <summary>
        /// Drops the first seven characters of the enum name, the "BL_KPI_" prefix. For example,
        /// BL_KPI_PG013 becomes "PG013".
        /// </summary>
        private string GetPGCategory(BLKPIPageCategory PGID)
        {
            return PGID.ToString()[7..];
        }

        /// <summary>
        /// Unknown ids return an empty name and log an error rather than throwing a
        /// KeyNotFoundException.
        /// </summary>
        private string GetPGPageName(BLKPIPageCategory PGID)
        {
            if (!pageItems.ContainsKey(PGID))
            {
                BillingLogger.Err("Error !!! No this  PGID");
                return "";
            }
            return pageItems[PGID]?.Item1;
        }

        /// <summary>
        /// The result comes from invoking the stored delegate, which reads the stack top and the
        /// payment managers at that moment rather than using the other arguments.
        /// </summary>
        private string GetPGDescription(BLKPIPageCategory PGID, BLKPIPageCategory ePreviousPage, string strKPIFormatTime, long lStartTime)
        {
            if (!pageItems.ContainsKey(PGID))
            {
                BillingLogger.Err("Error !!! No this  PGID");
                return "";
            }
            return pageItems[PGID]?.Item2?.Invoke();
        }

        /// <summary>
        /// A missing id falls back to NONE_TYPE, which IsStackTopPopup treats as not a popup.
        /// </summary>
        private BLKPIPageType GetPGType(BLKPIPageCategory PGID)
        {
            if (!pageItems.ContainsKey(PGID))
            {
                BillingLogger.Err("Error !!! No this  PGID");
                return BLKPIPageType.NONE_TYPE;
            }
            return pageItems[PGID]?.Item3 ?? BLKPIPageType.NONE_TYPE;

        }

        private string GetEmptyPageDesc()
        {
            return "";
        }

        /// <summary>
        /// Produces, for example, "{pp=PPSIGN;st=S;et=E;du=D;appid=A;itemid=I;sid=X;appver=V}",
        /// where pp names the previous page stored in the stack-top entry.
        /// </summary>
        private string GetNomalPageDesc()
        {
            return "{" + GetPreviousPageInfo() + ";" + GetDurationTimeInfo() + ";" + GetAppAndItemInfo() + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Same layout as the normal page, without the pp key.
        /// </summary>
        private string GetPayMethodPageDesc()
        {
            return "{" + GetDurationTimeInfo() + ";" + GetAppAndItemInfo() + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        private string GetPromotionalCodePageDesc()
        {
            return "{" + GetPreviousPageInfo() + ";" + GetDurationTimeInfo() + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Places the purchase transaction keys between the item keys and sid. The payment managers
        /// must hold a current item, since PayItem is dereferenced.
        /// </summary>
        private string GetPurchaseInfoDesc()
        {
            return "{" + GetPreviousPageInfo() + ";" + GetDurationTimeInfo() + ";" + GetAppAndItemInfo() + ";" + GetPurchaseTransactionInfo() + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        private string GetNomalPopupDesc()
        {
            return "{" + GetPreviousPageInfo() + ";" + GetDurationTimeInfo() + ";" + GetAppAndItemInfo() + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Writes ivid and pm inline instead of calling GetPurchaseTransactionInfo, so the price
        /// and currency keys are left out.
        /// </summary>
        private string GetSecondScreenPaymentDesc()
        {
            return "{" + GetPreviousPageInfo() + ";" + GetDurationTimeInfo() + ";" + GetAppAndItemInfo() + ";" + "ivid=" + PaymentManager.Instance.InvoiceId + ";" + "pm=" + PaymentManager.Instance.CurrentPayMethodStringDefine + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        private string GetExitPopupDesc()
        {
            return "{" + GetPreviousPageInfo() + ";" + GetDurationTimeInfo() + ";" + GetSessionInfo() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// st comes from the stack-top entry's recorded time, et is the current KPI time, and du is
        /// measured from the entry's Sectime. On an empty stack, st and du are empty.
        /// </summary>
        private string GetDurationTimeInfo()
        {
            return "" + "st=" + GetStartingKPIFormatTime() + ";" + "et=" + GetNowKPIFormatTime() + ";" + "du=" + GetDuringTime();
        }

        private string GetSessionInfo()
        {
            return "" + "sid=" + GetSessionID();
        }

        /// <summary>
        /// On an empty stack the key is sent with no value, as "pp=".
        /// </summary>
        private string GetPreviousPageInfo()
        {
            string prePageInfo = "pp=";
            if (!IsStackEmpty)
            {
                prePageInfo += GetPGPageName(pageStack.Peek().PrePage);
            }

            return prePageInfo;
        }

        /// <summary>
        /// Reads the app id from RequestManager and the order item id from PaymentManager at the
        /// moment of logging.
        /// </summary>
        private string GetAppAndItemInfo()
        {
            return "" + "appid=" + RequestManager.Instance.AppID + ";" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID;
        }

        /// <summary>
        /// sa and cc are the product price and currency code of the current pay item.
        /// </summary>
        private string GetPurchaseTransactionInfo()
        {
            return "" + "ivid=" + PaymentManager.Instance.InvoiceId + ";" + "pm=" + PaymentManager.Instance.CurrentPayMethodStringDefine + ";" + "sa=" + PaymentManager.Instance.PayItem.ProductPrice + ";" + "cc=" + PaymentManager.Instance.PayItem.ProductCurrencyCode;
        }

        #endregion

        #region EV LOG
        /// <summary>
        /// Uses the same seven-character prefix cut as pages; for example, BL_KPI_EV048 becomes
        /// "EV048".
        /// </summary>
        private string GetEVCategory(BLKPIEventCategory EVID)
        {
            return EVID.ToString()[7..];
        }

        private string GetEVEventName(BLKPIEventCategory EVID)
        {
            if (!eventItems.ContainsKey(EVID))
            {
                BillingLogger.Err("Error !!! No this  EVID");
                return "";
            }
            return eventItems[EVID].Key;
        }

        private string GetEVDescription(BLKPIEventCategory EVID)
        {
            if (!eventItems.ContainsKey(EVID))
            {
                BillingLogger.Err("Error !!! No this  EVID");
                return "";
            }
            // The delegate runs here, so the values it reads are those stored at send time, not at
            // registration.
            return eventItems[EVID].Value();
        }

        private string GetEmptyEventDesc()
        {
            return "";
        }

        /// <summary>
        /// Example result: "{sid=X;appver=V}", or "{sid=X}" when year is below 22.
        /// </summary>
        private string GetBasicEventDesc()
        {
            return "{" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// This is the only non-empty event descriptor without sid.
        /// </summary>
        private string GetSubscriptionPopupEventDesc()
        {
            return "{" + "pm=" + PaymentManager.Instance.CurrentPayMethodStringDefine + AddAppVerKey() + "}";
        }

        private string GetBasicEventDescContainingItemIDDesc()
        {
            return "{" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        private string GetBasicEventDescContainingItemIDAndPayMethodDesc()
        {
            return "{" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID + ";" + "sid=" + GetSessionID() + ";" + "pm=" + PaymentManager.Instance.CurrentPayMethodStringDefine + AddAppVerKey() + "}";
        }

        /// <summary>
        /// du is measured from the startTime field set by SetStartTime, and fp reflects the last
        /// SetFieldPopulated call.
        /// </summary>
        private string GetFieldPopulatedEventDesc()
        {
            string startTimeAndEndTime = Utils.Time.GetDuringTime(startTime);
            return "{" + "fp=" + showFieldPopulated + ";" + "du=" + startTimeAndEndTime + ";" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Uses the same startTime reference as the field-populated descriptor, but without fp.
        /// </summary>
        private string GetDurationEventDesc()
        {
            BillingLogger.Info("");
            string startTimeAndEndTime = Utils.Time.GetDuringTime(startTime);
            return "{" + "du=" + startTimeAndEndTime + ";" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// nc is the code stored by SetNewCode, and du is measured from startTime.
        /// </summary>
        private string GetPromotionalCodesPageIMEEventDesc()
        {
            string startTimeAndEndTime = Utils.Time.GetDuringTime(startTime);
            return "{" + "du=" + startTimeAndEndTime + ";" + "nc=" + newCode + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        private string GetPromotionalCodesPageCouponRedeemedPopOkBtnEventDesc()
        {
            return "{" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        private string GetPromotionalCodesPageGiftcardRedeemedPopOkBtnEventDesc()
        {
            return "{" + "sid=" + GetSessionID() + AddAppVerKey() + "}";

        }

        /// <summary>
        /// Shared by ADDCPFAIL, APLPRMPOP and APLPRMERR, which all send the message stored by
        /// SetPromoMsg.
        /// </summary>
        private string GetPromotionalCodesPagePopupEventDesc()
        {
            return "{" + "pcmsg=" + promoMsg + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Like the promo popup descriptor, but the pcmsg value comes from SetQRPopupMsg.
        /// </summary>
        private string GetQRPopupMessageTextEventDesc()
        {
            return "{" + "pcmsg=" + qrPopupMsg + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        private string GetPromotionalCodesPageApplyBtnEventDesc()
        {
            return "{" + "scn=" + selectedCouponName + ";" + "san=" + selectedApp + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        private string GetPromotionalCodesPageDetailBtnEventDesc()
        {
            return "{" + "sgcn=" + selectedGiftCardName + ";" + "pisgcc=" + payInfoSelectedGiftCardCode + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Example: after SetChangeFlag(true), the result starts "{cf=Y;itemid=".
        /// </summary>
        private string GetPurchasePageCenterBtnEventDesc()
        {
            return "{" + "cf=" + changeFlag + ";" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        private string GetPurchseRedeemBenefitFailEventDesc()
        {
            return "{" + "itemid=" + PaymentManager.Instance.PayItem.OrderItemID + ";" + "pcmsg=" + promoMsg + ";" + "sid=" + GetSessionID() + AddAppVerKey() + "}";
        }

        /// <summary>
        /// Returns the time recorded in the stack-top entry, which is the entry being logged on
        /// exit paths.
        /// </summary>
        private string GetStartingKPIFormatTime()
        {
            BillingLogger.Info("");
            if (IsStackEmpty)
                return "";

            var stackTop = pageStack.Peek();
            return stackTop.FormatTime;
        }

        private string GetNowKPIFormatTime()
        {
            return KPIUtil.GetKPIFormatTime();
        }

        /// <summary>
        /// The local startTime is the stack-top entry's Sectime and hides the field of the same
        /// name, so page durations do not depend on SetStartTime.
        /// </summary>
        private string GetDuringTime()
        {
            if (IsStackEmpty)
                return "";

            var startTime = pageStack.Peek().Sectime;
            return Time.GetDuringTime(startTime);
        }

        /// <summary>
        /// Builds the id from the first ten characters of the text of KPIUtil's SDBM hash of the
        /// device DUID, followed by a KPI timestamp. The hash text must be at least ten characters
        /// long, or Substring throws.
        /// </summary>
        private string GetSessionID()
        {
            return KPIUtil.SDBMHash(TVStatusGetter.Instance.GetDuid()).ToString()?.Substring(0, 10) + KPIUtil.GetKPITimeStamp();
        }
        #endregion

        #region Private Fuctions
        /// <summary>
        /// Helper that keeps the event table entries short: it pairs a sent name with its
        /// description builder.
        /// </summary>
        private KeyValuePair<string, Func<string>> KeyValuePairCreate(string key, Func<string> value)
        {
            return new KeyValuePair<string, Func<string>>(key, value);
        }
        #endregion
    }
}
