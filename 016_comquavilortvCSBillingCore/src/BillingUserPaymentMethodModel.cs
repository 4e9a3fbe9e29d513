/*
 * UserPaymentMethodInfo wraps a list of PaymentMethodInfos and reports its size; each
 * PaymentMethodInfos carries one pay method's status texts, process type, card details, minimum
 * price and device list, and turns a string flag into a bool.
 */
using System;
using System.Collections.Generic; 

namespace com.quavilor.tv.CSBilling.Core 
{
    public class UserPaymentMethodInfo
    {
        public UserPaymentMethodInfo()
        {
            // The list starts empty, not null, so PayMethodCount reads 0 on a new instance.
            PayMethodInfoList = new List<PaymentMethodInfos>();
        }

        /// <summary>
        /// Computed from the list on each read, so it always matches, but it throws if
        /// PayMethodInfoList has been set to null.
        /// </summary>
        public int PayMethodCount => PayMethodInfoList.Count;

        public List<PaymentMethodInfos> PayMethodInfoList { get; set; }
    }

    public class PaymentMethodInfos
    {
        /// <summary>
        /// Starts null while QuavilorPayDeviceItemCount starts at 0. The count is not derived from
        /// this list.
        /// </summary>
        public List<QuavilorPayDeviceItem> QuavilorPayDeviceItem;

        public PaymentMethodInfos()
        {
            // Strings start empty, so IsQuavilorPayUser reads false rather than throwing until a
            // value is set.
            PayMethod = "";
            Status = "";
            ResultTitle = "";
            Result = "";
            PayProcessType = "";
            CC4num = "";
            CCType = "";
            CCName = "";
            CCardId = "";
            ZIPCode = "";
            PPID = "";
            AvailableMinPrice = "";
            V_AvailableMinPrice = "";
            StrIsQuavilorPayUser = "";
            AsyncWaitingTime = "";
            QuavilorPayDeviceItemCount = 0;
            QuavilorPayDeviceItem = null;
        }

        public string PayMethod { get; set; }

        public string Status { get; set; }

        public string ResultTitle { get; set; }

        public string Result { get; set; }

        public string PayProcessType { get; set; }

        public string CC4num { get; set; }

        public string CCType { get; set; }

        public string CCName { get; set; }

        public string CCardId { get; set; }

        public string ZIPCode { get; set; }

        public string PPID { get; set; }

        public string AvailableMinPrice { get; set; }

        public string V_AvailableMinPrice { get; set; }

        /// <summary>
        /// Readable only inside this class, through IsQuavilorPayUser.
        /// </summary>
        public string StrIsQuavilorPayUser { private get; set; }

        /// <summary>
        /// Only an exact, case-sensitive "Y" counts; setting StrIsQuavilorPayUser to null makes
        /// this throw.
        /// </summary>
        public bool IsQuavilorPayUser => (StrIsQuavilorPayUser.Equals("Y"));

        public string AsyncWaitingTime { get; set; }


        public int QuavilorPayDeviceItemCount { get; set; }
    }
}
