/*
 * Drives one billing session from launch to reply. Launch records the boot type and data, checks
 * disclaimer consent, the folder setup and SSO login, then picks an exit type and navigates
 * through the Router to the view that boot type needs. Payment and history boots parse their JSON
 * boot data into PaymentManager or RequestManager state first. OnTerminate later reads the saved
 * exit type and the PaymentManager pay state to choose the reply code and data sent back to the
 * calling app. Init is expected before Launch, because Init resets the AppID, the pay state and
 * the exit type that OnTerminate relies on.
 */
using System;
using System.Globalization;
using System.Text.Json.Nodes;
using Tizen.NUI;
using Tizen.TV.NUI;
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.GoogleAnalytics;

namespace com.quavilor.tv.CSBilling
{
    //receive event from app launch
    public class BillingProcessManager
    {
        private static readonly BillingProcessManager instance = new BillingProcessManager();
        public static BillingProcessManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Read by the history branch of Launch; ParseHistoryBootData overwrites it, using "" when
        /// "HistoryDetail" is missing.
        /// </summary>
        private string historyReqType = "2"; // default is complete list
        public void Init(string appID, string caller)
        {
            RequestManager.Instance.AppID = appID;
            // Starting as success means a session that never changes the state still replies as
            // success on terminate.
            PaymentManager.Instance.PayState = PaymentState.ePayStateSuccess;
            exitType = ExitType.eExitNull;
        }

        public bool Launch(CommonDefines.WinBootType bootType, string bootOptionalData, bool isNoReturn)
        {
            BillingLogger.Info($"boot type: {bootType}, optional data: {bootOptionalData}, is no return: {isNoReturn}");
            BillingReturnDataManager.Instance.BootType = bootType;
            BillingReturnDataManager.Instance.BootOptionalData = bootOptionalData;

            SecuredFolderInitializer initializer = new SecuredFolderInitializer();
            int agreeStatus = TVStatusGetter.Instance.GetDisclaimerAgree();
            BillingLogger.Info("Disclaimer agree status: " + agreeStatus);
            // A status of zero or below means not agreed, and Launch fails before any view is
            // opened.
            if (agreeStatus < 0 || agreeStatus == 0)
            {
                BillingLogger.Err("The billing policy not be agreed by user, please check!");
                return false;
            }

            if (!initializer.CheckAndCreateFolder())
            {
                BillingLogger.Err("Check and create folder failed!");
                return false;
            }

            // Failing to remove the local folder is only logged; the launch carries on.
            if (!initializer.CheckAndRemoveLocalFolder())
            {
                BillingLogger.Err("Check and remove local folder failed!");
            }

            // The not-logged-in screen counts as a handled launch and returns true. exitType is
            // left as Init set it, so terminating from there sends the eExitNull reply.
            if (TVStatusGetter.Instance.GetSSOLoginStatus() <= 0)
            {
                BillingLogger.Err("Sso is not login ");
                NavigateInfo navigateInfo = new NavigateInfo();
                navigateInfo.FromViewID = "";
                navigateInfo.ToViewID = ".BillingPreLaunchView";
                navigateInfo.Parameter1 = PreLaunchType.ePreSSONotLogin;
                Router.Instance.Navigate(navigateInfo);
                return true;
            }

            switch (bootType)
            {
                case CommonDefines.WinBootType.app_payment:
                    {
                        exitType = ExitType.eExitPurchase;
                        // Boot data that PaymentManager can't parse fails the launch before any
                        // navigation.
                        if (!PaymentManager.Instance.ParsePaymentDetails(bootOptionalData))
                            return false;
                        NavigateInfo navigateInfo = new NavigateInfo();
                        navigateInfo.FromViewID = "";
                        navigateInfo.ToViewID = ".BillingDummyPurchaseView";
                        navigateInfo.Parameter1 = PreLaunchType.ePrePurchase;
                        Router.Instance.Navigate(navigateInfo);
                        break;
                    }

                case CommonDefines.WinBootType.app_preloading_payment:
                    {
                        exitType = ExitType.eExitPurchase;
                        if (!PaymentManager.Instance.ParsePaymentDetails(bootOptionalData))
                            return false;
                        ProductImagePathUpdator updator = new ProductImagePathUpdator();
                        // Errors in the GA part are swallowed inside ParseGAInformation, so they
                        // never stop a purchase launch.
                        ParseGAInformation(bootOptionalData);
                        PaymentManager.Instance.PayItem.OrderItemPath = updator.UpdateProductImagePath(PaymentManager.Instance.PayItem.OrderItemPath);
                        PaymentManager.Instance.PaymethodManager.InitLastPaymentMethod();

                        NavigateInfo navigateInfo = new NavigateInfo();
                        navigateInfo.FromViewID = "";
                        navigateInfo.ToViewID = ".BillingPreLaunchView";
                        // The same pre-launch view opens either way; only its parameter says
                        // whether to start the purchase or show the invalid-product error.
                        if (IsProductDetailValid())
                        {
                            navigateInfo.Parameter1 = PreLaunchType.ePrePurchase;
                        }
                        else
                        {
                            navigateInfo.Parameter1 = PreLaunchType.ePreProductDetailInvalidErr;
                        }
                        Router.Instance.Navigate(navigateInfo);
                        break;
                    }

                case CommonDefines.WinBootType.app_subscription:
                    {
                        exitType = isNoReturn ? ExitType.eExitNoReturn : ExitType.eExitDeeplinkCallback;
                        NavigateInfo navigateInfo = new NavigateInfo();
                        navigateInfo.FromViewID = "";
                        navigateInfo.ToViewID = ".BillingManagementView";
                        Router.Instance.Navigate(navigateInfo);
                        break;
                    }
                case CommonDefines.WinBootType.app_get_purchase_history:
                case CommonDefines.WinBootType.app_get_subscription_history:
                case CommonDefines.WinBootType.app_get_complete_history:
                    {
                        exitType = isNoReturn ? ExitType.eExitNoReturn : ExitType.eExitDeeplinkCallback;
                        if (!ParseHistoryBootData(bootOptionalData))
                            return false;
                        // The AppID here comes from "HistoryApp", set by ParseHistoryBootData;
                        // more than 20 characters fails the launch, and "ALL" becomes "" on the
                        // next line.
                        if (RequestManager.Instance.AppID.Length > 20)
                            return false;
                        if (RequestManager.Instance.AppID == "ALL")
                            RequestManager.Instance.AppID = "";
                        // Takes the two characters after the first of the app version, so
                        // "v25.1.0" gives 25. A version shorter than three characters, or with
                        // non-digits there, throws out of Launch.
                        int year = int.Parse(Utils.GetAPPVersion("com.quavilor.tv.CSBilling").Substring(1, 2), CultureInfo.InvariantCulture);
                        BillingLogger.Info($"TV year: {year}");
                        // From year 25, only "2" is an accepted history type; older versions also
                        // accept "1". Anything else, including "" from missing data, opens the
                        // parameter-error screen and still returns true.
                        if (year >= 25)
                        {
                            if (historyReqType != "2")
                            {
                                NavigateInfo info = new NavigateInfo();
                                info.FromViewID = "";
                                info.ToViewID = ".BillingPreLaunchView";
                                info.Parameter1 = PreLaunchType.ePreHistoryParaErr;
                                Router.Instance.Navigate(info);
                                return true;
                            }
                        }
                        else
                        {
                            if (historyReqType != "1" &&
                                historyReqType != "2")
                            {
                                NavigateInfo info = new NavigateInfo();
                                info.FromViewID = "";
                                info.ToViewID = ".BillingPreLaunchView";
                                info.Parameter1 = PreLaunchType.ePreHistoryParaErr;
                                Router.Instance.Navigate(info);
                                return true;
                            }
                        }
                        // Type "1" goes to the pre-launch subscription screen. Otherwise the type
                        // is "2", and the history view receives it with the AppID as its two
                        // parameters.
                        if (historyReqType == "1")
                        {
                            NavigateInfo info = new NavigateInfo();
                            info.FromViewID = "";
                            info.ToViewID = ".BillingPreLaunchView";
                            info.Parameter1 = PreLaunchType.ePreSubScription;
                            Router.Instance.Navigate(info);
                        }
                        else
                        {
                            NavigateInfo navigateInfo = new NavigateInfo();
                            navigateInfo.FromViewID = "";
                            navigateInfo.ToViewID = ".BillingHistoryView";
                            navigateInfo.Parameter1 = historyReqType;
                            navigateInfo.Parameter2 = RequestManager.Instance.AppID;
                            Router.Instance.Navigate(navigateInfo);
                        }

                        break;
                    }
                case CommonDefines.WinBootType.app_accesspromotioncode:
                    {
                        exitType = isNoReturn ? ExitType.eExitNoReturn : ExitType.eExitDeeplinkCallback;
                        NavigateInfo navigateInfo = new NavigateInfo();
                        navigateInfo.FromViewID = "";
                        navigateInfo.ToViewID = ".BillingPromotionCodesView";
                        Router.Instance.Navigate(navigateInfo);
                        break;
                    }
                case CommonDefines.WinBootType.app_add_card:
                    {
                        exitType = isNoReturn ? ExitType.eExitNoReturn : ExitType.eExitDeeplinkCallback;
                        NavigateInfo navigateInfo = new NavigateInfo();
                        navigateInfo.FromViewID = "";
                        navigateInfo.ToViewID = ".BillingPreLaunchView";
                        navigateInfo.Parameter1 = PreLaunchType.ePreAddCard;
                        Router.Instance.Navigate(navigateInfo);
                        break;
                    }
                default:
                    BillingLogger.Err("Unexpected boot type: " + bootType.ToString());
                    return false;
            }
            return true;
        }

        private bool IsProductDetailValid()
        {
            // Only empty strings count as missing here; a null field passes this check.
            if (PaymentManager.Instance.PayItem.ProductID == "" || 
                PaymentManager.Instance.PayItem.ProductTitle == "" || 
                PaymentManager.Instance.PayItem.ProductPrice == "" || 
                PaymentManager.Instance.PayItem.ProductCurrencyCode == "")
            {
                return false;
            }

            return true;
        }

        private void ParseGAInformation(string details)
        {
            BillingLogger.Info("");
            try
            {
                JsonObject jsonObj = JsonNode.Parse(details).AsObject();

                // The detail node's text is handed to BillingGAManager.Init. A missing or null key
                // skips GA setup, and any parse error is logged and ignored.
                if (jsonObj.ContainsKey("GASupportDetail") &&
                    jsonObj["GASupportDetail"] != null)
                {
                    BillingLogger.Info(jsonObj["GASupportDetail"].ToString());
                    BillingGAManager.Instance.Init(jsonObj["GASupportDetail"].ToString());
                }
            }
            catch (Exception ex)
            {
                BillingLogger.Err(ex.Message);
            }
        }

        public void CPEventProcess(string strEvType)
        {
            BillingLogger.Info("strEvType: " + strEvType);
            // This only logs; a "1" event while running is reported and otherwise ignored.
            if ("1" == strEvType)
                BillingLogger.Err("CsBilling is already running");
        }

        public void BillingExit()
        {
            BillingLogger.Info("");
            // The KPI terminate log is sent before the program exits.
            BillingKPILog.Instance.OnTerminateBillingClient();
            UIProgram.Instance.ExitProgram();
        }

        private bool ParseHistoryBootData(string? data)
        {
            BillingLogger.Info(data ?? "");
            try
            {
                // Null, malformed or non-object data throws here and returns false, which makes
                // Launch fail. Missing keys yield "" rather than an error.
                JsonObject jsonObj = JsonNode.Parse(data).AsObject();
                RequestManager.Instance.AppID = Utils.JsonParser.ParsingString(jsonObj, "HistoryApp", "");
                historyReqType = Utils.JsonParser.ParsingString(jsonObj, "HistoryDetail", "");
            }
            catch (Exception ex)
            {
                BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        public void OnTerminate()
        { 
            BillingLogger.Info($"Exit type: {exitType}, pay state: {PaymentManager.Instance.PayState}");
            // Idle (None: nothing pending, a payment or a deep link done) is answered as success.
            if (PaymentManager.Instance.PayState == PaymentState.None)
            {
                PaymentManager.Instance.PayState = PaymentState.ePayStateSuccess;
            }
            // Purchase exits reply with the original boot data, while deep-link exits reply with
            // DeepLinkReturnData. Pay states other than fail, success and cancel send no reply in
            // either branch.
            if (exitType == ExitType.eExitPurchase)
            {
                if (PaymentManager.Instance.PayState == PaymentState.ePayStateFail)
                {
                    // Convert.ToInt32 with base 16 parses the hex text, including its 0x prefix,
                    // into the integer reply code.
                    SendEvent(Convert.ToInt32("0xA2", 16), BillingReturnDataManager.Instance.BootOptionalData);
                }
                else if (PaymentManager.Instance.PayState == PaymentState.ePayStateSuccess)
                {
                    SendEvent(Convert.ToInt32("0xFF", 16), BillingReturnDataManager.Instance.BootOptionalData);
                }
                else if (PaymentManager.Instance.PayState == PaymentState.ePayStateCancel)
                {
                    SendEvent(Convert.ToInt32("0xA3", 16), BillingReturnDataManager.Instance.BootOptionalData);
                }
            }
            else if (exitType == ExitType.eExitDeeplinkCallback)
            {
                BillingLogger.Info("deepLinkReturnData : [" + BillingReturnDataManager.Instance.DeepLinkReturnData + "]");
                if (PaymentManager.Instance.PayState == PaymentState.ePayStateFail)
                {
                    SendEvent(Convert.ToInt32("0xB2", 16), BillingReturnDataManager.Instance.DeepLinkReturnData);
                }
                else if (PaymentManager.Instance.PayState == PaymentState.ePayStateSuccess)
                {
                    SendEvent(Convert.ToInt32("0xB4", 16), BillingReturnDataManager.Instance.DeepLinkReturnData);
                }
                else if (PaymentManager.Instance.PayState == PaymentState.ePayStateCancel)
                {
                    SendEvent(Convert.ToInt32("0xB3", 16), BillingReturnDataManager.Instance.DeepLinkReturnData);
                }
            }
            else if (exitType == ExitType.eExitNull)
            {
                SendEvent(Convert.ToInt32("0xA3", 16), BillingReturnDataManager.Instance.BootOptionalData);
            }
        }

        private void SendEvent(int state, string returnData)
        {
            BillingLogger.Info("");
            UIProgram.Instance.ReplyToCPApp(state, returnData);
        }

        /// <summary>
        /// Holds the enum's default value until Init or Launch assigns it; OnTerminate branches on
        /// it.
        /// </summary>
        ExitType exitType;
    }
}
