// Stand-in for the SAF collection base: items and the action told when a parse finishes.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class BaseCollection : DataCollectionBase
    {
        protected Action<eParseResultType, object> parseFinishAction;

        public void BindParseFinishAction(Action<eParseResultType, object> action)
        {
            parseFinishAction += action;
        }

        public void UnBindParseFinishAction(Action<eParseResultType, object> action)
        {
            parseFinishAction -= action;
        }

        public virtual void Dispose()
        {
        }

        /// <summary>Tells the bound actions how a parse of this collection's data ended.</summary>
        public void NotifyParseFinish(eParseResultType result, object data = null)
        {
            parseFinishAction?.Invoke(result, data);
        }

        /// <summary>Tells the bound actions that the parse succeeded (partly while more items follow).</summary>
        protected void SendSuccessEvent(bool isPart, bool isLast)
        {
            parseFinishAction?.Invoke(isPart ? eParseResultType.TYPE_PART_SUCCESS : eParseResultType.TYPE_SUCCESS, isLast);
        }

        /// <summary>The request did not reach the server.</summary>
        protected void SendVDCurlErrorEvent(object response)
        {
            parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_VDCURL_ERROR, response);
        }

        /// <summary>
        /// A server error is a response whose "error" holds a "code": 5xx codes are recoverable,
        /// others are server errors with the code's "detail" as data. The action is told in both cases.
        /// </summary>
        protected bool HasSearchServerError(object response)
        {
            var json = global::System.Text.Json.Nodes.JsonNode.Parse(response?.ToString() ?? "null") as global::System.Text.Json.Nodes.JsonObject;
            var error = json?["error"] as global::System.Text.Json.Nodes.JsonObject;
            if (error == null || error["code"] == null) return false;
            string code = error["code"].ToString();
            string detail = error["detail"]?.ToString();
            if (code.StartsWith("5", StringComparison.Ordinal)) parseFinishAction?.Invoke(eParseResultType.TYPE_RECOVERABLE_SERVER_ERROR, code);
            else parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_SERVER_ERROR, detail ?? code);
            return true;
        }
    }
}
