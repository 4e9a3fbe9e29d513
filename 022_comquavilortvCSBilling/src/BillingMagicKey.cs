/*
 * Watches incoming remote key names for a fixed five-key sequence. When the sequence appears, it
 * requests the billing helper version and shows it in a popup on the current view. AddKey keeps a
 * sliding window of the latest keys, and CheckMagicKey compares that window with each stored
 * sequence. A match sends a request whose reply arrives through an EventMediator callback
 * registered just before sending.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling
{
    internal class BillingMagicKey
    {
        private static readonly BillingMagicKey instance = new BillingMagicKey();
        /// <summary>
        /// Each inner list is one key sequence in press order; Init adds the only one, so a match
        /// needs exactly these five values in this order.
        /// </summary>
        private readonly List<List<string>> magicKeyList = new List<List<string>>();
        private readonly List<string> buffer = new List<string>();

        private BillingMagicKey()
        {
            Init();
        }

        public static BillingMagicKey Instance
        {
            get
            {
                return instance;
            }
        }

        private void Init()
        {
            List<string> key1 = new List<string> { "1", "5", "3", "0", "0" };
            magicKeyList.Add(key1);
        }

        public void AddKey(string key)
        {
            BillingLogger.Info(key);
            if (buffer != null)
            {
                // Dropping the oldest entry before adding keeps the window at five: after keys
                // 9,1,5,3,0, another 0 removes 9 and leaves 1,5,3,0,0, which matches.
                if (buffer.Count == 5)
                {
                    buffer.RemoveAt(0);
                }

                buffer.Add(key);
                if (CheckMagicKey())
                {
                    // Clearing after a match means all five keys must be pressed again before
                    // another version request.
                    ClearBuffer();
                }
            }
        }

        private void ClearBuffer()
        {
            buffer?.Clear();
        }

        private bool MatchedKey(List<string> source, List<string> dest)
        {
            // Until five keys have arrived, the window is shorter than the sequence, so nothing
            // can match.
            if (source.Count != dest.Count)
            {
                return false;
            }

            for (int i = 0; i < source.Count; ++i)
            {
                if (dest[i] != source[i])
                {
                    return false;
                }
            }

            return true;
        }

        private bool CheckMagicKey()
        {
            for (int i = 0; i < magicKeyList.Count; ++i)
            {
                if (MatchedKey(magicKeyList[i], buffer))
                {
                    ExcuteMagicKey();
                    return true;
                }
            }

            return false;
        }

        private void ExcuteMagicKey()
        {
            BillingLogger.Info("");
            GetBillingHelperVersion();
        }

        private void GetBillingHelperVersion()
        {
            BillingLogger.Start();
            // The handler is registered before the request so the reply event is not missed; the
            // callback removes it again, making it one-shot.
            EventMediator.On("EVENT_GET_BILLING_HELPER_VERSION", GetBillingHelperVersionCB);
            RequestManager.Instance.RequestBillingHelperVersion("EVENT_GET_BILLING_HELPER_VERSION");
        }

        private void GetBillingHelperVersionCB(object obj)
        {
            BillingLogger.Start();

            EventMediator.Remove("EVENT_GET_BILLING_HELPER_VERSION", GetBillingHelperVersionCB);
            string version = "N/A";
            try
            {
                // obj should be the JSON reply text; a null or malformed value throws into the
                // catch, and no popup is shown.
                var data = JsonSerializer.Deserialize<JsonObject>(obj as string);
                // A missing "result" field leaves "N/A" as the helper version in the first popup
                // line.
                version = Utils.JsonParser.ParsingString(data, "result", "N/A");
                StringBuilder build = new StringBuilder();
                build.Append("Billing Helper : " + version);
                build.Append("\n" + "Billing : " + Utils.GetAPPVersion("com.quavilor.tv.CSBilling"));
                build.Append($"\n" + $"Debug Country [{TVStatusGetter.Instance.DebugCountry}]");
                ShowVersion(build.ToString());
            }
            catch (System.Exception e)
            {
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);
            }
        }

        private void ShowVersion(string content)
        {
            BillingLogger.Info("");
            var billingView = Router.Instance.GetCurrentView();
            billingView?.ShowVersionPopup(content);
        }
    }
}
