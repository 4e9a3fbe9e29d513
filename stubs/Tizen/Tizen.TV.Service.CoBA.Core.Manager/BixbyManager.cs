// Stand-in for the CoBA core's voice-assistant manager, over the Bixby client stand-in: an action set
// here is received ("bixby ACTION item=... action=..." on standard input) and handed to the handler
// registered for its item.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class BixbyActionRequestEventArgs : EventArgs
    {
        public string ActionName { get; set; }
        public Bundle Parameters { get; set; }
        public int ActionHandlerKey { get; set; }
    }

    public interface IBixbyHandler
    {
        void OnBixbyAction(BixbyActionRequestEventArgs param);
    }

    public class BixbyManager
    {
        private static readonly BixbyManager instance = new BixbyManager();
        private readonly Dictionary<string, IBixbyHandler> handlers = new Dictionary<string, IBixbyHandler>();

        public static BixbyManager GetInstance() => instance;

        public void SetAction(string actionId)
        {
            Tizen.Bixby.Bixby.Instance.ActionExecutionRequestedEventHandler[actionId] = (s, e) =>
            {
                string item = e.Parameters.GetItem<string>("item");
                IBixbyHandler handler;
                lock (handlers) { handlers.TryGetValue(actionId + "/" + item, out handler); }
                if (handler == null)
                {
                    Log.Write("W", "BIXBY", "no handler for " + actionId + " " + item);
                    return;
                }
                handler.OnBixbyAction(new BixbyActionRequestEventArgs { ActionName = e.ActionName, Parameters = e.Parameters, ActionHandlerKey = e.ActionHandlerKey });
            };
        }

        public void RegisterHandler(string actionId, string item, IBixbyHandler handler)
        {
            lock (handlers) { handlers[actionId + "/" + item] = handler; }
        }

        public void UnregisterHandler(string actionId, string item)
        {
            lock (handlers) { handlers.Remove(actionId + "/" + item); }
        }

        public void CompleteExecutionRequestHandler(int actionHandlerKey, string result)
        {
            Tizen.Bixby.Bixby.Instance.CompleteExecutionRequestHandler(actionHandlerKey, result);
        }
    }
}
