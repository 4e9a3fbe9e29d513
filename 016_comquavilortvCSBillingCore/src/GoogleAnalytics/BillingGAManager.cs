/*
 * Builds Google Analytics Measurement Protocol hits and sends each one as an HTTP POST on its own
 * new thread. One instance is shared. Init parses one JSON string into four models: general,
 * custom dimension, ecommerce and page. IsGASupport blocks every Track call unless all four exist,
 * no error occurred and the general model reports a tid. TrackEvent, TrackPageView and
 * TrackEcommerce each merge the models' parameter dictionaries with per-call values, and Track
 * encodes the result as a form string for PostRequest. The merged dictionaries must not share
 * keys, because combining them throws on duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Web;
using System.Threading;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.IO;
    using System.Threading;

    public class BillingGAManager
    {
        /// <summary>
        /// Created when the class is first used; the constructor is private, so this is the only
        /// instance.
        /// </summary>
        private static BillingGAManager instance = new BillingGAManager();
        private BillingGAGeneralInfoModel generalInfoModel;
        private BillingGACustomDimensionModel customDimensionModel;
        private BillingGAEcommerceInfoModel ecommerceInfoModel;
        private BillingGAPageInfoModel pageInfoModel;

        /// <summary>
        /// Set when any model constructor throws in Init. Only the private constructor clears it,
        /// so once set it disables tracking for the life of the instance.
        /// </summary>
        private bool isExistInitModelError; //Initiaize int GAManager();

        /// <summary>
        /// Sentinel label: GetEventInfoDic leaves out the el key when it receives this exact text.
        /// </summary>
        private const string NO_EVENT_LABEL_DATA = "NO_EVENT_LABEL_DATA";

        /// <summary>
        /// Aliases share values: NONE and Init equal GA_ECOMMERCE_NONE, PURCHASE equals
        /// GA_ECOMMERCE_01, and THIRD_STEP equals GA_ECOMMERCE_03. GetEcommerceData therefore
        /// treats each alias exactly as its numbered step.
        /// </summary>
        public enum GAEcommerceStep
        {
            GA_ECOMMERCE_NONE = 0,
            GA_ECOMMERCE_01 = 1,
            GA_ECOMMERCE_02 = 2,
            GA_ECOMMERCE_03 = 3,
            NONE = GA_ECOMMERCE_NONE,
            Init = GA_ECOMMERCE_NONE,
            PURCHASE = GA_ECOMMERCE_01,
            THIRD_STEP = GA_ECOMMERCE_03,
        };

        /// <summary>
        /// Fixed per-step values that TrackEcommerce sends; an empty checkoutStep means the cos key
        /// is left out.
        /// </summary>
        private struct EcommerceData
        {
            public string eventCategory;
            public string eventAction;
            public string productAction;
            public string pageUrl;
            public string pageTitle;

            public string checkoutStep;
        };

        public static BillingGAManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// False before Init has run, after a failed Init, or when the general model has no tid.
        /// </summary>
        public bool IsGASupport
        {
            get
            {
                if (isExistInitModelError)
                {
                    return false;
                }

                if (generalInfoModel == null ||
                    customDimensionModel == null ||
                    ecommerceInfoModel == null ||
                    pageInfoModel == null)
                {
                    return false;
                }

                if (generalInfoModel.IsExistTid)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private BillingGAManager()
        {
            isExistInitModelError = false;
        }

        /// <summary>
        /// All four models parse the same JSON. If one constructor throws, the models built before
        /// it stay assigned, but the error flag keeps IsGASupport false. PrintTid runs only when
        /// all four succeed.
        /// </summary>
        public void Init(string jsonRawString)
        {
            BillingLogger.Start();

            try
            {
                generalInfoModel = new BillingGAGeneralInfoModel(jsonRawString);
                customDimensionModel = new BillingGACustomDimensionModel(jsonRawString);
                ecommerceInfoModel = new BillingGAEcommerceInfoModel(jsonRawString);
                pageInfoModel = new BillingGAPageInfoModel(jsonRawString);
            }
            catch (System.Exception exception)
            {
                BillingLogger.Err(exception.Message);
                isExistInitModelError = true;
                return;
            }

            generalInfoModel.PrintTid();
        }

        public void TrackEvent(string pageURL, string pageTitle, string eventCategory, string eventAction, string eventLabel)
        {
            if (IsGASupport == false)
            {
                return;
            }

            // If a key appears in two of the merged parts, CombineTwoDictionary throws
            // ArgumentException, and nothing here catches it.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary = CombineTwoDictionary(dictionary, GetGeneralInfoDic("event"));
            dictionary = CombineTwoDictionary(dictionary, GetPageInfoDic(pageURL, pageTitle));
            dictionary = CombineTwoDictionary(dictionary, customDimensionModel.GetParameters());
            dictionary = CombineTwoDictionary(dictionary, GetEventInfoDic(eventCategory, eventAction, eventLabel));

            Track(dictionary);
        }

        public void TrackPageView(string pageURL, string pageTitle)
        {
            if (IsGASupport == false)
            {
                return;
            }

            // Same as TrackEvent, but with hit type pageview and no event keys.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary = CombineTwoDictionary(dictionary, GetGeneralInfoDic("pageview"));
            dictionary = CombineTwoDictionary(dictionary, GetPageInfoDic(pageURL, pageTitle));
            dictionary = CombineTwoDictionary(dictionary, customDimensionModel.GetParameters());

            Track(dictionary);
        }

        public void TrackEcommerce(GAEcommerceStep ecommerceStep, Dictionary<string, string> extraEcommerceData)
        {
            if (IsGASupport == false)
            {
                return;
            }

            // The step picks fixed page and event values. The label is always the sentinel, so
            // ecommerce hits never carry el.
            EcommerceData data = GetEcommerceData(ecommerceStep);

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary = CombineTwoDictionary(dictionary, GetGeneralInfoDic("event"));
            dictionary = CombineTwoDictionary(dictionary, GetPageInfoDic(data.pageUrl, data.pageTitle));
            dictionary = CombineTwoDictionary(dictionary, customDimensionModel.GetParameters());
            dictionary = CombineTwoDictionary(dictionary, GetEventInfoDic(data.eventCategory, data.eventAction, NO_EVENT_LABEL_DATA));
            dictionary = CombineTwoDictionary(dictionary, GetEcommerceInfoDic(data.productAction, data.checkoutStep, extraEcommerceData));

            Track(dictionary);
        }

        private EcommerceData GetEcommerceData(GAEcommerceStep ecommerceStep)
        {
            EcommerceData data = new EcommerceData();

            // Example: GA_ECOMMERCE_02 sends ec and ea PINCHK, pa checkout and cos 2.
            // GA_ECOMMERCE_NONE, or any unlisted value, falls to the default and sends ERROR in
            // every field.
            switch (ecommerceStep)
            {
                case GAEcommerceStep.GA_ECOMMERCE_01:
                    data.eventCategory = "PAYSLCTCPN";
                    data.eventAction = "PAYSLCTCPN";
                    data.productAction = "checkout";
                    data.pageUrl = "PAYMENT";
                    data.pageTitle = "PAYMENT";

                    data.checkoutStep = "1";
                    break;
                case GAEcommerceStep.GA_ECOMMERCE_02:
                    data.eventCategory = "PINCHK";
                    data.eventAction = "PINCHK";
                    data.productAction = "checkout";
                    data.pageUrl = "PINCHK";
                    data.pageTitle = "PINCHK";

                    data.checkoutStep = "2";
                    break;
                case GAEcommerceStep.GA_ECOMMERCE_03:
                    data.eventCategory = "CMPLTPAY";
                    data.eventAction = "CMPLTPAY";
                    data.productAction = "purchase";
                    data.pageUrl = "COMPLETPAYMENT";
                    data.pageTitle = "COMPLETPAYMENT";

                    // Left empty so GetEcommerceInfoDic adds no cos key for this step.
                    data.checkoutStep = string.Empty;
                    break;

                default:
                    data.eventCategory = "ERROR";
                    data.eventAction = "ERROR";
                    data.productAction = "ERROR";
                    data.pageUrl = "ERROR";
                    data.pageTitle = "ERROR";

                    data.checkoutStep = "ERROR";
                    break;
            }

            return data;
        }

        private Dictionary<string, string> GetEcommerceInfoDic(string productAction, string checkoutStep, Dictionary<string, string> extraEcommerceData)
        {
            // Writes pa, and cos if given, into the caller's dictionary, so the map passed to
            // TrackEcommerce is changed. A null map throws NullReferenceException.
            extraEcommerceData["pa"] = productAction;

            if (string.IsNullOrEmpty(checkoutStep) == false)
            {
                extraEcommerceData["cos"] = checkoutStep;
            }

            // These keys are merged with the ecommerce model's configured keys; a caller key equal
            // to one of those throws.
            return ecommerceInfoModel.GetParameters(extraEcommerceData);
        }

        private Dictionary<string, string> GetEventInfoDic(string eventCategory, string eventAction, string eventLabel = NO_EVENT_LABEL_DATA)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            dictionary["ec"] = eventCategory;
            dictionary["ea"] = eventAction;

            // Compared by string value, so a caller passing the same text also gets no el key.
            if (eventLabel != NO_EVENT_LABEL_DATA)
            {
                dictionary["el"] = eventLabel;
            }

            return dictionary;
        }

        private Dictionary<string, string> GetGeneralInfoDic(string hitValue)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // t is the hit type, which is event or pageview in this class.
            dictionary["t"] = hitValue;

            return generalInfoModel.GetParameters(dictionary);
        }

        private Dictionary<string, string> GetPageInfoDic(string pageURL, string pageTitle)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["dp"] = pageURL;
            dictionary["dt"] = pageTitle;

            return pageInfoModel.GetParameters(dictionary);
        }

        private Dictionary<string, string> CombineTwoDictionary(Dictionary<string, string> firstDic, Dictionary<string, string> secondDic)
        {
            // Concat keeps the entries from both sides, and ToDictionary throws ArgumentException
            // when a key appears in both.
            return firstDic.Concat(secondDic).ToDictionary((x) => x.Key, (x) => x.Value);
        }

        private void Track(Dictionary<string, string> values)
        {
            // Each pair is appended as &key=value with only the value URL-encoded, so the result
            // starts with &. Example: t=event and ec=A B give &t=event&ec=A+B.
            string requestDataString = values.Aggregate("", (data, next) => string.Format("{0}&{1}={2}", data, next.Key, HttpUtility.UrlEncode(next.Value))).TrimEnd('&');

            // Track returns without waiting for the thread, and PostRequest only logs failures.
            Thread GAPostThread = new Thread(new ParameterizedThreadStart(PostRequest));
            GAPostThread.Start(requestDataString);
        }

        private static void PostRequest(object data)
        {
            BillingLogger.Info();

            string requestDataString = (string)data;
            BillingLogger.Info(requestDataString);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://www.google-analytics.com/collect");

            request.Method = "POST";
            request.KeepAlive = false;
            // The content length is the UTF-8 byte count, which matches StreamWriter's default
            // UTF-8 encoding.
            request.ContentLength = System.Text.Encoding.UTF8.GetByteCount(requestDataString);

            try
            {
                using (StreamWriter requestStreamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    requestStreamWriter.Write(requestDataString);
                }

                // GetResponse throws WebException for error statuses, so those reach the catch
                // block rather than the non-OK branch.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                if (response.StatusCode != HttpStatusCode.OK)
                {
                    BillingLogger.Err("Google Analytics tracking did not return OK 200");
                }
                else
                {
                    BillingLogger.Info("Send request Success");
                }

                response.Close();
            }
            catch (System.Exception exception)
            {
                // Only the stack trace is logged, not the exception message.
                BillingLogger.Err(exception.StackTrace);
            }
        }
    }
}
