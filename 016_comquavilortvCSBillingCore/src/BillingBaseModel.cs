/*
 * Base of most billing models; until overwritten, Status, Result and ResultTitle default to a
 * fixed code and localized error texts, and PopUpTitleYN to Y.
 */
using TextResources = BillingTextResources.TextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingBaseModel
    {
        public string Status { get; set; } = "1160003";

        public string Result { get; set; } = TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN;

        public string ResultTitle { get; set; } = TextResources.Resources.COM_SID_ERROR_KR_ERROR;

        public string PopUpTitleYN { get; set; } = "Y";
    }
}
