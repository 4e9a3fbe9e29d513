/*
 * Decides how the billing client starts, based on the extra data of an incoming app control.
 * LaunchBillingClient parses the known keys into a BootInfo, then tries three launch paths in a
 * fixed order: a deep link, a '-i' boot-info event for an already running client, and finally a
 * purchase. The first path that applies ends the call. If none applies, or the purchase launch
 * fails, an exception is thrown, which the life-cycle manager catches to log and exit the program.
 */
using System;
using Tizen.Applications;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.CommonDefines;

namespace com.quavilor.tv.CSBilling
{
    internal class BillingAppLauncher
    {
        public void LaunchBillingClient(AppControl.ExtraDataCollection dataCollection)
        {
            // An app control without extra data cannot select any path, so it is rejected before
            // parsing.
            if (dataCollection.Count() == 0)
            {
                throw new Exception("Appcontrol ExtraDataCollection Count is zero!");
            }

            var bootInfo = ParseBootInfo(dataCollection);

            // The deep link is checked first, so a request carrying both a deep link type and
            // purchase keys is handled as a deep link.
            if (DeepLinkLaunch(bootInfo))
            {
                BillingLogger.Info("This is Deeplink launch");
                return;
            }

            if (CheckBootInfo(bootInfo))
            {
                BillingLogger.Info("Have boot info");
                return;
            }

            if (InitForPurchase(bootInfo))
            {
                // A server type of FAKE or DUMMY launches purchase only. Any other value,
                // including a missing one, launches purchase resume.
                var bootType = (bootInfo.strServerType == "FAKE" || bootInfo.strServerType == "DUMMY") ?
                    WinBootType.AppControl_PurchaseOnly : WinBootType.AppControl_PurchaseResume;
                if (!BillingProcessManager.Instance.Launch(bootType, bootInfo.strPayDetail, false))
                {
                    throw new Exception("PaymentManager launch is fail");
                }
            }
            else
            {
                throw new Exception("Any launch type not matched");
            }
        }

        private BootInfo ParseBootInfo(AppControl.ExtraDataCollection dataCollection)
        {
            var bootInfo = new BootInfo();
            // The TryGet results are ignored. Which keys were present is judged later through
            // BootInfo's properties.
            dataCollection.TryGet("APP_ID", out bootInfo.strAppID);
            dataCollection.TryGet("PAY_DETAIL", out bootInfo.strPayDetail);
            dataCollection.TryGet("SERVER_TYPE", out bootInfo.strServerType);
            dataCollection.TryGet("APP_OBJ", out bootInfo.strAppObj);
            dataCollection.TryGet("-i", out bootInfo.strBootInfo);
            dataCollection.TryGet("OPEN_DEEPLINK_TYPE", out bootInfo.strDeepLinkType);
            dataCollection.TryGet("OPEN_DEEPLINK_DATA", out bootInfo.strDeepLinkOptionalData);
            dataCollection.TryGet("OPEN_DEEPLINK_NO_RETURN_FLAG", out bootInfo.strDeepLinkNoReturnFlag);
            return bootInfo;
        }

        private bool DeepLinkLaunch(BootInfo bootInfo)
        {
            if (bootInfo.IsDeepLinkType)
            {
                BillingLogger.Info("OnAppControlReceived, bootInfo.strDeepLinkType = " + bootInfo.strDeepLinkType);
                if(!DeepLinkRouter(bootInfo))
                {
                    BillingLogger.Err("Failed to deeplink");
                    UIProgram.Instance.ExitProgram();
                }
                // Returns true even when routing failed, after requesting exit, so the caller
                // never falls through to the boot-info or purchase paths.
                return true;
            }
            return false;
        }
        
        private bool CheckBootInfo(BootInfo bootInfo)
        {
            if (bootInfo.HasBootInfo)
            {
                BillingLogger.Info("OnAppControlReceived, bootInfo.strBootInfo = " + bootInfo.strBootInfo);

                // An empty view stack means no billing window exists to receive the event, so the
                // program exits instead of forwarding it.
                if (Router.Instance.GetStackCount() == 0)
                {
                    BillingLogger.Err("Billing not running or Win not created but received the [-i 1] para!!!");
                    UIProgram.Instance.ExitProgram();
                }
                else
                {
                    BillingProcessManager.Instance.CPEventProcess(bootInfo.strBootInfo);
                }
                return true;
            }
            return false;
        }

        private bool DeepLinkRouter(BootInfo bootInfo)
        {
            BillingLogger.Info("Deep link router: " + bootInfo.strDeepLinkType);

            try
            {
                RequestManager.Instance.InitWithoutOrder();
            }
            catch (Exception e)
            {
                BillingLogger.Info("Fail to InitWithoutOrder RequestManager Exception: " + e.Message);
                return false;
            }

            var type = bootInfo.GetDeepLinkType;
            var bootOptionalData = bootInfo.GetDeepLinkOptionalData;
            var isNoReturn = bootInfo.IsNoReturn;

            // Routing is refused when the type maps to Invalid, or when that type needs optional
            // data and the data is an empty string.
            if (type == CommonDefines.WinBootType.Invalid || (bootInfo.NeedOptionalData && bootOptionalData == ""))
            {
                BillingLogger.Err("Deep link Failed! DeepLinkType:" + bootInfo.strDeepLinkType + ", bootOptionalData: " + bootOptionalData + ", isNoReturn:" + isNoReturn.ToString());
                return false;
            }

            return BillingProcessManager.Instance.Launch(type, bootOptionalData, isNoReturn);
        }

        private bool InitForPurchase(BootInfo bootInfo)
        {
            BillingLogger.Info($"APP_ID: {bootInfo.strAppID}, PAY_DETAIL: {bootInfo.strPayDetail}, SERVER_TYPE: {bootInfo.strServerType}, APP_OBJ: {bootInfo.strAppObj}");

            try
            {
                RequestManager.Instance.Init(bootInfo.strServerType);
            }
            catch (Exception e)
            {
                BillingLogger.Err("Fail to Init RequestManager Exception error: " + e.Message);
                // A failed request setup makes LaunchBillingClient throw 'Any launch type not
                // matched', and BillingProcessManager.Init is then never called.
                return false;
            }

            BillingProcessManager.Instance.Init(bootInfo.strAppID, bootInfo.strAppObj);
            return true;
        }
    }
}
