// Stand-in for the CoBA core's service command registry: a command arrives as a standard input line
// "service COMMAND key=value ..."; the registered handler gets it. A reply (text or key/value pairs)
// to a command from the input line is logged. In a program whose host loaded a presentation library (a DB
// process: 011, 025), a command it has no handler for is the home shell's: asked and sent through that library's
// extension (005: IPC to the home's DGP_STUB, params with a "callbackId" that the reply brings back).
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
    public interface IHandleService
    {
        void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback);
    }

    public class ServiceManager
    {
        public delegate void ReplyCallback(object reply);

        private readonly Dictionary<string, IHandleService> commands = new Dictionary<string, IHandleService>();

        public static ServiceManager GetInstance() => Tizen.TV.Service.CoBA.Common.Singleton<ServiceManager>.GetInstance();

        public ServiceManager()
        {
            MainLoop.AddCommand("service", Run);
        }

        public void PreInitialize() => Log.Write("D", "SERVICE", "PreInitialize");
        public void Initialize() => Log.Write("D", "SERVICE", "Initialize");
        public void Start() => Log.Write("D", "SERVICE", "Start");
        public void Stop() => Log.Write("D", "SERVICE", "Stop");

        public object RegisterCommand(string command, string doc, IHandleService handler)
        {
            lock (commands) { commands[command] = handler; }
            return command;
        }

        public void UnregisterCommand(object handle)
        {
            if (handle is string command) lock (commands) { commands.Remove(command); }
        }

        /// <summary>True when a handler is registered for the command.</summary>
        public bool IsServiceReady(string command)
        {
            lock (commands) { if (commands.ContainsKey(command)) return true; }
            return BPI.BPIFactory.Presentation != null && BPI.BPIFactory.GetExtInstance().IsServiceReady(command);
        }

        /// <summary>Hands the command to its registered handler; without one it is only logged.</summary>
        public void InvokeService(string command, Dictionary<string, string> values, ReplyCallback callback = null)
        {
            IHandleService handler;
            lock (commands) { commands.TryGetValue(command, out handler); }
            if (handler == null && BPI.BPIFactory.Presentation != null)
            {
                InvokeRemote(command, values, callback ?? LogReply);
                return;
            }
            if (handler == null)
            {
                Log.Write("W", "SERVICE", "no handler for " + command);
                return;
            }
            handler.OnCommand(command, values ?? new Dictionary<string, string>(), callback ?? LogReply);
        }

        private readonly Dictionary<string, ReplyCallback> remoteCallbacks = new Dictionary<string, ReplyCallback>();
        private int lastCallbackId;

        /// <summary>The home's command: sent with a new callbackId; its replies come back by that id (kept while KeepCB is "true").</summary>
        private void InvokeRemote(string command, Dictionary<string, string> values, ReplyCallback callback)
        {
            string id;
            lock (remoteCallbacks)
            {
                if (lastCallbackId == 0) BPI.BPIFactory.GetExtInstance().SetReplyCallback(OnRemoteReply);
                id = (++lastCallbackId).ToString();
                remoteCallbacks[id] = callback;
            }
            var sent = new Dictionary<string, string>(values ?? new Dictionary<string, string>()) { ["callbackId"] = id };
            if (!BPI.BPIFactory.GetExtInstance().InvokeService(command, sent)) lock (remoteCallbacks) { remoteCallbacks.Remove(id); }
        }

        private void OnRemoteReply(string callbackId, Dictionary<string, string> values)
        {
            ReplyCallback callback;
            lock (remoteCallbacks)
            {
                if (callbackId == null || !remoteCallbacks.TryGetValue(callbackId, out callback)) return;
                if (!(values.TryGetValue("KeepCB", out string keep) && keep == "true")) remoteCallbacks.Remove(callbackId);
            }
            callback(values);
        }

        private static void LogReply(object reply)
        {
            string text = reply is IDictionary<string, string> pairs ? "{" + string.Join(", ", global::System.Linq.Enumerable.Select(pairs, p => p.Key + "=" + p.Value)) + "}" : reply?.ToString();
            Log.Write("I", "SERVICE", "reply " + text);
        }

        private void Run(string line)
        {
            string[] words = line.Split(' ', global::System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            IHandleService handler;
            lock (commands) { commands.TryGetValue(words[0], out handler); }
            if (handler == null)
            {
                Log.Write("W", "SERVICE", "no handler for " + words[0]);
                return;
            }
            var values = new Dictionary<string, string>();
            for (int i = 1; i < words.Length; i++)
            {
                int eq = words[i].IndexOf('=');
                if (eq > 0) values[words[i].Substring(0, eq)] = words[i].Substring(eq + 1);
            }
            handler.OnCommand(words[0], values, LogReply);
        }
    }
}
