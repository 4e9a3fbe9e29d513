// Stand-in for the voice assistant's client service (Bixby): an action request arrives as a standard
// input line "bixby ACTION key=value key=value" ("bixby state" asks the program's state); the
// program's reply is written to the log.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.Bixby
{
    public class Bixby : IDisposable
    {
        private static Bixby instance;
        private int nextKey;

        static Bixby()
        {
            // Input lines starting with "bixby" come here, and they are dropped until Instance has
            // been read once.
            Tizen.Applications.MainLoop.AddCommand("bixby", command => instance?.Request(command));
        }

        public static Bixby Instance => instance ?? (instance = new Bixby());

        public EventHandler<StateRequestEventArgs> ApplicationStateRequestedEventHandler { get; set; }

        public Dictionary<string, EventHandler<ActionRequestEventArgs>> ActionExecutionRequestedEventHandler { get; } = new Dictionary<string, EventHandler<ActionRequestEventArgs>>();

        /// <summary>
        /// Only logs the key and result; the platform client sends the result back to the
        /// assistant.
        /// </summary>
        public void CompleteExecutionRequestHandler(int actionHandlerKey, string result)
        {
            Log.Write("I", "BIXBY", "complete " + actionHandlerKey + " " + result);
        }

        private void Request(string command)
        {
            string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            if (words[0] == "state")
            {
                var state = new StateRequestEventArgs();
                ApplicationStateRequestedEventHandler?.Invoke(this, state);
                Log.Write("I", "BIXBY", "state " + state.ApplicationState);
                return;
            }
            var parameters = new Bundle();
            for (int i = 1; i < words.Length; i++)
            {
                int eq = words[i].IndexOf('=');
                if (eq > 0) parameters.AddItem(words[i].Substring(0, eq), words[i].Substring(eq + 1));
            }
            if (!ActionExecutionRequestedEventHandler.TryGetValue(words[0], out var handler) || handler == null)
            {
                Log.Write("W", "BIXBY", "no handler for " + words[0]);
                return;
            }
            handler(this, new ActionRequestEventArgs { ActionName = words[0], Parameters = parameters, ActionHandlerKey = ++nextKey });
        }

        public void Dispose()
        {
            if (instance == this) instance = null;
        }
    }

    public class ActionRequestEventArgs : EventArgs
    {
        public string ActionName { get; set; }
        public Bundle Parameters { get; set; }
        public int ActionHandlerKey { get; set; }
    }

    public class StateRequestEventArgs : EventArgs
    {
        public string ApplicationState { get; set; }
    }
}
