// Stand-in for the platform's AppControl: a launch request. Requests to other apps are written to
// standard error and nothing is launched, so no reply comes by itself. The launched app's reply is
// the device value "appcontrol/<app id>/reply": its extra data as key=value pairs joined by '&',
// sent (on the main loop) once the value is set and not empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications
{
    public class AppControl
    {
        public AppControl()
        {
            ExtraData = new ExtraDataCollection();
        }

        /// <summary>
        /// The flag is ignored here; on Tizen it asks for an extra reply with the AppStarted result
        /// once the launched app starts, and that reply never comes in this stub.
        /// </summary>
        public AppControl(bool enableAppStartedResultEvent) : this()
        {
        }

        public string ApplicationId { get; set; }
        public string Operation { get; set; }
        public string Uri { get; set; }
        public string Category { get; set; }
        public AppControlLaunchMode LaunchMode { get; set; }
        public ExtraDataCollection ExtraData { get; }

        public override string ToString()
        {
            return "app=" + ApplicationId + " operation=" + Operation + (Uri != null ? " uri=" + Uri : "") + " extra={" + ExtraData + "}";
        }

        /// <summary>Asks the platform to restart the app when it ends: written to the log.</summary>
        public static void SetAutoRestart(AppControl appControl)
        {
            Log.Write("I", "APPCONTROL", "auto restart " + appControl?.ApplicationId);
        }

        public static void SendLaunchRequest(AppControl launchRequest)
        {
            SendLaunchRequest(launchRequest, null);
        }

        public static global::System.Threading.Tasks.Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            SendLaunchRequest(launchRequest, replyAfterLaunching);
            // The task is already complete with None when it is returned; on Tizen it completes
            // with the outcome of the launch, such as AppNotFound or LaunchRejected.
            return global::System.Threading.Tasks.Task.FromResult(AppControlResult.None);
        }

        /// <summary>
        /// Only a null request throws here; Tizen also throws, for example, LaunchRejectedException
        /// or PermissionDeniedException when the request cannot be served.
        /// </summary>
        public static void SendLaunchRequest(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            if (launchRequest == null) throw new ArgumentNullException(nameof(launchRequest));
            Log.Write("I", "APPCONTROL", "launch " + launchRequest);
            if (replyAfterLaunching == null) return;
            string replyKey = "appcontrol/" + launchRequest.ApplicationId + "/reply";
            bool replied = false;
            Action<string> answer = null;
            answer = key =>
            {
                string extra = DeviceStore.GetString(key);
                if (replied || extra.Length == 0) return;
                replied = true;
                DeviceStore.Unwatch(key, answer);
                var reply = new AppControl();
                foreach (string pair in extra.Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) reply.ExtraData.Add(pair.Substring(0, eq), pair.Substring(eq + 1));
                }
                Log.Write("I", "APPCONTROL", "reply from " + launchRequest.ApplicationId + " extra={" + reply.ExtraData + "}");
                // The result is always Succeeded, whereas Tizen can also report Failed or Canceled
                // to the reply callback.
                replyAfterLaunching(launchRequest, reply, AppControlReplyResult.Succeeded);
            };
            DeviceStore.Watch(replyKey, answer);
            MainLoop.Post(() => answer(replyKey));
        }

        public class ExtraDataCollection : IEnumerable<KeyValuePair<string, object>>
        {
            private readonly List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

            public void Add(string key, string value) => Put(key, value);

            private void Put(string key, object value)
            {
                if (key == null) throw new ArgumentNullException(nameof(key));
                if (TryGetObject(key, out _)) throw new ArgumentException("key exists: " + key);
                items.Add(new KeyValuePair<string, object>(key, value));
            }

            private bool TryGetObject(string key, out object value)
            {
                foreach (var pair in items)
                {
                    if (pair.Key == key) { value = pair.Value; return true; }
                }
                value = null;
                return false;
            }

            public T Get<T>(string key) where T : class
            {
                if (!TryGetObject(key, out object v)) throw new KeyNotFoundException(key);
                return v as T;
            }

            public object Get(string key)
            {
                if (!TryGetObject(key, out object v)) throw new KeyNotFoundException(key);
                return v;
            }

            public bool TryGet(string key, out string value)
            {
                bool found = TryGetObject(key, out object v);
                value = v as string;
                return found && value != null;
            }

            public IEnumerable<string> GetKeys() => items.Select(p => p.Key).ToList();
            public int Count() => items.Count;

            public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => items.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public override string ToString()
            {
                return string.Join(", ", items.Select(p => p.Key + "=" + (p.Value is IEnumerable<string> list && !(p.Value is string) ? string.Join("|", list) : p.Value as string)));
            }
        }
    }

    public enum AppControlResult
    {
        None = 0,
        AppNotFound = -2,
        LaunchRejected = -3,
    }

    public enum AppControlLaunchMode
    {
        Single = 0,
        Group,
    }
}
