/*
 * Base class for billing view models. It holds the request manager used to reach the server and a
 * shared model whose common response fields are exposed as properties. Subclasses assign baseModel
 * and call ParseBase on each JSON reply to fill the status, result text, title and popup flag.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingBaseViewModel
    {
        protected IRequestManager serverAPIRequestManager;
        protected BillingBaseModel baseModel;
        protected const string Result100000 = CommonDefines.CHECKOUT_SERVER_RESPONSE_STATUS_OK;

        /// <summary>
        /// Derived from the current Status on every read, so it changes whenever ParseBase or the
        /// setter updates Status.
        /// </summary>
        public int FeedbackReturnMode { get { return FeedbackReturnModeManager.GetFeedbackReturnCode(Status); } }
        public string Status
        {
            // Until a subclass assigns baseModel, these getters return null and the setters do
            // nothing.
            get { return baseModel?.Status; }
            set { if (baseModel != null) baseModel.Status = value; }
        }
        public string Result
        {
            get { return baseModel?.Result; }
            set { if (baseModel != null) baseModel.Result = value; }
        }
        public string ResultTitle
        {
            get { return baseModel?.ResultTitle; }
            set { if (baseModel != null) baseModel.ResultTitle = value; }
        }
        public string PopUpTitleYN
        {
            get { return baseModel?.PopUpTitleYN; }
            set { if (baseModel != null) baseModel.PopUpTitleYN = value; }
        }

        public BillingBaseViewModel()
        {
            serverAPIRequestManager = RequestManager.Instance;
        }

        public BillingBaseViewModel(IRequestManager requestManager)
        {
            serverAPIRequestManager = requestManager;
        }
        protected void ParseBase(JsonObject jRsp)
        {
            // Each missing key falls back to a default. An empty reply therefore reads as status
            // "1160003", which is not the "100000" success code, with the network-error text and
            // the error title.
            Status = Utils.JsonParser.ParsingString(jRsp, "status", "1160003");
            Result = Utils.JsonParser.ParsingString(jRsp, "result", BillingTextResources.TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
            ResultTitle = Utils.JsonParser.ParsingString(jRsp, "resultTitle", BillingTextResources.TextResources.Resources.COM_SID_ERROR_KR_ERROR);
            PopUpTitleYN = Utils.JsonParser.ParsingString(jRsp, "popUpTitleYN", "Y");
            BillingLogger.Info($"Status: {Status}, Result: {Result}, ResultTitle: {ResultTitle}, PopUpTitleYN: {PopUpTitleYN}");
        }
    }
}
