/*
 * Keeps one screen's GA page, event and ecommerce-step values and forwards each Track call to the
 * shared BillingGAManager. The manager drops the call unless GA is supported.
 */
using System.Collections.Generic;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics 
{
    public class BillingGASupportPage
    {
        private string pageUrl;
        private string pageTitle;
        
        private string eventCategory;
        private string eventAction;
        
        private BillingGAManager.GAEcommerceStep ecommerceStep;

        /// <summary>
        /// With the default step GA_ECOMMERCE_NONE, TrackEcommerce sends ERROR in every ecommerce
        /// field.
        /// </summary>
        public BillingGASupportPage(string pageUrl, string pageTitle, string eventCategory, string eventAction, BillingGAManager.GAEcommerceStep ecommerceStep = BillingGAManager.GAEcommerceStep.GA_ECOMMERCE_NONE)
        {
            SetGAInformation(pageUrl, pageTitle, eventCategory, eventAction, ecommerceStep);
        }

        /// <summary>
        /// Replaces all five values at once, so the same object can be reused for another screen.
        /// </summary>
        public void SetGAInformation(string pageUrl, string pageTitle, string eventCategory, string eventAction, BillingGAManager.GAEcommerceStep ecommerceStep = BillingGAManager.GAEcommerceStep.GA_ECOMMERCE_NONE)
        {
            this.pageUrl = pageUrl;
            this.pageTitle = pageTitle;
            this.eventCategory = eventCategory;
            this.eventAction = eventAction;
            this.ecommerceStep = ecommerceStep;
        }

        public void TrackEvent(string eventLabel)
        {
            BillingGAManager.Instance.TrackEvent(pageUrl, pageTitle, eventCategory, eventAction, eventLabel);
        }

        public void TrackPageView()
        {
            BillingGAManager.Instance.TrackPageView(pageUrl, pageTitle);
        }

        /// <summary>
        /// extraDataMap is passed through, and the manager adds pa to it, plus cos for checkout
        /// steps.
        /// </summary>
        public void TrackEcommerce(Dictionary<string, string> extraDataMap)
        {
            BillingGAManager.Instance.TrackEcommerce(ecommerceStep, extraDataMap);
        }
    }
}
