// Stand-in for the platform's received launch request: built by the stand-in host from the
// command line, one key=value argument an extra-data pair ("operation=..." sets the operation;
// "caller=<app id>" makes it a request from that app that waits for a reply).
using System;

namespace Tizen.Applications
{
    public class ReceivedAppControl : AppControl
    {
        public string CallerApplicationId { get; set; }
        public bool IsReplyRequest { get; set; }

        internal static ReceivedAppControl FromArguments(string[] args)
        {
            var request = new ReceivedAppControl { Operation = "http://tizen.org/appcontrol/operation/default" };
            foreach (string arg in args ?? Array.Empty<string>())
            {
                int eq = arg.IndexOf('=');
                if (eq <= 0) continue;
                string key = arg.Substring(0, eq);
                string value = arg.Substring(eq + 1);
                if (key == "operation") request.Operation = value;
                else if (key == "caller")
                {
                    request.CallerApplicationId = value;
                    request.IsReplyRequest = true;
                }
                else request.ExtraData.Add(key, value);
            }
            return request;
        }

        public void ReplyToLaunchRequest(AppControl replyRequest, AppControlReplyResult result)
        {
            Log.Write("I", "APPCONTROL", "reply " + result + " extra={" + replyRequest?.ExtraData + "}");
        }
    }
}
