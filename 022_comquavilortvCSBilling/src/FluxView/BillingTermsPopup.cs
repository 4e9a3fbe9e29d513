/*
 * Launches the terms-and-conditions detail screen in another application via AppControl. OTT
 * products use one target application and every other product type uses another. The result is
 * false when an exception is thrown, otherwise true.
 */
using log = com.quavilor.tv.CSBilling.Core.BillingLogger;
using SystemInfoGetter = com.quavilor.tv.CSBilling.Core.SystemInfoGetter;
using Tizen.Applications;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class BillingTermsPopup
    {
        private readonly AppControl appControl = new AppControl();
        public bool ShowPopup()
        {
            try
            {
                // The target application depends only on whether the product type is OTT.
                if (SystemInfoGetter.Instance.GetProductType() == (int)SystemInfoGetter.ProductType.OTT)
                {
                    appControl.ApplicationId = "org.tizen.bdpterms";
                }
                else
                {
                    appControl.ApplicationId = "org.tizen.homesetting";
                }
                // Null-conditional calls skip the extra data if ExtraData is null, and the request
                // is still sent.
                appControl.ExtraData?.Add("task", "viewdetail");
                appControl.ExtraData?.Add("term", "tnc");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (System.Exception e)
            {
                log.Err("Exception: " + e.Message);
                return false;
            }
            // True means the launch request was sent without throwing, not that the other
            // application opened.
            return true;
        }
    }
}
