/*
 * Describes one entry in a payment-method list: its type, two icons, two text lines, a company
 * name, an id, a selection flag, the view class and parameter to navigate to, and labels for
 * analytics events.
 */
using System;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPaymentInfoItemModel
    {
        public BillingPaymentInfoItemModel()
        {
            Type = 0;
            NormalIcon = "";
            FocusIcon = "";
            Sub1Text = "";
            Sub2Text = "";
            // Sub2Icon, CompanyName and NavigateParameter start null while the other strings start
            // empty, so these three need null checks.
            Sub2Icon = null;
            CompanyName = null;
            PaymethodID = "";
            IsSelected = false;
            NavigateClassName = "";
            NavigateParameter = null;
            GAEventLabel = "";
        }

        public int Type { get; set; }

        /// <summary>
        ///  Item icon when item not focused.
        /// </summary>
        public string NormalIcon { get; set; }

        /// <summary>
        /// Item icon when item focused.
        /// </summary>
        public string FocusIcon { get; set; }

        public string Sub1Text { get; set; }

        public string Sub2Text { get; set; }

        public string Sub2Icon { get; set; }

        public string CompanyName { get; set; }
        public string PaymethodID { get; set; }

        public bool IsSelected { get; set; }

        public string NavigateClassName { get; set; }

        public object NavigateParameter { get; set; }

        public string GAEventLabel { get; set; }

        /// <summary>
        /// KPILogID is not set in the constructor and keeps its enum default.
        /// </summary>
        public BLKPIEventCategory KPILogID { get; set; }
    }
}
